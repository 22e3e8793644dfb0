/*
 * Supplies cross-reference display data for a label inside a code block, read through the label's
 * browsable. The constructor does all lookups once. It follows the block's linked target for the
 * device name. While the ident manager is registered, it copies out the label's name and its first
 * definition location. GetState instead asks the ident manager again on every call, so it reflects
 * the label's current flags rather than the constructor's snapshot. The stored definition location
 * feeds BuildArguments, and GetLocationProvider passes the result as command arguments when it
 * opens the block.
 */
namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation {
  using Siemens.Automation.Basics;
  using Siemens.Automation.Basics.DataBinding;
  using Siemens.Automation.Basics.Browsing;
  using Siemens.Automation.Basics.Goto;
  using Siemens.Automation.CommonServices;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.XRef.Data;
  using Siemens.Welrator.Common.Toolbox;
  using Siemens.Welrator.Lang.CrossReference.Resources;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
  using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
  using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
  using Siemens.Welrator.Lang.Model.Idents;
  using System.Linq;
  using _XrefBrowsable = Siemens.Welrator.Lang.CrossReference.XRefBrowsable;

  internal class LabelDisplayInformation : IDisplayInformation {
    private readonly Siemens.Welrator.Lang.CrossReference.XRefBrowsable.LabelXRefBrowsable m_LabelXRefBrowsable;
    private readonly ICoreObject m_CodeBlockDataCore;
    private readonly ICoreAttributes m_TargetCoreAttributes;
    private readonly string m_LabelName;
    private readonly IdentXRefLocation m_DefinitionLocation;
    /// <summary>
    /// The browsable's root object is taken as the code block. Its "Target" link is followed with
    /// substitutes allowed, and the target's core attributes are cached so GetDeviceName needs no
    /// further lookup.
    /// </summary>
    public LabelDisplayInformation(_XrefBrowsable.LabelXRefBrowsable browsable) {
      m_LabelXRefBrowsable = browsable;
      m_CodeBlockDataCore = browsable.RootObject;
      var targetCoreObject = m_CodeBlockDataCore.GetLinkedObject("Target", GetLinkedObjectsFlags.UseSubstitute | GetLinkedObjectsFlags.DoNotLinkTraceDependencies);
      m_TargetCoreAttributes = m_TargetCoreAttributes = (ICoreAttributes)targetCoreObject.GetAttributeSet(typeof(ICoreAttributes), false);

      IIdentManager manager = IdentManagerUtilities.GetIdentManagerFor(m_CodeBlockDataCore);
      // Registration with LoadAll lasts only for the using scope, so both the name and the
      // definition location are copied out before it ends. A RefId that resolves to no label
      // yields an empty name and a null location.
      using(manager.Register(IdentManagerRegisterMode.LoadAll)) {
        ILabel label = (ILabel)manager.Get(browsable.RefId);
        m_LabelName = label != null ? label.Name : "";
        m_DefinitionLocation = GetFirstLocationOfDefinition(label);
      }
    }
    /// <summary>
    /// Holds the net and UId pair of one definition site. The field that uses it stays null when
    /// the label has no definition entry.
    /// </summary>
    private class IdentXRefLocation {
      public int NetId { get; set; }
      public int UId { get; set; }
    }
    #region IDisplayInformation Members

    public IBrowsable GetBrowsable() => m_LabelXRefBrowsable;

    public ImageResource GetIcon() => m_LabelXRefBrowsable.GetIcon();

    public string GetName() => m_LabelName;

    public string GetDeviceName() => m_TargetCoreAttributes.Name;

    public ILocationNavigator GetLocationProvider() {
      return StandardLocationNavigator.Create(new StandardLocationNavigatorData() {
        CommandId = "Application.EditObject",
        CommandObjects = new[] { m_CodeBlockDataCore },
        CommandArguments = this.BuildArguments(),
        ForwardNavigator = null,
        LocationText = GetName(),
      });
    }

    public string GetAddress() => string.Empty;

    public MultiLanguageString GetObjectType() {
      return new MultiLanguageString(
        "TypeNameLabel",
        typeof(DisplayInformationResources)
      );
    }

    public MultilingualText GetComment() => string.Empty;

    /// <summary>
    /// Each flag is tested by masking IdentState, so any set Invalid or IgnoreCompileErrors bit
    /// reports ExistsNot. A deleted label, or a RefId that resolves to nothing, also reports
    /// ExistsNot.
    /// </summary>
    public XRefObjectState GetState() {
      IIdentManager manager = IdentManagerUtilities.GetIdentManagerFor(m_CodeBlockDataCore);
      using(manager.Register(IdentManagerRegisterMode.LoadAll)) {
        ILabel label = (ILabel)manager.Get(m_LabelXRefBrowsable.RefId);

        if (label == null ||
            (label.IdentState & IdentState.Invalid) > 0 ||
            (label.IdentState & IdentState.IgnoreCompileErrors) > 0 ||
            label.IsDeleted
        ) {
          return XRefObjectState.ExistsNot;
        }
      }
      return XRefObjectState.Exists;
    }

    public bool CanBeDeleted() => true;
    #endregion

    /// <summary>
    /// Takes the first location whose access kind is Definition, in the order XRefLocations yields
    /// them. It returns null both for a null label and for a label with no definition entry.
    /// </summary>
    private static IdentXRefLocation GetFirstLocationOfDefinition(ILabel label) {
      if (label == null) {
        return null;
      }
      return (from loc in label.XRefLocations
              where loc.AccessKind == XRefAccessKind.Definition
              select new IdentXRefLocation {
                NetId = loc.NetID,
                UId = loc.UID
              }).FirstOrDefault();
    }

    /// <summary>
    /// Returns null when no definition location was found, so the edit command then gets no
    /// arguments. Otherwise the keys "NetId" and "UID" carry the stored pair, e.g. NetId 3 and UId
    /// 17.
    /// </summary>
    private NameObjectCollection BuildArguments() {
      if (m_DefinitionLocation == null) {
        return null;
      }
      NameObjectCollection ret = new NameObjectCollection();
      ret.Add("NetId", m_DefinitionLocation.NetId);
      ret.Add("UID", m_DefinitionLocation.UId);
      return ret;
    }
  }
}
