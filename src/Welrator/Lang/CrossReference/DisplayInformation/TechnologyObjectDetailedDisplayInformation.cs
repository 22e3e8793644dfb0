/*
 * Adds reference-specific detail to the technology object display data: the access kind, a detail
 * number, and a navigator that can jump to the net and UId of a reference. The constructor
 * validates its inputs and keeps the reference info. It then replaces the base class's standard
 * navigator with a location-specific one whenever GetNetIdUId succeeds. The same instance also
 * answers as its own IReferenceInfoProvider through GetService.
 */
namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation {
  using System;
  using System.Globalization;
  using Siemens.Automation.Basics;
  using Siemens.Automation.Basics.Goto;
  using Siemens.Automation.CommonServices;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.XRef.Data;
  using Siemens.Welrator.Lang.CrossReference.Resources;
  using Siemens.Welrator.Lang.Model.Blocks;
  using Siemens.Welrator.PlcLanguages.BlockLogic;

  internal class TechnologyObjectDetailedDisplayInformation : TechnologyObjectDisplayInformation, IDetailedDisplayInformation, IDisplayInformation, IServiceProvider, IReferenceInfoProvider {
    private IDlcManager m_DlcManager;
    private ReferenceInfo m_ReferenceInfo;

    public TechnologyObjectDetailedDisplayInformation(
          IWorkingContext workingContext,
          IXRefHierarchyObject xRefHierarchyObject,
          ReferenceInfo referenceInfo)
      : base(workingContext, xRefHierarchyObject) {

      if (xRefHierarchyObject == null) {
        throw new ArgumentNullException("xRefHierarchyObject");
      }

      // A reference with an Unknown relation is rejected before any field is set.
      if (referenceInfo.Relation == XRefRelationType.Unknown) {
        throw new ArgumentException("Unknown relation type", "referenceInfo");
      }

      m_DlcManager = workingContext.DlcManager;
      m_ReferenceInfo = referenceInfo;

      // This replaces the standard navigator assigned by the base constructor, so the detailed
      // provider and the location description both use it.
      LocationNavigator = this.GetLocationNavigator(xRefHierarchyObject);
    }

    #region Private methods
    /// <summary>
    /// When the inherited GetNetIdUId succeeds, the location navigator service builds a navigator
    /// for that net and UId in the business logic block behind the primary object. Otherwise the
    /// same kind of standard navigator that the base class creates is returned.
    /// </summary>
    private ILocationNavigator GetLocationNavigator(IXRefHierarchyObject xRefHierarchyObject) {
      var block = (IBlock)IecplUtilities.GetBusinessLogicBlock(xRefHierarchyObject.GetPrimaryObject());

      int netId;
      int uid;
      if (GetNetIdUId(out netId, out uid)) {
        var navigatorProvider = new LocationNavigatorService.LocationNavigatorProviderService(m_DlcManager);
        return navigatorProvider.GetXRefLocationNavigator(block, netId, uid);
      }

      return new _LocationNavigator.StandardLocationNavigator(this.WorkingContext.DlcManager, this.HierarchyObject.GetPrimaryObject());
    }
    #endregion

    public MultilingualText GetDetailedLocationDescription() {
        return LocationNavigator.LocationText.ToString();
      }

    public ILocationNavigator GetDetailedLocationProvider() {
      return LocationNavigator;
    }

    /// <summary>
    /// Only technological data blocks report an access kind. The usage's enum name is appended to
    /// "AccessKind_" to form a resource key, so a usage named X gives "AccessKind_X". Unknown usage
    /// and every other object type give an empty text.
    /// </summary>
    public MultilingualText GetAccess() {
      if (this.Technology.GetObjectType().FullName == TechnologicalDataBlockData.FullName) {
        if (m_ReferenceInfo.Usage == Automation.XRef.Data.UsageKind.Unknown) {
          return string.Empty;
        }
        return MultilingualTextFactory.CreateResourceBased(
          "AccessKind_" + m_ReferenceInfo.Usage, // $NON-NLS-1$
          typeof(DisplayInformationResources).Assembly.FullName,
          typeof(DisplayInformationResources).FullName
        );
      }

      return string.Empty;
    }

    /// <summary>
    /// A detail value of 0 shows as empty; any other value is printed with the invariant culture,
    /// e.g. 12 gives "12".
    /// </summary>
    public MultilingualText GetMoreDetail() {
      return m_ReferenceInfo.DetailInfo == 0 ? "" : // $NON-NLS-1$
        m_ReferenceInfo.DetailInfo.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Reports Exists for any source, referenced object and reference info.
    /// </summary>
    public XRefObjectState GetState(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referencedObject, ReferenceInfo referenceInfo) {
      return XRefObjectState.Exists;
    }

    #region IServiceProvider Members

    /// <summary>
    /// Only IReferenceInfoProvider is served, by this instance; any other service type gets null.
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
