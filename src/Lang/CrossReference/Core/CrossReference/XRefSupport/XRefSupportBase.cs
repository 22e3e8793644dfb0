/*
 * Common base for the cross-reference support classes: it holds the working context, a filtering
 * support instance and default behaviour. The default GetXRefHierarchyObject resolves the
 * browsable's cross-reference object type and core object, links the object to its target and
 * returns a PlainHierarchyObject with empty binary location data. Both GetDisplayInformation
 * overloads throw NotSupportedException unless a subclass overrides them. GetService answers only
 * the filtering support request.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.Lang.CrossReference.XRefSupport.FilteringSupport;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.PlcLanguages.CrossReference;

namespace Siemens.Welrator.Lang.CrossReference.XRefSupport
{
  internal abstract class XRefSupportBase : IXRefSupport, IServiceProvider
  {
    /// <summary>
    /// Each support instance gets its own filtering support, which can filter by reference type and
    /// by reference access type.
    /// </summary>
    protected readonly IecplFilteringSupport m_FilteringSupport = new IecplFilteringSupport(new Dictionary<FilterableAttribute, object>()
    {
      {
        FilterableAttribute.ReferenceType,
        new XRefObjectTypeProvision()
      },
      {
         FilterableAttribute.ReferenceAccessType,
         new ReferenceAccessTypeProvision()
     }
    });

    protected IWorkingContext WorkingContext { get; private set; }

    /// <summary>
    /// Construction without arguments leaves WorkingContext null, so subclasses built this way get
    /// null from that property.
    /// </summary>
    protected XRefSupportBase()
    {
    }

    protected XRefSupportBase(IWorkingContext workingContext)
      : this()
    {
      if(workingContext == null)
        throw new ArgumentNullException("workingContext");
      this.WorkingContext = workingContext;
    }

    public virtual IDisplayInformation GetDisplayInformation(IXRefHierarchyObject hierarchyObject)
    {
      throw new NotSupportedException();
    }

    public virtual IDetailedDisplayInformation GetDisplayInformation(IXRefHierarchyObject source, ReferenceInfo sourceDetails)
    {
      throw new NotSupportedException();
    }

    public virtual IXRefHierarchyObject GetXRefHierarchyObject(IBrowsable browsable)
    {
      if(browsable == null)
        throw new ArgumentNullException("browsable");
      XRefObjectType supportedXrefObjectType = browsable.GetSupportedXRefObjectType();
      // A browsable with no mapped object type is rejected, and the message includes its type
      // name.
      if(supportedXrefObjectType == XRefObjectType.Unspecified)
        throw new ArgumentException("Browsable was not of expected type (currently any IECPL block type), but was: " + browsable.GetBrowsableType().TypeName);
      ICoreObject coreObject = ServiceProviderHelper.AccessService<ICoreObject>(browsable);
      // If the core object service is missing, an IIECPLObject browsable can still supply its core
      // object directly.
      if(coreObject == null && browsable as IIECPLObject != null)
        coreObject = ((IIECPLObject) browsable).CoreObject;
      if(coreObject == null)
        throw new ArgumentException("Browsable was not of expected type (currently any IECPL block type), but was: " + browsable.GetBrowsableType().TypeName);
      // The linked Target object becomes the parent in the hierarchy object, with the core object
      // as the primary object.
      ICoreObject target = coreObject.GetLinkedObject("Target", (GetLinkedObjectsFlags) 3);
      return new PlainHierarchyObject(supportedXrefObjectType, target, coreObject, Binary.Empty, Binary.Empty, Binary.Empty);
    }

    public virtual object GetService(Type serviceType)
    {
      if(serviceType == typeof (IXRefFilteringSupport))
        return this.m_FilteringSupport;
      return null;
    }
  }
}
