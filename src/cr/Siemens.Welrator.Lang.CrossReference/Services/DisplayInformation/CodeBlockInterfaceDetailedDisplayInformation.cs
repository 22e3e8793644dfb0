/*
 * Describes a reference to a member of a code block's interface for the detailed cross-reference
 * view. The constructor decodes the location into a member path and index information through the
 * base ProcessLocation, then resolves the interface member; that member can be null, and the
 * methods check for it. The location text is assembled with XRefStringBuilder from unit name,
 * block name, access parts and usage, and is cut down to the block name and a question mark when
 * the block is know-how protected and locked and the member's section is Undefined. The navigator
 * is created from the member on first request and stored in the base LocationNavigator property,
 * which GetLocationProvider also fills.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Welrator.Lang.CrossReference.Services.ResultMatching;
using Siemens.Welrator.Lang.CrossReference.Utilities;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using MemberProperty = Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberProperty;
using ModelIndexInformationConverter = Siemens.Welrator.Lang.CrossReference.Services.IndexInformation.IndexInformationConverter;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable.LocationNavigator;
using Siemens.Welrator.Lang.CrossReference.Resources;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation
{
    /// <summary>
    /// The XReference offers detailed results of code block's interface members (a.k.a structure members).
    /// </summary>
    public class CodeBlockInterfaceDetailedDisplayInformation : CodeBlockDisplayInformation, IDetailedDisplayInformation, IReferenceInfoProvider
    {
        /// <summary>
        /// Set only in the constructor; its relation is never Undefined.
        /// </summary>
        private ReferenceInfo m_ReferenceInfo;
        private readonly ICoreObject m_CodeBlock;
        private readonly IMember m_InterfaceMember;
        /// <summary>
        /// Member indices decoded from the location; used with m_IndexInformation to resolve the
        /// member and its access parts.
        /// </summary>
        private readonly uint[] m_MemberPath;
        private readonly XRefIndexInformation m_IndexInformation;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <remarks>
        /// If no valid relationtype is given in the referenceinfo then it throws an exception.
        /// </remarks>
        /// <param name="workingContext">CommonServices working context.</param>
        /// <param name="hierarchyObject"> is the hierarchy object on which the display informations should be filled.</param>
        /// <param name="referenceInfo">consists of usage type and relation type beteween two hierarchy objects.</param>
        public CodeBlockInterfaceDetailedDisplayInformation(IWorkingContext workingContext, IXRefHierarchyObject hierarchyObject, ReferenceInfo referenceInfo)
            : base(workingContext, hierarchyObject)
        {
            if (hierarchyObject == null)
                throw new ArgumentNullException("hierarchyObject");
            if (workingContext == null)
                throw new ArgumentNullException("workingContext");
            if (referenceInfo.Relation == XRefRelationType.Undefined)
                throw new ArgumentException("Unknown relation type", "referenceInfo");

            m_CodeBlock = hierarchyObject.GetPrimaryObject();
            m_ReferenceInfo = referenceInfo;

            // ProcessLocation fills m_MemberPath before GetInterfaceMember reads it, so these two
            // steps must stay in this order.
            m_IndexInformation = new XRefIndexInformation(ProcessLocation(hierarchyObject, out m_MemberPath));

            // May be null; later methods then fall back to empty or placeholder text.
            m_InterfaceMember = BrowsableHelper.GetInterfaceMember(m_CodeBlock, new ArrayOfUInt(m_MemberPath), m_IndexInformation);
        }

        /// <summary>
        /// <see cref="IDetailedDisplayInformation.GetDetailedLocationDescription"/>
        /// </summary>
        public MultilingualText GetDetailedLocationDescription()
        {
#pragma warning disable 618
            // Without a resolved member, a resource text is returned instead of a location.
            if (m_InterfaceMember == null)
                return MultilingualTextFactory.CreateResourceBased("UnexpectedResultRecreateDatabase", typeof(DisplayInformationResources));
#pragma warning restore 618

            AccessPathPart[] parts =  m_InterfaceMember.AccessPath.AccessParts;
            // Combines the member path and index information with the member's access path parts
            // to get the parts appended after the root name.
            var accessParts = BrowsableHelper.GetAccessParts(new ArrayOfUInt(m_MemberPath), m_IndexInformation, parts);

            bool structureRootIsStruct = BrowsableHelper.StructureRootIsStruct(m_CodeBlock);

            XRefStringBuilder builder = new XRefStringBuilder("@", Separator.Unit, Separator.Name, "^", Separator.Usage);

            var unitName = BrowsableHelper.TryGetUnitName(m_CodeBlock);
            if (!string.IsNullOrEmpty(unitName))
            {
                builder.SetUnitName(unitName, XRefStringBuilder.Quote.OnSpecialCharacter);
            }

            string blockName = m_CodeBlock.GetName();
            // For a locked know-how protected block whose member has an Undefined section, only
            // unit, block name and a question mark as usage are shown, leaving out the member
            // path.
            if (IsLockedKhpCodeBlockAndMemberFromInvisibleSection())
            {
                builder.SetRootName(blockName, XRefStringBuilder.Quote.OnSpecialCharacter);
                builder.SetUsageKind("?");

                return builder.ToMultilingualText();
            }

            // When the structure root is a struct, the block name is always quoted; otherwise only
            // when it contains special characters.
            if (structureRootIsStruct)
            {
                builder.SetRootName(blockName, XRefStringBuilder.Quote.Always);
            }
            else
            {
                builder.SetRootName(blockName, XRefStringBuilder.Quote.OnSpecialCharacter);
            }

            foreach (var accessPart in accessParts)
            {
                builder.AddAccess(accessPart, XRefStringBuilder.Quote.OnSpecialCharacter);
            }

            builder.SetUsageKind(m_ReferenceInfo.Usage);

            return builder.ToMultilingualText();
        }

        /// <summary>
        /// <see cref="IDetailedDisplayInformation.GetDetailedLocationProvider"/>
        /// </summary>
        public ILocationNavigator GetDetailedLocationProvider()
        {
            // Created at most once while LocationNavigator is null; if GetLocationProvider ran
            // first, its standard navigator is returned here instead.
            if (LocationNavigator == null && m_InterfaceMember != null)
            {
                LocationNavigator = m_InterfaceMember.CreateLocationNavigator(MemberProperty.MemberPath);
            }

            return LocationNavigator;
        }

        public MultilingualText GetAccess()
        {
            if (m_InterfaceMember != null)
            {
                // Hidden members of locked protected blocks show no access kind, and neither does
                // an unresolved member.
                if (IsLockedKhpCodeBlockAndMemberFromInvisibleSection())
                    return string.Empty;
                return MultilingualTextFactory.CreateResourceBased(string.Format("AccessKind_{0}", m_ReferenceInfo.Usage),
                    typeof(DisplayInformationResources).Assembly.FullName, typeof(DisplayInformationResources).FullName);
            }

            return string.Empty;
        }

        public MultilingualText GetMoreDetail()
        {
            // A DetailInfo of 0 means no detail; any other value is shown as the name of the
            // matching AwlOperator member, or as its number if no member matches.
            return m_ReferenceInfo.DetailInfo == 0 ? string.Empty : ((AwlOperator)m_ReferenceInfo.DetailInfo).ToString();
        }

        public XRefObjectState GetState(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referencedObject, ReferenceInfo referenceInfo)
        {
            // Every result reports Default, whatever the arguments.
            return XRefObjectState.Default;
        }

        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IReferenceInfoProvider))
                return this;
            return null;
        }
                
        /// <summary>
        /// <see cref="IReferenceInfoProvider.GetUsageKind"/>
        /// </summary>
        public UsageKind GetUsageKind()
        {
            return m_ReferenceInfo.Usage;
        }

        public XRefRelationType GetXRefRelationType()
        {
            return m_ReferenceInfo.Relation;
        }

        private bool IsCodeBlockKnowHowProtectedAndLocked()
        {
            return KhpMatching.Instance.IsBlockKnowHowProtectedAndLocked(m_CodeBlock);
        }

        /// <summary>
        /// True only when the block is protected and locked, the member was resolved, and its
        /// section is Undefined.
        /// </summary>
        private bool IsLockedKhpCodeBlockAndMemberFromInvisibleSection()
        {
            if (IsCodeBlockKnowHowProtectedAndLocked() && m_InterfaceMember != null)
            {
                return m_InterfaceMember.Section == Model.Idents.Section.Undefined;
            }

            return false;
        }
    }
}
