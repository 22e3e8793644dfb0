/*
 * Produces the cross-reference display of one block interface member, located by an id path taken
 * from the hierarchy object. The constructor resolves, in order, the primary object, the id path
 * with its index information, the member found by them, the block's source attributes and the
 * block logic extraction service. Each display method starts from the resolved member and returns
 * an empty or placeholder value when it is null. Name, browsable, icon, type, comment and address
 * are derived from the member and its owning object. The address is built only for data blocks
 * that allow absolute access.
 */
namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation
{
    using System;
    using System.Linq;

    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Automation.XRef.Data;
    using Siemens.Welrator.Lang.API.TypeSystem;
    using Siemens.Welrator.Lang.Common.BlockInterface;
    using Siemens.Welrator.Lang.CrossReference;
    using Siemens.Welrator.Lang.CrossReference.Resources;
    using Siemens.Welrator.Lang.CrossReference.Utilities;
    using Siemens.Welrator.Lang.CrossReference.XRefBrowsable;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
    using Siemens.Welrator.Lang.Model.Idents;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.PLInternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.CrossReference;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    /// <summary>
    /// This class will provide all the display information for an <see cref="IMember" /> given a <see cref="IXRefHierarchyObject" />.
    /// </summary>
    internal class InterfaceMemberDisplayInformation : BaseDisplayInformation
    {
        #region class_members

        /// <summary>
        /// Null when the id path no longer resolves to a member; the display methods check for this
        /// before use.
        /// </summary>
        protected IMember m_InterfaceMemberFixedIndex;

        protected ICoreObject m_CodeBlockDataCore;
        protected string m_FullName;

        protected XRefIndexInformation m_IndexInformation;
        /// <summary>
        /// Filled by ProcessLocation in the constructor and used with m_IndexInformation for every
        /// member and access path lookup.
        /// </summary>
        protected uint[] m_IdPath;

        protected ImageResource m_Icon;

        private readonly IGeneralBlockSourceData m_BlockSourceDataAttributes;
        private readonly IBlockLogicExtractionInterface m_ExtractionInterface;

        /// <summary>
        /// Access the icon and caches it.
        /// </summary>
        private ImageResource Icon
        {
            // Created on first read and reused afterwards; it serves as the icon when no browsable
            // is available.
            get { return m_Icon ?? (m_Icon = new ImageResource(typeof(Resources), "ico_iecpl_elementInterface")); }
        }
        #endregion class_members

        #region constructor

        public InterfaceMemberDisplayInformation(IWorkingContext workingContext, IXRefHierarchyObject hierarchyObject)
            : base(workingContext, hierarchyObject)
        {
            m_CodeBlockDataCore = hierarchyObject.GetPrimaryObject();
            // ProcessLocation fills m_IdPath as an out argument, so this must run before the
            // member lookup on the next line reads the path.
            m_IndexInformation = new XRefIndexInformation(ProcessLocation(hierarchyObject, out m_IdPath));
            m_InterfaceMemberFixedIndex = BrowsableHelper.GetInterfaceMember(m_CodeBlockDataCore, new ArrayOfUInt(m_IdPath), m_IndexInformation);
            m_BlockSourceDataAttributes = (IGeneralBlockSourceData)m_CodeBlockDataCore.GetAttributeSet(typeof(IGeneralBlockSourceData), false);
            m_ExtractionInterface = this.WorkingContext.GetCommonService<IBlockLogicExtractionInterface>();
        }

        #endregion constructor

        #region override_methods

        public override Siemens.Automation.Basics.Browsing.IBrowsable GetBrowsable()
        {
            // A deleted or deleting owner yields no browsable, so GetIcon falls back to the
            // default icon.
            if (m_CodeBlockDataCore.IsDeleted || m_CodeBlockDataCore.IsDeleting)
            {
                return null;
            }

            // A variable index access gets its own browsable; when this returns null, the member's
            // own browsable is searched instead.
            IBrowsable br = UnifiedMemberAccessXRefBrowsable.CreateXRefBrowsableIfVariableIndexAccess(
                m_CodeBlockDataCore, new ArrayOfUInt(m_IdPath), m_IndexInformation, false);
            return br ?? this.GetBrowsable(m_InterfaceMemberFixedIndex);
        }

        private IBrowsable GetBrowsable(IMember member)
        {
            IBrowsable browsable = member?.GetService<IBrowsable>();
            // When the member offers no browsable, the search climbs Parent links while they are
            // members and returns the first browsable found, or null at the top; e.g. a child
            // member without one gets its parent member's.
            if (browsable == null)
            {
                var parent = member?.Parent as IMember;
                if (parent != null)
                {
                    browsable = this.GetBrowsable(parent);
                }
            }

            return browsable;
        }

        public override ImageResource GetIcon()
        {
            IBrowsable browsable = this.GetBrowsable();
            if (browsable == null)
            {
                return this.Icon;
            }

            // The browsable's FinalIcon property is used; a value that is not an ImageResource
            // gives null.
            return browsable.PropertyContainer()["FinalIcon"].PropertyValue as ImageResource;
        }

        public override string GetName()
        {
            bool structRootIsStruct = BrowsableHelper.StructureRootIsStruct(m_CodeBlockDataCore);
            bool shouldDisplayRootName = BrowsableHelper.ShouldDisplayRootName(m_CodeBlockDataCore);
            if (m_InterfaceMemberFixedIndex == null)
            {
                return MultilingualTextFactory.CreateResourceBased("UnexpectedResultRecreateDatabase", typeof(DisplayInformationResources)).ToString();
            }

            AccessPathPart[] accessParts = m_InterfaceMemberFixedIndex.AccessPath.AccessParts;

            // No prefix and no usage suffix here, so the name shows only the root and the access
            // path. The root name is added only when ShouldDisplayRootName is true; it is always
            // quoted for structure roots and otherwise only on special characters.
            XRefStringBuilder builder =
                new XRefStringBuilder(string.Empty, Separator.Unit, Separator.Name, "^", string.Empty);

            if (shouldDisplayRootName)
            {
                string name = m_CodeBlockDataCore.GetName();
                if (structRootIsStruct)
                {
                    builder.SetRootName(name, XRefStringBuilder.Quote.Always);
                }
                else
                {
                    builder.SetRootName(name, XRefStringBuilder.Quote.OnSpecialCharacter);
                }
            }

            var globalAccessPath =
                BrowsableHelper.GetAccessParts(new ArrayOfUInt(m_IdPath), m_IndexInformation, accessParts);

            foreach (var element in globalAccessPath)
            {
                builder.AddAccess(element, XRefStringBuilder.Quote.OnSpecialCharacter);
            }

            return builder.ToString();
        }

        public override ILocationNavigator GetLocationProvider()
        {
            // A new navigator is created on every call, or null is returned when no member is
            // resolved.
            return m_InterfaceMemberFixedIndex?.CreateLocationNavigator(MemberProperty.EntryAddress);
        }

        public override string GetAddress()
        {
            string addressString = string.Empty;

            if (m_InterfaceMemberFixedIndex == null)
            {
                return addressString;
            }

            // Blocks restricted to symbolic access have no absolute address, so the address stays
            // empty.
            if (IsSymbolicAccessOnly(m_CodeBlockDataCore))
            {
                return addressString;
            }

            // Show address only if we have a data block
            if (m_CodeBlockDataCore.GetObjectType().FullName == DataBlockData.FullName)
            {
                var rangeProperty = m_InterfaceMemberFixedIndex.GetPropertyContainer()[MemberUtilities.AsPropertyName(MemberProperty.Range)];
                var operandTypeProperty = m_InterfaceMemberFixedIndex.GetPropertyContainer()[MemberUtilities.AsPropertyName(MemberProperty.DeclarationType)];

                int dbNumber = m_BlockSourceDataAttributes.Number;

                // Both offsets stay 0 unless the Range value contains a dot.
                ushort ofs = 0, ofsBit = 0;
                if (rangeProperty != null && rangeProperty.PropertyValue != null)
                {
                    // A range like 12.3 splits into byte offset 12 and bit offset 3; a part that
                    // fails to parse, for example one above 65535, leaves that offset at 0.
                    if (rangeProperty.PropertyValue.ToString().Contains("."))
                    {
                        string[] rangeParts = rangeProperty.PropertyValue?.ToString().Split('.');
                        ushort.TryParse(rangeParts[0], out ofs);
                        ushort.TryParse(rangeParts[1], out ofsBit);
                    }
                    // In case of arrays in the data block, we don't have numerical values.
                    if (rangeProperty.PropertyValue.ToString().Contains("..."))
                    {
                        // For a data block numbered 5 this returns DB5.???, since array ranges
                        // give no single offset.
                        return "DB" + dbNumber + ".???";
                    }
                }
                TypeClass operandType;
                // An unparseable declaration type leaves operandType at its default value, which
                // then decides the width.
                Enum.TryParse<TypeClass>(operandTypeProperty.PropertyValue.ToString(), out operandType);

                // The block number, byte and bit offsets and the width from the type are combined
                // into an absolute address, using the mnemonic set of the extraction service.
                addressString = LexicalIdentString.GetAbsString(
                                    dbNumber,
                                    OperandRange.DataTable,
                                    operandType.TypeToWidth(),
                                    ofs,
                                    ofsBit,
                                    true,
                                    m_ExtractionInterface.MNemonicConstants);
            }

            return addressString;
        }

        private static bool IsSymbolicAccessOnly(ICoreObject rootCoreObject)
        {
            // Objects that are not blocks count as allowing absolute access.
            IBlock block = rootCoreObject.GetIECPLObject() as IBlock;
            return block != null && block.OnlySymbolicAccess;
        }

        public override MultiLanguageString GetObjectType()
        {
            if (m_InterfaceMemberFixedIndex == null)
            {
                return string.Empty;
            }

            string objectType;

            // When the last index step is a dereference, the element type's display name is shown
            // instead of the member's own type.
            if (m_IndexInformation.IsLastElementADereference())
            {
                objectType = m_InterfaceMemberFixedIndex.TypeData.ElementType.DisplayName;
            }
            else
            {
                objectType = m_InterfaceMemberFixedIndex.TypeData.DisplayName;
            }

            if (m_CodeBlockDataCore.IsTypeOf(typeof(UserTypeData)))
            {
                // For user types all double quotes are removed, so a quoted display name such as
                // "MyType" shows as MyType.
                objectType = objectType.Replace("\"", "");
            }

            return objectType;
        }

        public override MultilingualText GetComment()
        {
            if (m_InterfaceMemberFixedIndex == null)
            {
                return string.Empty;
            }

            return m_InterfaceMemberFixedIndex.Comment;
        }

        public override XRefObjectState GetState()
        {
            return XRefObjectState.Default;
        }

        #endregion override_methods
    }
}
