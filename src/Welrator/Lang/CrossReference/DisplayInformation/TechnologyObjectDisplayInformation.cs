/*
 * Base display data for technology objects, built on the core object display information. The
 * constructor caches the primary object and its general block source attributes. It also installs
 * a standard location navigator, which subclasses may replace. The address is formed from those
 * attributes, the type text comes from a resource, and the comment is the block's comment.
 */
namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation {
  using Automation.Basics;
  using Automation.DomainServices;
  using Automation.ObjectFrame;
  using Automation.ObjectFrame.BusinessLogic;
  using Automation.XRef.Data;
  using Resources;
  using Welrator.Lang.CrossReference.DisplayInformation._LocationNavigator;
  using Welrator.Lang.Model.Blocks;

  /// <summary>
  /// Basic information class about the display of technology object xrefs.
  /// </summary>
  public class TechnologyObjectDisplayInformation : CoreObjectDisplayInformation {
    private readonly ICoreObject m_TechnologyObject;
    private readonly IGeneralBlockSourceData m_BlockDataAttributes;

    public TechnologyObjectDisplayInformation(
          IWorkingContext workingContext, 
          IXRefHierarchyObject xRefHierarchyObject)
      : base(workingContext, xRefHierarchyObject) {

      m_TechnologyObject = HierarchyObject.GetPrimaryObject();

      // A null attribute set here makes GetAddress return an empty string.
      m_BlockDataAttributes = (IGeneralBlockSourceData)m_TechnologyObject.GetAttributeSet(
        typeof(IGeneralBlockSourceData), false
      );

      this.LocationNavigator = new StandardLocationNavigator(this.WorkingContext.DlcManager, this.HierarchyObject.GetPrimaryObject());
    }

    protected ICoreObject Technology {
      get { return m_TechnologyObject; }
    }

    #region IDisplayInformation Members

    /// <summary>
    /// Writes the block type and number after a percent sign, so type X with number 5 gives "%X5".
    /// </summary>
    public override string GetAddress() {
      if (m_BlockDataAttributes != null) {
        return string.Format(
          "%{0}{1}",
          m_BlockDataAttributes.BlockType,
          m_BlockDataAttributes.Number
        );
      }

      return string.Empty;
    }

    public override MultiLanguageString GetObjectType() {
      return (MultiLanguageString)MultilingualTextFactory.CreateResourceBased(
        "$this.Name",
        typeof(TechnologicalDataBlockData)
      );
    }

    public override MultilingualText GetComment() {
      return GetBlockComment();
    }

    #endregion
  }
}
