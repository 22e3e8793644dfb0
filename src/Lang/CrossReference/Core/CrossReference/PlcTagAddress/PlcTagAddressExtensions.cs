/*
 * Extension methods that turn a tag's structure into bit address ranges for the cross-reference
 * data collector. RefreshAddresses climbs to the structure root, removes every address recorded
 * for it and then calls AddAddresses. AddAddresses records the item's own range and recurses into
 * the children when the item's data type is a struct or an array. Each range comes from the
 * generic address categories OperandRange, Address and BitAddress, converted into a first and a
 * last bit number. Items with no valid generic address, or whose data type has a bit length of
 * zero, are left out together with their whole subtree.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.XRef.ExtensionContract.DataSource;
using Siemens.Automation.XRef.Data;
namespace Siemens.Welrator.Lang.CrossReference.XRefUndoRedo.PlcTagAddress
{
  internal static class AddressExtensions
  {
    public static void AddAddresses(this IXRefDataCollector dataCollector, IBrowsable browsable)
    {
      if(dataCollector == null)
        throw new ArgumentNullException("dataCollector");
      if(browsable == null)
        throw new ArgumentNullException("browsable");
      IStructureItem structureItem = browsable.GetService<IStructureItem>();
      IAddressGeneric genericAddress;
      IDataType dataType;
      // A missing or invalid address returns here, so the children of such an item are never
      // visited either.
      if(!HasValidAddress(structureItem, out genericAddress, out dataType))
        return;
      AddAddress(browsable, genericAddress, dataType, dataCollector);
      // Scalar types end the recursion; struct and array types go on to their children.
      if(!dataType.HasChildren())
        return;
      foreach(IStructureItem child in structureItem.Children)
      {
        IBrowsable childBrowsable = ServiceProviderHelper.AccessService<IBrowsable>(child);
        // A child with no browsable service is skipped, and its siblings are still processed.
        if(childBrowsable == null)
          continue;
        dataCollector.AddAddresses(childBrowsable);
      }
    }

    private static bool HasChildren(this IDataType dataType)
    {
      if(dataType == null)
        return false;
      if(!dataType.IsStruct)
        return dataType.IsArray;
      return true;
    }

    public static void RefreshAddresses(this IXRefDataCollector dataCollector, IBrowsable browsable)
    {
      if(dataCollector == null)
        throw new ArgumentNullException("dataCollector");
      if(browsable == null)
        throw new ArgumentNullException("browsable");
      IStructureItem structureItem = browsable.GetService<IStructureItem>();
      // An item without a root records nothing, and no existing addresses are removed.
      if(structureItem.Root == null)
        return;
      IBrowsable rootBrowsable = structureItem.Root.GetService<IBrowsable>();
      // Removing first keeps ranges from an earlier pass from staying in the collector next to the
      // newly added ones.
      dataCollector.RemoveAllAddresses(rootBrowsable);
      dataCollector.AddAddresses(rootBrowsable);
    }

    private static bool HasValidAddress(IStructureItem item, out IAddressGeneric genericAddress, out IDataType dataType)
    {
      IAbsoluteAddress absoluteAddress = item.AbsoluteAddress;
      // Both flags must be true; otherwise both out values stay null and the method returns false.
      bool hasGenericAddress = absoluteAddress.SupportsGenericAddressing && absoluteAddress.IsValidGenericAddress;
      genericAddress = hasGenericAddress ? absoluteAddress.GenericAddress : null;
      dataType = hasGenericAddress ? item.DataType : null;
      // A valid address whose data type reports a bit length below 1 is still treated as having no
      // usable address.
      if(dataType != null && dataType.BitLength < 1)
        return false;
      return hasGenericAddress;
    }

    private static void AddAddress(IBrowsable browsable, IAddressGeneric genericAddress, IDataType dataType, IXRefDataCollector dataCollector)
    {
      dataCollector.AddAddress(browsable, AddressExtensions.CollectAddressData(genericAddress, dataType));
    }

    private static AddressData CollectAddressData(IAddressGeneric genericAddress, IDataType dataType)
    {
      int operandRange = 0;
      int startAddress = 0;
      int bitAddress = 0;
      object value;
      if(genericAddress.CategoriesAndValues.TryGetValue("OperandRange", out value))
        operandRange = (int) value;
      if(genericAddress.CategoriesAndValues.TryGetValue("Address", out value))
        startAddress = (int) value;
      if(genericAddress.CategoriesAndValues.TryGetValue("BitAddress", out value))
        bitAddress = (int) value;
      if(bitAddress == -1)
        bitAddress = 0;
      // Byte address times 8 plus the bit offset gives a bit number. Address 10 with BitAddress 3
      // gives 83. BitAddress -1 has been turned into 0 above, so Address 4 gives bit 32.
      int startBit = bitAddress + startAddress * 8;
      // The end bit is inclusive. Operand ranges 4 and 5, or a missing data type, span one bit;
      // otherwise the range spans the data type's BitLength, so a 16-bit type starting at bit 32
      // ends at bit 47.
      return new AddressData(operandRange, startBit, startBit + (operandRange == 4 || operandRange == 5 || dataType == null ? 1 : dataType.BitLength) - 1);
    }
  }
}
