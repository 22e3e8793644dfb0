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
      IStructureItem service = browsable.GetService<IStructureItem>();
      IAddressGeneric genericAddress;
      IDataType dataType;
      if(!HasValidAddress(service, out genericAddress, out dataType))
        return;
      AddAddress(browsable, genericAddress, dataType, dataCollector);
      if(!dataType.HasChildren())
        return;
      foreach(IStructureItem child in service.Children)
      {
        IBrowsable browsable1 = ServiceProviderHelper.AccessService<IBrowsable>((object) child);
        if(browsable1 == null)
          continue;
        dataCollector.AddAddresses(browsable1);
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
      IStructureItem service = browsable.GetService<IStructureItem>();
      if(service.Root == null)
        return;
      IBrowsable browsable1 = service.Root.GetService<IBrowsable>();
      dataCollector.RemoveAllAddresses(browsable1);
      dataCollector.AddAddresses(browsable1);
    }

    private static bool HasValidAddress(IStructureItem item, out IAddressGeneric genericAddress, out IDataType dataType)
    {
      IAbsoluteAddress absoluteAddress = item.AbsoluteAddress;
      bool flag = absoluteAddress.SupportsGenericAddressing && absoluteAddress.IsValidGenericAddress;
      genericAddress = flag ? absoluteAddress.GenericAddress : (IAddressGeneric) null;
      dataType = flag ? item.DataType : (IDataType) null;
      if(dataType != null && dataType.BitLength < 1)
        return false;
      return flag;
    }

    private static void AddAddress(IBrowsable browsable, IAddressGeneric genericAddress, IDataType dataType, IXRefDataCollector dataCollector)
    {
      dataCollector.AddAddress(browsable, AddressExtensions.CollectAddressData(genericAddress, dataType));
    }

    private static AddressData CollectAddressData(IAddressGeneric genericAddress, IDataType dataType)
    {
      int addressLength = 0;
      int startAddress = 0;
      int num = 0;
      object obj;
      if(genericAddress.CategoriesAndValues.TryGetValue("OperandRange", out obj))
        addressLength = (int) obj;
      if(genericAddress.CategoriesAndValues.TryGetValue("Address", out obj))
        startAddress = (int) obj;
      if(genericAddress.CategoriesAndValues.TryGetValue("BitAddress", out obj))
        num = (int) obj;
      if(num == -1)
        num = 0;
      int bits = num + startAddress * 8;
      return new AddressData(addressLength, bits, bits + (addressLength == 4 || addressLength == 5 || dataType == null ? 1 : dataType.BitLength) - 1);
    }
  }
}
