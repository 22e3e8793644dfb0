using System;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
using Siemens.Welrator.Lang.CrossReference.Utilities;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Welrator.PlcLanguages.BlockInterface.Browsable;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.PlcLanguages.Crossreference;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    /// <summary>
    /// Helpers shared by the XRef supports, the data source and the rebuild of the XRef data.
    /// </summary>
    public static class IecplXRefSupportUtil
    {
        /// <summary>
        /// The switch below compares these constants with the full browsable type name, so they
        /// must match it exactly and case-sensitively.
        /// </summary>
        private const string LabelBrowsableTypeName = "INTERNAL.Siemens.Welrator.Lang.CrossReference.XRefBrowsable.Label";
        private const string MemberAccessBrowsableTypeName = "INTERNAL.Siemens.Welrator.Lang.CrossReference.XRefBrowsable.UnifiedMemberAccessXRefBrowsable";
        private const string TagMemberAccessBrowsableTypeName = "INTERNAL.Siemens.Welrator.Lang.CrossReference.XRefBrowsable.VariableTagMemberAccessXRefBrowsable";
        private const string InstructionTypeName = "Siemens.Welrator.Lang.Model.Idents.InstructionData";

        /// <summary>
        /// Reference sign of one member of an access path. The codec stores NonArray..ArraySlice in two bits;
        /// Prefix, Infix and Postfix are display signs.
        /// </summary>
        public enum RefSign
        {
            NonArray = 0,
            TopIndexNotNull = 1,
            BottomIndexNotNull = 2,
            ArraySlice = 3,
            Prefix = 4,
            Infix = 5,
            Postfix = 6
        }

        /// <summary>
        /// Determines whether array indices are given.
        /// </summary>
        public static bool HasIndexInformation(XRefIndexInformation indexInformation)
        {
            return indexInformation != null && indexInformation.HasIndexInformation();
        }

        /// <summary>
        /// Determines whether a variable array index is given.
        /// </summary>
        public static bool HasVariableIndexInformation(XRefIndexInformation indexInformation)
        {
            return indexInformation != null && indexInformation.HasVariableIndexInformation();
        }

        /// <summary>
        /// The XRef object type of a browsable; with a member path, the member type of the block, UDT or tag.
        /// Unspecified if the browsable is no object of the PLC languages.
        /// </summary>
        public static XRefObjectType GetSupportedXRefObjectType(this IBrowsable browsable, ArrayOfUInt memberIds = null)
        {
            // A null browsable, or one without a browsable type, gives Unspecified and is not
            // looked at further.
            if (browsable == null || browsable.GetBrowsableType() == null)
            {
                return XRefObjectType.Unspecified;
            }

            switch (browsable.GetBrowsableType().TypeName)
            {
                case LabelBrowsableTypeName:
                    return SPLXRefObjectType.Label;
                case TagMemberAccessBrowsableTypeName:
                    return SPLXRefObjectType.TagMember;
                case MemberAccessBrowsableTypeName:
                    // A member access is always classed as a member of its root object's type,
                    // whatever memberIds holds.
                    return GetXRefObjectType((browsable as XRefBrowsableBase)?.RootObject, true);
            }

            // A unified browsable that wraps a member structure is classed as a member of the
            // block that owns that member.
            var member = (browsable as UnifiedBrowsable)?.Member as IMemberStructureDataBase;
            if (member != null)
            {
                return GetXRefObjectType(member.UnifiedMemberView.CoreObjectOfBlock, true);
            }

            // The fallback asks the browsable for a core object. A member path with at least one
            // id makes it a member type.
            ICoreObject coreObject = browsable as ICoreObject ?? ServiceProviderHelper.AccessService<ICoreObject>(browsable);
            return GetXRefObjectType(coreObject, memberIds != null && memberIds.Count > 0);
        }

        /// <summary>
        /// The XRef object type of a core object of the PLC languages; Unspecified for any other object.
        /// </summary>
        public static XRefObjectType GetSupportedXRefObjectType(this ICoreObject coreObject)
        {
            return GetXRefObjectType(coreObject, false);
        }

        private static XRefObjectType GetXRefObjectType(ICoreObject coreObject, bool isMember)
        {
            if (coreObject == null)
            {
                return XRefObjectType.Unspecified;
            }

            // Types are told apart by full type name, not by the .NET type.
            string typeName = coreObject.GetObjectType().FullName;
            if (typeName == CodeBlockData.FullName)
            {
                return isMember ? SPLXRefObjectType.CodeBlockMember : GetCodeBlockType(coreObject);
            }

            if (typeName == DataBlockData.FullName)
            {
                return isMember ? SPLXRefObjectType.DataBlockMember : SPLXRefObjectType.DataBlock;
            }

            if (typeName == TechnologicalDataBlockData.FullName)
            {
                return isMember ? SPLXRefObjectType.DataBlockMember : SPLXRefObjectType.TechnologyDataBlock;
            }

            if (typeName == UserTypeData.FullName)
            {
                return isMember ? SPLXRefObjectType.UserDataTypeMember : SPLXRefObjectType.UserDataType;
            }

            if (typeName == EAMTZTagData.FullName)
            {
                return isMember ? SPLXRefObjectType.TagMember : SPLXRefObjectType.Tag;
            }

            // Constant tags have no member type, so isMember is ignored here.
            if (typeName == WelratorConstantTagData.FullName)
            {
                return SPLXRefObjectType.ConstantTag;
            }

            // Instruction proxies and instruction data both count as block instructions.
            if (typeName == IECPLInstructionProxyData.FullName || typeName == InstructionTypeName)
            {
                return SPLXRefObjectType.BlockInstruction;
            }

            if (typeName == UserTypeDataByCopyVersionObject.FullName)
            {
                return SPLXRefObjectType.IecplUserDataTypeVersion;
            }

            return XRefObjectType.Unspecified;
        }

        private static SPLXRefObjectType GetCodeBlockType(ICoreObject codeBlock)
        {
            // A null subtype is treated as empty and gives IecplCodeBlock. The prefixes are
            // compared ordinally, so "fb" is not "FB".
            string subtype = codeBlock.GetCoreAttributes().Subtype ?? string.Empty;
            if (subtype.StartsWith("SFB", StringComparison.Ordinal))
            {
                return SPLXRefObjectType.IecplCodeBlockSFB;
            }

            if (subtype.StartsWith("SFC", StringComparison.Ordinal))
            {
                return SPLXRefObjectType.IecplCodeBlockSFC;
            }

            if (subtype.StartsWith("OB", StringComparison.Ordinal))
            {
                return SPLXRefObjectType.OrganizationBlock;
            }

            if (subtype.StartsWith("FB", StringComparison.Ordinal))
            {
                return SPLXRefObjectType.FunctionBlock;
            }

            if (subtype.StartsWith("FC", StringComparison.Ordinal))
            {
                return SPLXRefObjectType.Function;
            }

            return SPLXRefObjectType.IecplCodeBlock;
        }

        /// <summary>
        /// Determines whether the type stands for a member of a block, UDT or tag; its member path is then part of the object.
        /// </summary>
        public static bool IsMemberType(XRefObjectType xrefObjectType)
        {
            // Interface counts as a member type here, though GetXRefObjectType never returns it.
            return xrefObjectType == SPLXRefObjectType.CodeBlockMember
                || xrefObjectType == SPLXRefObjectType.DataBlockMember
                || xrefObjectType == SPLXRefObjectType.UserDataTypeMember
                || xrefObjectType == SPLXRefObjectType.TagMember
                || xrefObjectType == SPLXRefObjectType.Interface;
        }

        /// <summary>
        /// The usage kind of an access kind of the ident manager; kinds without a usage of the same name give the default usage kind.
        /// </summary>
        public static UsageKind GetUsageKindFromAccessKind(XRefAccessKind accessKind)
        {
            switch (accessKind)
            {
                // Index accesses count as reads. Both create-reference kinds map to
                // CreateReference.
                case XRefAccessKind.Index:
                    return UsageKind.Read;
                case XRefAccessKind.KindCreateRef:
                case XRefAccessKind.KindCreateRef_SymbInfoPathAccess:
                    return UsageKind.CreateReference;
            }

            UsageKind usageKind;
            // Any other kind maps to the usage kind of the same name. Unknown or a name UsageKind
            // lacks gives the default usage kind.
            if (Enum.TryParse(accessKind.ToString(), out usageKind) && usageKind != UsageKind.Unknown)
            {
                return usageKind;
            }

            return XRefIdentValidationHelper.DefaultUsageKind;
        }

        /// <summary>
        /// Determines whether the block is derived from an instruction (its type is a library instruction).
        /// </summary>
        public static bool HasLinkedInstructionType(ICoreObject block)
        {
            // A null block, or one not derived from anything, gives false.
            ICoreObject linkedObject = block?.GetLinkedObject(CoreObject.IsDerivedFrom);
            return linkedObject != null && linkedObject.IsTypeOf(IECPLInstructionProxyData.FullName);
        }

        /// <summary>
        /// Loads the database synchronization of the working context.
        /// </summary>
        public static IXRefDataBaseSynchronization LoadXRefDataBaseSynchronizationService(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            return workingContext.DlcManager.LoadByDlcId<IXRefDataBaseSynchronization>(DlcIds.Iecpl.CrossRef.XRefDataBaseSynchronization);
        }

        /// <summary>
        /// Loads the data source of the object's working context.
        /// </summary>
        public static IIECPL_XRefDataSourceService LoadXRefDataSourceService(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            return coreObject.GetWorkingContext().DlcManager.LoadByDlcId<IIECPL_XRefDataSourceService>(DlcIds.Iecpl.CrossRef.XRefDataSource);
        }

        /// <summary>
        /// Text of a link for the performance trace.
        /// </summary>
        public static string ToString(int indent, XrefSourceObjectDescription sourceDescription, XrefObjectDescription referenceDescription, ReferenceInfo referenceInfo)
        {
            // Format: source, " -> ", reference, then " refId n" and " (relation, usage)" only
            // when present. For example "FunctionBlock Motor @NW2/UID17 -> DataBlock DB1[1.3]
            // refId 5". referenceDescription must not be null.
            var text = new StringBuilder(ToString(indent, sourceDescription));
            text.Append(" -> ").Append(Describe(referenceDescription.ObjectType, referenceDescription.CoreObject, referenceDescription.MemberIdPath));
            if (referenceDescription.RefId.HasValue)
            {
                text.Append(" refId ").Append(referenceDescription.RefId.Value);
            }

            if (referenceInfo != null)
            {
                text.Append(" (").Append(referenceInfo.Relation).Append(", ").Append(referenceInfo.Usage).Append(')');
            }

            return text.ToString();
        }

        /// <summary>
        /// Text of a source location for the performance trace.
        /// </summary>
        public static string ToString(int indent, XrefSourceObjectDescription sourceDescription)
        {
            // A negative indent is clamped to no indent.
            var text = new StringBuilder(new string(' ', Math.Max(0, indent)));
            text.Append(Describe(sourceDescription.ObjectType, sourceDescription.CoreObject, sourceDescription.MemberIdPath));
            if (sourceDescription.Location != null)
            {
                text.Append(" @NW").Append(sourceDescription.Location.Value.NetID).Append("/UID").Append(sourceDescription.Location.Value.UID);
            }

            return text.ToString();
        }

        private static string Describe(XRefObjectType objectType, ICoreObject coreObject, ArrayOfUInt memberIdPath)
        {
            string name = coreObject == null ? "<null>" : coreObject.GetCoreAttributes().Name;
            // Member ids are joined with dots in brackets: ids 1 and 3 give "[1.3]". A null or
            // empty path adds nothing.
            string path = memberIdPath != null && memberIdPath.Count > 0 ? "[" + string.Join(".", memberIdPath.ToArray()) + "]" : string.Empty;
            // If no SPLXRefObjectType member has this value, GetName gives null and the type part
            // is empty.
            return Enum.GetName(typeof(SPLXRefObjectType), (short)objectType) + " " + name + path;
        }
    }
}
