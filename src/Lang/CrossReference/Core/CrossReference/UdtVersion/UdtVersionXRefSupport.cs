/*
 * Gives cross-reference support for objects mapped to the IecplUserDataTypeVersion type.
 * GetXRefHierarchyObject builds a hierarchy object whose primary object is the browsable's core
 * object and whose parent is that object's linked environment. Display information is produced
 * only while the destination still resolves to a primary object. Filtering support is created on
 * the first request and reused afterwards.
 */
using System;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.XRefSupport.FilteringSupport;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.CrossReference.XRefSupport
{
  [BrowsableTypeMapping("Siemens.Welrator.Lang.Model.Libraries.UserTypeDataByCopyVersionObject")]
  [XRefObjectTypeMapping("IecplUserDataTypeVersion", typeof (SPLXRefObjectType))]
  internal class UdtVersionXRefSupport : XRefSupportBase, IXRefSupportChecker, IServiceProvider
  {
    /// <summary>
    /// Built by the null-coalescing assignment in GetService on the first filtering support request
    /// and returned on every later one. It filters only by reference type, unlike the base class
    /// instance, which also filters by access type.
    /// </summary>
    private IXRefFilteringSupport m_XRefFilteringSupport;

    public UdtVersionXRefSupport(IWorkingContext workingContext)
      : base(workingContext)
    {
    }

    public override object GetService(Type serviceType)
    {
      if(serviceType == typeof (IXRefFilteringSupport))
        return this.m_XRefFilteringSupport ?? (this.m_XRefFilteringSupport = new IecplFilteringSupport(FilterableAttribute.ReferenceType, new XRefObjectTypeProvision()));
      return null;
    }

    public override IXRefHierarchyObject GetXRefHierarchyObject(IBrowsable browsable)
    {
      if(browsable == null)
        throw new ArgumentNullException("browsable");
      ICoreObject coreObject = ServiceProviderHelper.AccessService<ICoreObject>(browsable);
      ICoreObject environment = null;
      // Without a core object, both the environment and the primary object of the result are null.
      if(coreObject != null)
        environment = coreObject.GetLinkedObject("Siemens.Automation.ObjectFrame.CoreObject.Environment", (GetLinkedObjectsFlags) 32);
      // The object type is fixed to IecplUserDataTypeVersion rather than read from the browsable,
      // so every browsable gets the same type here.
      return new PlainHierarchyObject(new XRefObjectTypeInfo((Enum) SPLXRefObjectType.IecplUserDataTypeVersion).XRefObjectType, environment, coreObject, Binary.Empty, Binary.Empty, Binary.Empty);
    }

    public override IDisplayInformation GetDisplayInformation(IXRefHierarchyObject destination)
    {
      if(destination == null)
        throw new ArgumentNullException("destination");
      // A destination whose primary object no longer resolves yields null instead of throwing.
      if(destination.GetPrimaryObject() == null)
        return null;
      return new UdtVersionDisplayInformation(this.WorkingContext, destination);
    }

    public bool IsTypeSupported(IBrowsable browsable)
    {
      if(browsable == null)
        throw new ArgumentNullException("browsable");
      // As in the other supports, anything other than XRefObjectType.Unspecified is accepted.
      return browsable.GetSupportedXRefObjectType() != XRefObjectType.Unspecified;
    }
  }
}
