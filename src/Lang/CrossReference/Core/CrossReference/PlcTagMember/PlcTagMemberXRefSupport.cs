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
      ICoreObject tag = this.GetTag(browsable);
      uint[] idPath = new uint[0];
      XRefIndexInformation indexInformation = new XRefIndexInformation();
      this.GetIdPathAndIndexInformation(browsable, ref idPath, ref indexInformation);
      Binary empty1 = LocationConverter.ToBinaryMemberIdPath(new ArrayOfUInt(idPath));
      Binary empty2 = Binary.Empty;
      if(indexInformation != null && (indexInformation.GetIndices()?.Length > 0 || indexInformation.References?.Count > 0))
        empty2 = IndexReferenceConverter.ToBinary(indexInformation.GetIndices(), indexInformation.References);
      return (IXRefHierarchyObject) new PlainHierarchyObject(SPLXRefObjectType.IecplPlcTagMember, tag.GetTarget(), tag, empty1, Binary.Empty, Binary.Empty, empty2);
    }

    public override IDisplayInformation GetDisplayInformation(IXRefHierarchyObject destination)
    {
      return (IDisplayInformation) new PlcTagMemberDisplayInformation(destination);
    }

    public override object GetService(Type serviceType)
    {
      if(serviceType == typeof (IXRefArrayIndexMatching))
        return (object) new XRefArrayIndexMatching();
      if(serviceType == typeof (IXRefFilteringSupport))
        return (object) this.m_FilteringSupport;
      return (object) null;
    }

    private ICoreObject GetTag(IBrowsable browsable)
    {
      if(this.IsVirtualTagMemberObject(browsable))
        return browsable.GetService<IStructureItem>().Root.GetService<ICoreObject>();
      if(this.IsVariableIndexTagAccess(browsable))
        return ((VariableTagMemberAccessXRefBrowsable) browsable).Tag;
      throw new IECPL_XRefException("Unexpected browsable " + browsable.GetBrowsableType().TypeName);
    }

    private void GetIdPathAndIndexInformation(IBrowsable browsable, ref uint[] idPath, ref XRefIndexInformation indexInformation)
    {
      if(((object) browsable).GetType().FullName.Equals("Siemens.Automation.DomainServices.TagService.VirtualMemberTags.VirtualMemberTagBLObject"))
      {
        IStructureItem service1 = browsable.GetService<IStructureItem>();
        IBLTag iblTag = ServiceProviderHelper.AccessService<IBusinessLogicConnector>((object) service1.Root.GetService<ICoreObject>()).GetBusinessLogic("Siemens.Automation.DomainServices.TagService") as IBLTag;
        if(iblTag == null || iblTag.DataType == null)
          return;
        SymbolicInfo info = SymbolicScanner.Scan(service1.GetQuotedNamePath());
        IStructureItem itemInStructure = ServiceProviderHelper.AccessService<IStructureRoot>((object) iblTag.DataType.CoreObject).TryFindStructureItem(info.GetPath(1, "."));
        if(itemInStructure != null)
        {
          UnifiedBrowsable service2 = itemInStructure.GetService(typeof (IBrowsable)) as UnifiedBrowsable;
          idPath = service2.Member.MemberId.IdPath;
          indexInformation = new XRefIndexInformation(service2.Member.MemberId.Indices);
        }
        else
          return;
      }
      else
      {
        if(!((object) browsable).GetType().FullName.Equals(typeof (VariableTagMemberAccessXRefBrowsable).FullName))
          return;
        idPath = ((VariableTagMemberAccessXRefBrowsable) browsable).IdPath.ToArray<uint>();
        indexInformation = new XRefIndexInformation(((VariableTagMemberAccessXRefBrowsable) browsable).GetIndexInformation());
      }
    }

    private bool IsVirtualTagMemberObject(IBrowsable browsable)
    {
      return ((object) browsable).GetType().FullName.Equals("Siemens.Automation.DomainServices.TagService.VirtualMemberTags.VirtualMemberTagBLObject");
    }

    private bool IsVariableIndexTagAccess(IBrowsable browsable)
    {
      return ((object) browsable).GetType().FullName.Equals(typeof (VariableTagMemberAccessXRefBrowsable).FullName);
    }
  }
}
