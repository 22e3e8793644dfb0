/*
 * Describes a member reached inside a PLC tag by a path of ids plus optional index data. The
 * constructor resolves the tag, its tag-service business logic, the id path and the index
 * information from the hierarchy object, then builds the member's browsable from them. Every later
 * call works from these fields. GetName resolves the member in the tag's data type and assembles a
 * display path from its access parts. Address, type and comment depend on which concrete browsable
 * type was built.
 */
namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation {
  using Siemens.Automation.Basics;
  using Siemens.Automation.Basics.Browsing;
  using Siemens.Automation.Basics.Extensions;
  using Siemens.Automation.Basics.Goto;
  using Siemens.Automation.CommonServices;
  using Siemens.Automation.ObjectFrame.Meta;
  using Siemens.Automation.DomainServices;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.BusinessLogic;
  using Siemens.Automation.ObjectFrame.Extensions;
  using Siemens.Automation.XRef.Data;
  using Siemens.Welrator.Common.Toolbox;
  using Siemens.Welrator.Lang.CrossReference.Utilities;
  using Siemens.Welrator.Lang.CrossReference.XRefBrowsable;
  using Siemens.Welrator.Lang.CrossReference.XRefBrowsable.util;
  using Siemens.Welrator.Lang.CrossReference.Resources;
  using Siemens.Welrator.Lang.Model.Idents;
  using Siemens.Welrator.PlcLanguages.CrossReference;
  using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
  using _XrefBrowsable = Siemens.Welrator.Lang.CrossReference.XRefBrowsable;

  internal sealed class PlcTagMemberDisplayInformation : IDisplayInformation {
    private readonly IBrowsable m_Browsable;
    private readonly ICoreObject m_Tag;
    private readonly IBLTag m_BlTag;
    private XRefIndexInformation m_IndexInformation;
    private uint[] m_IdPath;

    /// <summary>
    /// The order matters: the id path must be converted first, because ConvertIndexInformation
    /// takes it, and both are needed to create the browsable. m_BlTag is null when the business
    /// logic is not an IBLTag.
    /// </summary>
    public PlcTagMemberDisplayInformation(IXRefHierarchyObject hierarchyObject) {
      m_Tag = hierarchyObject.GetPrimaryObject();

      m_BlTag = ServiceProviderHelper.AccessService<IBusinessLogicConnector>(m_Tag).GetBusinessLogic(
        "Siemens.Automation.DomainServices.TagService"
      ) as IBLTag;

      m_IdPath = XRefBrowsableUtil.ConvertIdPath(hierarchyObject.GetSubObject());
      m_IndexInformation = new XRefIndexInformation(XRefBrowsableUtil.ConvertIndexInformation(hierarchyObject.GetFilterData(), m_IdPath));
      m_Browsable = XRefBrowsableUtil.GetTagMemberBrowsable(m_Tag, new ArrayOfUInt(m_IdPath), m_IndexInformation);
    }

    #region IDisplayInformation Members

    public IBrowsable GetBrowsable() => m_Browsable;

    /// <summary>
    /// A read-only tag gets its browsable type's icon merged with a read-only overlay badge, using
    /// the icon service loaded from the DLC manager. If that service cannot be loaded, null is
    /// returned. A writable tag gets the plain icon, or null when no browsable was built.
    /// </summary>
    public ImageResource GetIcon() {
      var attributes = (ICoreAttributes)m_Tag.GetAttributeSet(typeof(ICoreAttributes));

      if (attributes.IsReadOnly) {
        var workingContext = m_Tag.GetWorkingContext();
        var iconService = workingContext.DlcManager.Load("Siemens.Automation.CommonServices.IconService") as IIconService;
        var badge = new ImageResource(typeof(Icons), "ICO_PE_Overlay_BlockReadonly");

        if (iconService == null) {
          return null;
        }

        return iconService.Merge(m_Browsable?.GetBrowsableType().GetIcon(), badge);
      }

      return m_Browsable?.GetBrowsableType().GetIcon();
    }

    /// <summary>
    /// Returns an empty string when there is no browsable or the member cannot be resolved in the
    /// tag's data type. Otherwise the text may start with the tag's own name, added only when
    /// ShouldDisplayRootName allows it. A struct root name is always quoted; any other root name is
    /// quoted only when it has special characters. Each access part follows in path order, joined
    /// with the unit and name separators and "^".
    /// </summary>
    public string GetName() {
      if (m_Browsable != null) {

        var idPath = new ArrayOfUInt(m_IdPath);

        // The member is looked up in the core object behind the tag's data type, not in the tag
        // itself.
        var localBlockInterfaceMember = BrowsableHelper.GetInterfaceMember(((IBusinessLogicObject)m_BlTag.DataType).CoreObject, idPath, m_IndexInformation);

        var rootObject = ((IBusinessLogicObject)m_BlTag).CoreObject;
        bool isStruct = BrowsableHelper.StructureRootIsStruct(rootObject);
        bool shouldDisplayRootName = BrowsableHelper.ShouldDisplayRootName(rootObject);

        if (localBlockInterfaceMember == null) {
          return string.Empty;
        }

        var blockInterFaceMemberAccessParts = localBlockInterfaceMember.AccessPath.AccessParts;
        XRefStringBuilder builder = new XRefStringBuilder(string.Empty, Separator.Unit, _XrefBrowsable.Separator.Name, "^", string.Empty);

        if (shouldDisplayRootName) {
          var rootName = rootObject.GetName();
          if (isStruct) {
            builder.SetRootName(rootName, XRefStringBuilder.Quote.Always);
          } else {
            builder.SetRootName(rootName, XRefStringBuilder.Quote.OnSpecialCharacter);
          }
        }

        // GetAccessParts combines the id path, the index information and the member's own access
        // parts. Each part is quoted only when it contains special characters, unlike a struct
        // root name.
        foreach (var part in BrowsableHelper.GetAccessParts(idPath, m_IndexInformation, blockInterFaceMemberAccessParts)) {
          builder.AddAccess(part, XRefStringBuilder.Quote.OnSpecialCharacter);
        }

        return builder.ToString();
      }
      return string.Empty;
    }

    /// <summary>
    /// Follows the tag's "Target" link with substitutes allowed and returns the target's
    /// core-attribute name. When no target is linked, a fixed English text is returned instead of
    /// an empty string.
    /// </summary>
    public string GetDeviceName() {
      ICoreObject target = m_Tag.GetLinkedObject("Target", GetLinkedObjectsFlags.UseSubstitute | GetLinkedObjectsFlags.DoNotLinkTraceDependencies);
      if (target == null) {
        return "No Device name found";
      }
      return GetName(target);
    }

    public ILocationNavigator GetLocationProvider() {
      return StandardLocationNavigator.Create(new StandardLocationNavigatorData() {
        CommandId = "Application.EditObject",
        CommandObjects = new[] { m_Tag },
        CommandArguments = null,
        ForwardNavigator = null,
        LocationText = this.GetName(),
      });
    }

    public string GetAddress() {
      if (m_Browsable != null) {
        // The virtual member tag type is matched by its full name string rather than by a type
        // reference, and it yields the logical address of its IBLTag service. Every other
        // browsable, including a null one, yields an empty string.
        if (m_Browsable.GetType().FullName == "Siemens.Automation.DomainServices.TagService.VirtualMemberTags.VirtualMemberTagBLObject") {
          return m_Browsable.GetService<IBLTag>().LogicalAddress;
        } else if (m_Browsable.GetType() == typeof(XRefBrowsable.VariableTagMemberAccessXRefBrowsable)) {
          return string.Empty;
        }
      }
      return string.Empty;
    }

    public MultiLanguageString GetObjectType() {
      if (m_Browsable != null) {
        if (m_Browsable.GetType().FullName == "Siemens.Automation.DomainServices.TagService.VirtualMemberTags.VirtualMemberTagBLObject") {
          return (MultiLanguageString)m_Browsable.GetService<IBLTag>().DataTypeName;
        } else if (m_Browsable.GetType() == typeof(XRefBrowsable.VariableTagMemberAccessXRefBrowsable)) {
          var idPath = new ArrayOfUInt(m_IdPath);
          // For a variable member access, the type text is the interface member's TypeData. A
          // member that cannot be found falls back to an empty string through the null-conditional
          // chain.
          return (MultiLanguageString)(BrowsableHelper.GetInterfaceMember(((IBusinessLogicObject)m_BlTag.DataType).CoreObject, idPath, m_IndexInformation)?.TypeData.ToString() ?? string.Empty);
        }
      }
      return (MultiLanguageString)string.Empty;
    }

    /// <summary>
    /// Unlike GetAddress and GetObjectType, a null or unrecognized browsable returns null here
    /// rather than an empty text.
    /// </summary>
    public MultilingualText GetComment() {
      if (m_Browsable != null) {
        if (m_Browsable.GetType().FullName.Equals("Siemens.Automation.DomainServices.TagService.VirtualMemberTags.VirtualMemberTagBLObject")) {
          return (MultilingualText)m_Browsable.GetService<IBLTag>().Comment;
        } else if (m_Browsable.GetType().FullName.Equals(typeof(VariableTagMemberAccessXRefBrowsable).FullName)) {
          return string.Empty;
        }
      }
      return null;
    }

    public XRefObjectState GetState() {
      // can happen when the plc-tag was used only as a block connection and switched to a local variable
      // or when a block was deleted.
      if (m_Tag.IsDeleted || m_Tag.IsTRef) {
        return XRefObjectState.ExistsNot;
      }

      return XRefObjectState.Exists;
    }
    #endregion

    public bool CanBeDeleted() {
      return true;
    }

    /// <summary>
    /// Reads the name from the object's core attributes; it is used for the linked target's device
    /// name.
    /// </summary>
    private static string GetName(ICoreObject obj) => ((ICoreAttributes)obj.GetAttributeSet(typeof(ICoreAttributes))).Name;
  }
}
