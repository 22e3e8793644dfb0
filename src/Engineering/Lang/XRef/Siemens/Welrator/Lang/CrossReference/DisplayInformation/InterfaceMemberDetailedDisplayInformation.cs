/*
 * Extends the interface member display with one concrete reference, carrying its ReferenceInfo for
 * the relation, usage, access and detail columns. It reuses the member, block object, id path and
 * index information resolved by the base constructor. The location description rebuilds the
 * member's access path like the base GetName, but with a usage suffix. The navigator is created
 * once in the constructor from the member's entry address. When the base could not resolve the
 * member, the description becomes a resource text and the navigator stays null.
 */
namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation
{
    using System;
    using System.Globalization;

    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Automation.XRef.Data;
    using Siemens.Welrator.Lang.Common.BlockInterface;
    using Siemens.Welrator.Lang.CrossReference.Resources;
    using Siemens.Welrator.Lang.CrossReference.Utilities;
    using Siemens.Welrator.Lang.CrossReference.XRefBrowsable;
    using Siemens.Welrator.Lang.Model.Idents;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.CrossReference;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    internal class InterfaceMemberDetailedDisplayInformation
        : InterfaceMemberDisplayInformation, IDetailedDisplayInformation, IReferenceInfoProvider
    {
        private readonly ReferenceInfo m_ReferenceInfo;
        private readonly ILocationNavigator m_LocationNavigator;

        public InterfaceMemberDetailedDisplayInformation(
            IWorkingContext workingContext,
            IXRefHierarchyObject hierarchyObject,
            ReferenceInfo refInfo)
            : base(workingContext, hierarchyObject)
        {
            m_ReferenceInfo = refInfo;
            // The base constructor has already run, so the resolved member is available here;
            // without one, no navigator is built and GetDetailedLocationProvider returns null.
            if (null != m_InterfaceMemberFixedIndex)
            {
                m_LocationNavigator = m_InterfaceMemberFixedIndex.CreateLocationNavigator(MemberProperty.EntryAddress);
            }
        }

        #region IDetailedDisplayInformation implementation

        public MultilingualText GetDetailedLocationDescription()
        {
            if (null == m_InterfaceMemberFixedIndex)
            {
                // Stands in for the whole description when the member could not be found from the
                // stored id path.
                return MultilingualTextFactory.CreateResourceBased(
                    "UnexpectedResultRecreateDatabase",
                    typeof(DisplayInformationResources));
            }

            bool structRootIsStruct = BrowsableHelper.StructureRootIsStruct(m_CodeBlockDataCore);

            // Combines the stored id path and index information with the member's declared access
            // parts; the result gives the path parts appended below.
            var castedPath = new ArrayOfUInt(m_IdPath);
            AccessPathPart[] accessParts = m_InterfaceMemberFixedIndex.AccessPath.AccessParts;
            var globalAccessPath =
                BrowsableHelper.GetAccessParts(castedPath, m_IndexInformation, accessParts);

            // Unlike GetName in the base class, this builder gets the @ prefix and a usage
            // separator, and the root name is always set, not only when ShouldDisplayRootName
            // allows it.
            var builder = new XRefStringBuilder("@", Separator.Unit, Separator.Name, "^", Separator.Usage);
            string unitName = BrowsableHelper.TryGetUnitName(m_CodeBlockDataCore);
            // The unit name is added only when one is found; null or empty leaves it out.
            if (!string.IsNullOrEmpty(unitName))
            {
                builder.SetUnitName(unitName, XRefStringBuilder.Quote.OnSpecialCharacter);
            }

            string name = m_CodeBlockDataCore.GetName();
            // A root that is itself a structure is always quoted; other roots are quoted only when
            // the name has special characters.
            if (structRootIsStruct)
            {
                builder.SetRootName(name, XRefStringBuilder.Quote.Always);
            }
            else
            {
                builder.SetRootName(name, XRefStringBuilder.Quote.OnSpecialCharacter);
            }

            foreach (var element in globalAccessPath)
            {
                builder.AddAccess(element, XRefStringBuilder.Quote.OnSpecialCharacter);
            }
            // The usage kind is appended last, after all access parts.
            builder.SetUsageKind(m_ReferenceInfo.Usage);

            return builder.ToMultilingualText();
        }

        public ILocationNavigator GetDetailedLocationProvider()
        {
            return m_LocationNavigator;
        }

        public MultilingualText GetAccess()
        {
            // Unlike the data block variant, the access text is returned for every usage, keyed as
            // AccessKind_ plus the enum name, e.g. AccessKind_Reference.
            return MultilingualTextFactory.CreateResourceBased("AccessKind_" + m_ReferenceInfo.Usage.ToString(),
            typeof(DisplayInformationResources).Assembly.FullName, typeof(DisplayInformationResources).FullName);
        }

        public MultilingualText GetMoreDetail()
        {
            // Zero means no detail and shows as empty; other values are printed with the invariant
            // culture.
            return m_ReferenceInfo.DetailInfo != 0 ?
                m_ReferenceInfo.DetailInfo.ToString(CultureInfo.InvariantCulture) : string.Empty;
        }

        public XRefObjectState GetState(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referencedObject, ReferenceInfo referenceInfo)
        {
            // All arguments are ignored; the state is always Default.
            return XRefObjectState.Default;
        }

        public XRefRelationType GetXRefRelationType()
        {
            return m_ReferenceInfo.Relation;
        }

        #endregion IDetailedDisplayInformation implementation

        #region IReferenceInfoProvider implementation

        public UsageKind GetUsageKind()
        {
            return m_ReferenceInfo.Usage;
        }

        #endregion IReferenceInfoProvider implementation

        #region IServiceProvider implementation

        public object GetService(Type serviceType)
        {
            // Only IReferenceInfoProvider is served, by this object; any other type yields null.
            if (typeof(IReferenceInfoProvider) == serviceType)
            {
                return this;
            }

            return null;
        }

        #endregion IServiceProvider implementation
    }
}
