/*
 * Adds reference-specific detail to the UDT display data: an access text taken from the usage, a
 * detail number, and a navigator to the reference location created on first request. The
 * constructor validates and stores the reference info. GetService also hands it out by returning
 * this instance as the IReferenceInfoProvider.
 */
namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation {
  using System;
  using System.Globalization;
  using Siemens.Automation.Basics;
  using Siemens.Automation.CommonServices;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.XRef.Data;
  using Siemens.Welrator.Lang.CrossReference.Resources;
  using Siemens.Welrator.PlcLanguages.CrossReference;
  internal sealed class UdtDetailedDisplayInformation : UdtDisplayInformation, IDetailedDisplayInformation, IDisplayInformation, IServiceProvider, IReferenceInfoProvider {

    private ILocationNavigator m_DetailedLocationNavigator;
    private readonly ReferenceInfo m_ReferenceInfo;

    public UdtDetailedDisplayInformation(
      IWorkingContext workingContext, 
      IXRefHierarchyObject hierarchyObject,
      ReferenceInfo referenceInfo) : base(workingContext, hierarchyObject) {
      // A reference with an Unknown relation is rejected before it is stored.
      if (referenceInfo.Relation == XRefRelationType.Unknown) {
        throw new ArgumentException("Unknown relation type", "referenceInfo");
      }

      this.m_ReferenceInfo = referenceInfo;
    }

    public MultilingualText GetDetailedLocationDescription() {
      return "DummyText";
    }

    /// <summary>
    /// Builds the navigator once and caches it. When the inherited GetNetIdUId finds a location, a
    /// detailed navigator targets that net and UId in the primary object. Otherwise a standard
    /// navigator on the primary object is used.
    /// </summary>
    public ILocationNavigator GetDetailedLocationProvider() {
      if (m_DetailedLocationNavigator == null) {
        int netId;
        int uid;
        if (GetNetIdUId(out netId, out uid)) {
          m_DetailedLocationNavigator = new _LocationNavigator.StandardDetailedLocationNavigator(this.WorkingContext.DlcManager, this.HierarchyObject.GetPrimaryObject(), netId, uid);
        } else {
          m_DetailedLocationNavigator = new _LocationNavigator.StandardLocationNavigator(this.WorkingContext.DlcManager, this.HierarchyObject.GetPrimaryObject());
        }
      }
      return m_DetailedLocationNavigator;
    }

    public MultilingualText GetAccess() {
      // The usage's enum name is shown directly, with no resource lookup, and Unknown is not
      // filtered out.
      return m_ReferenceInfo.Usage.ToString();
    }

    /// <summary>
    /// Zero shows as empty; any other value prints with the invariant culture, e.g. 7 gives "7".
    /// </summary>
    public MultilingualText GetMoreDetail() {
      return m_ReferenceInfo.DetailInfo == 0 ? string.Empty : // $NON-NLS-1$
          m_ReferenceInfo.DetailInfo.ToString(CultureInfo.InvariantCulture);
    }

    public XRefObjectState GetState(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referencedObject, ReferenceInfo referenceInfo) {
      return XRefObjectState.Exists;
    }

    #region IServiceProvider Members

    /// <summary>
    /// Serves only IReferenceInfoProvider, returning this instance; other service types get null.
    /// </summary>
    public object GetService(Type serviceType) {
      if (serviceType == typeof(IReferenceInfoProvider)) {
        return this;
      }
      return null;
    }

    public UsageKind GetUsageKind() {
      return m_ReferenceInfo.Usage;
    }

    public XRefRelationType GetXRefRelationType() {
      return m_ReferenceInfo.Relation;
    }

    #endregion
  }

}
