/*
 * Gives cross-reference support for members of PLC tags. A member arrives either as a virtual
 * member tag object or as a VariableTagMemberAccessXRefBrowsable. GetXRefHierarchyObject finds the
 * owning tag, works out the member's id path and array index information for that kind of
 * browsable, and packs both in binary form into a PlainHierarchyObject that points at the tag and
 * its target. The two kinds are told apart by the runtime type's full name, and GetTag throws for
 * any other kind. GetService hands out array index matching and the filtering support inherited
 * from XRefSupportBase.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.Data.Location;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Automation.XRef.Providers;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Welrator.Lang.CrossReference.Services.EditableXRef.Resolver;
using Siemens.Welrator.Lang.CrossReference.Services.IndexReference;
using Siemens.Welrator.Lang.CrossReference.Services.ResultMatching;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.BlockInterface.Browsable;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

namespace Siemens.Welrator.Lang.CrossReference.XRefSupport
{
  [BrowsableTypeMapping("INTERNAL.Siemens.Welrator.Lang.CrossReference.XRefBrowsable.VariableTagMemberAccessXRefBrowsable")]
  [BrowsableTypeMapping("Siemens.Automation.DomainServices.TagService.VirtualMemberTags.VirtualMemberTagBLObject")]
  [XRefObjectTypeMapping("IecplPlcTagMember", typeof (SPLXRefObjectType))]
  internal class PlcTagMemberXRefSupport : XRefSupportBase
  {
    public override IXRefHierarchyObject GetXRefHierarchyObject(IBrowsable browsable)
    {
      if(browsable == null)
        throw new ArgumentNullException("browsable");
      // GetTag runs first, so an unsupported browsable throws before any path work is done.
      ICoreObject tag = this.GetTag(browsable);
      // An empty path and empty index information stay as the defaults when
      // GetIdPathAndIndexInformation cannot resolve the member.
      uint[] idPath = new uint[0];
      XRefIndexInformation indexInformation = new XRefIndexInformation();
      this.GetIdPathAndIndexInformation(browsable, ref idPath, ref indexInformation);
      Binary memberIdPath = LocationConverter.ToBinaryMemberIdPath(new ArrayOfUInt(idPath));
      Binary encodedIndexInformation = Binary.Empty;
      // Index data is encoded only when there is at least one index or reference; otherwise
      // Binary.Empty is stored. The null-conditional operators make a null array or list count as
      // empty, because a lifted comparison with null yields false.
      if(indexInformation != null && (indexInformation.GetIndices()?.Length > 0 || indexInformation.References?.Count > 0))
        encodedIndexInformation = IndexReferenceConverter.ToBinary(indexInformation.GetIndices(), indexInformation.References);
      // The member id path goes in the fourth argument, the next two binary slots stay empty, and
      // the encoded index information goes last.
      return new PlainHierarchyObject(SPLXRefObjectType.IecplPlcTagMember, tag.GetTarget(), tag, memberIdPath, Binary.Empty, Binary.Empty, encodedIndexInformation);
    }

    public override IDisplayInformation GetDisplayInformation(IXRefHierarchyObject destination)
    {
      return new PlcTagMemberDisplayInformation(destination);
    }

    public override object GetService(Type serviceType)
    {
      // A new matching object is created on each request, while filtering support is the single
      // instance held by the base class.
      if(serviceType == typeof (IXRefArrayIndexMatching))
        return new XRefArrayIndexMatching();
      if(serviceType == typeof (IXRefFilteringSupport))
        return this.m_FilteringSupport;
      return null;
    }

    private ICoreObject GetTag(IBrowsable browsable)
    {
      if(this.IsVirtualTagMemberObject(browsable))
        return browsable.GetService<IStructureItem>().Root.GetService<ICoreObject>();
      if(this.IsVariableIndexTagAccess(browsable))
        return ((VariableTagMemberAccessXRefBrowsable) browsable).Tag;
      // Any other browsable type is rejected, and the exception message includes its type name.
      throw new IECPL_XRefException("Unexpected browsable " + browsable.GetBrowsableType().TypeName);
    }

    private void GetIdPathAndIndexInformation(IBrowsable browsable, ref uint[] idPath, ref XRefIndexInformation indexInformation)
    {
      if(browsable.GetType().FullName.Equals("Siemens.Automation.DomainServices.TagService.VirtualMemberTags.VirtualMemberTagBLObject"))
      {
        IStructureItem structureItem = browsable.GetService<IStructureItem>();
        // The tag's business logic is fetched from the root's core object. Without a tag or a data
        // type, idPath and indexInformation keep the caller's defaults.
        IBLTag iblTag = ServiceProviderHelper.AccessService<IBusinessLogicConnector>(structureItem.Root.GetService<ICoreObject>()).GetBusinessLogic("Siemens.Automation.DomainServices.TagService") as IBLTag;
        if(iblTag == null || iblTag.DataType == null)
          return;
        // The quoted name path is scanned, and GetPath(1, ".") builds the dotted path that is
        // looked up in the structure of the tag's data type.
        SymbolicInfo info = SymbolicScanner.Scan(structureItem.GetQuotedNamePath());
        IStructureItem itemInStructure = ServiceProviderHelper.AccessService<IStructureRoot>(iblTag.DataType.CoreObject).TryFindStructureItem(info.GetPath(1, "."));
        if(itemInStructure != null)
        {
          // The id path and indices come from the member id of the item found in the data type,
          // not from the virtual member object itself.
          UnifiedBrowsable unifiedBrowsable = itemInStructure.GetService(typeof (IBrowsable)) as UnifiedBrowsable;
          idPath = unifiedBrowsable.Member.MemberId.IdPath;
          indexInformation = new XRefIndexInformation(unifiedBrowsable.Member.MemberId.Indices);
        }
        else
          return;
      }
      else
      {
        if(!browsable.GetType().FullName.Equals(typeof (VariableTagMemberAccessXRefBrowsable).FullName))
          return;
        // For variable index access, the browsable carries its own id path and index information.
        idPath = ((VariableTagMemberAccessXRefBrowsable) browsable).IdPath.ToArray<uint>();
        indexInformation = new XRefIndexInformation(((VariableTagMemberAccessXRefBrowsable) browsable).GetIndexInformation());
      }
    }

    private bool IsVirtualTagMemberObject(IBrowsable browsable)
    {
      return browsable.GetType().FullName.Equals("Siemens.Automation.DomainServices.TagService.VirtualMemberTags.VirtualMemberTagBLObject");
    }

    private bool IsVariableIndexTagAccess(IBrowsable browsable)
    {
      return browsable.GetType().FullName.Equals(typeof (VariableTagMemberAccessXRefBrowsable).FullName);
    }
  }
}
