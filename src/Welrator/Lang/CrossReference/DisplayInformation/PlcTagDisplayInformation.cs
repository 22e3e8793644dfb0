/*
 * Extends the core-object display data for a PLC tag. The address and data type come from the
 * tag's business logic object, which is fetched from the tag service on each call. The tag's
 * primary object is cached once in the constructor, and its flags alone decide the state.
 */
namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation {
  using Siemens.Automation.Basics;
  using Siemens.Automation.Basics.Browsing;
  using Siemens.Automation.DomainServices;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.BusinessLogic;
  using Siemens.Automation.ObjectFrame.Meta;
  using Siemens.Automation.XRef.Data;
  using Siemens.Welrator.Lang.CrossReference.DisplayInformation._LocationNavigator;
  using Siemens.Welrator.Lang.CrossReference.Resources;

  internal class PlcTagDisplayInformation : CoreObjectDisplayInformation {
    private readonly ICoreObject m_Tag;
    public PlcTagDisplayInformation(IWorkingContext workingContext, IXRefHierarchyObject hierarchyObject)
      : base(workingContext, hierarchyObject) {
      m_Tag = hierarchyObject.GetPrimaryObject();
    }

    /// <summary>
    /// The service lookup runs on every call rather than being cached. If no business logic object
    /// is returned, or it is not an IBLTag, the result is null, which both callers turn into an
    /// empty string.
    /// </summary>
    private IBLTag GetTagBL() {
      IBLTag blTag = null;
      IBusinessLogicObject bussLogicObject = ServiceProviderHelper.AccessService<IBusinessLogicConnector>(m_Tag).GetBusinessLogic(
        "Siemens.Automation.DomainServices.TagService"
      );
      if (bussLogicObject != null) {
        blTag = bussLogicObject as IBLTag;
      }
      return blTag;
    }
    public override string GetAddress() {
      IBLTag blTag = GetTagBL();
      if (blTag == null) return string.Empty;
      return blTag.LogicalAddress;
    }

    public override MultiLanguageString GetObjectType() {
      IBLTag blTag = GetTagBL();
      return (MultiLanguageString)(blTag != null ? blTag.DataTypeName : string.Empty);
    }

    /// <summary>
    /// A tag that is a TRef or is deleted reports ExistsNot. Any other tag counts as existing.
    /// </summary>
    public override XRefObjectState GetState() {
      if (m_Tag.IsTRef  || m_Tag.IsDeleted) {
        // At least one reference must be dead, otherwise the HierarchyObject for the tag
        // would not exist.
        return XRefObjectState.ExistsNot;
      }
      return XRefObjectState.Exists;
    }
  }
}
