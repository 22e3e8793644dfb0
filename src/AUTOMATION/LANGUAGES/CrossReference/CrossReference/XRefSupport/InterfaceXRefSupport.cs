/*
 * Maps interface members of code blocks, data blocks and user data types to cross-reference
 * hierarchy objects, and hands out display information and member-level services for them.
 * GetXRefHierarchyObject uses four private helpers to read the target, owning block, id path and
 * index information from either a UnifiedBrowsable or a UnifiedMemberAccessXRefBrowsable. It
 * encodes the id path and any indices or references as Binary values and picks the member object
 * type from the owning block's class. The display-information overloads wrap the hierarchy object,
 * and GetService returns matching, filtering or indirect-relation helpers by requested type.
 */
using System;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using System.Linq;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.StructureProvider;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Automation.XRef.ServiceContract;
using Siemens.Welrator.Lang.CrossReference.Services.ResultMatching;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Welrator.PlcLanguages.BlockInterface.Browsable;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.CrossReference.XRefSupport.IndirectRelations;
using BlockClass = Siemens.Welrator.Lang.API.TypeSystem.BlockClass;
using Siemens.Welrator.Lang.CrossReference.Services.IndexReference;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;

namespace Siemens.Welrator.Lang.CrossReference.XRefSupport
{
    /// <summary>
    /// Interface XRef Support class
    /// </summary>
    [BrowsableTypeMapping("Siemens.Welrator.Lang.StructureProvider.LeafStructureItem")]
    [BrowsableTypeMapping("INTERNAL.Siemens.Welrator.Lang.CrossReference.XRefBrowsable.UnifiedMemberAccessXRefBrowsable")]
    [XRefObjectTypeMapping("IecplCodeBlockMember", typeof(SPLXRefObjectType))]
    [XRefObjectTypeMapping("IecplDataBlockMember", typeof(SPLXRefObjectType))]
    [XRefObjectTypeMapping("IecplUserDataTypeMember", typeof(SPLXRefObjectType))]
    internal class InterfaceXRefSupport : XRefSupportBase
    {

        /// <summary>
        /// Validates the input parameter and initializes the <see cref="WorkingContext" /> for the member. It will support the working context should be not null.
        /// </summary>
        /// <param name="workingContext">The working context. from which the dlc service can load the service.</param>
        /// <exception cref="ArgumentNullException">if <paramref name="workingContext" /> is null.</exception>
        public InterfaceXRefSupport(IWorkingContext workingContext) : base(workingContext)
        {
        }

        /// <inheritdoc/>
        public override IXRefHierarchyObject GetXRefHierarchyObject(IBrowsable browsable)
        {
            if (browsable == null)
            {
                throw new ArgumentNullException("browsable");
            }

            // Each helper accepts only UnifiedBrowsable or UnifiedMemberAccessXRefBrowsable and
            // throws IECPL_XRefException for anything else, so an unexpected browsable fails here
            // before any encoding happens.
            ICoreObject target = GetTargetFromBrowsable(browsable);
            ICoreObject block = GetBlockFromBrowsable(browsable);
            var idPath = GetIdPathFromBrowsable(browsable);
            var indexInformation = GetIndexInformationFromBrowsable(browsable);

            // The id path is always encoded, even when empty, and becomes the sub-object that
            // identifies the member inside the block.
            Binary encodedMemberIdPath = LocationConverter.ToBinaryMemberIdPath(new ArrayOfUInt(idPath));
            Binary encodedIndexInformation = Binary.Empty;

            // Index data is encoded only when there is at least one index or one reference; a null
            // indexInformation or null indices array makes both tests false through the
            // null-conditionals. For example, a plain scalar member with no indices and zero
            // references keeps Binary.Empty.
            if (indexInformation?.GetIndices()?.Length > 0 || indexInformation?.References.Count > 0)
            {
                encodedIndexInformation = IndexReferenceConverter.ToBinary(indexInformation.GetIndices(), indexInformation.References);
            }

            // The member type follows the class of the owning block: DataBlock gives db_member,
            // Function gives fc_member, and every other block class falls through to fb_member.
            var iecplObject = IecplUtilities.GetIECPLObject(block);
            SPLXRefObjectType type;
            if (iecplObject.Blocktype == BlockClass.DataBlock)
            {
                type = SPLXRefObjectType.iecpl_s7_db_member;
            }
            else if (iecplObject.Blocktype == BlockClass.Function)
            {
                type = SPLXRefObjectType.iecpl_s7_fc_member;
            }
            else
            {
                type = SPLXRefObjectType.iecpl_s7_fb_member;
            }

            // The encoded member id path goes in the sub-object slot, and the encoded index
            // information is passed as the last argument.
            return new PlainHierarchyObject(
                type,
                target,
                block,
                encodedMemberIdPath,
                Binary.Empty,
                Binary.Empty,
                encodedIndexInformation);
        }

        /// <inheritdoc/>
        public override IDetailedDisplayInformation GetDisplayInformation(IXRefHierarchyObject source, ReferenceInfo sourceDetails)
        {
            if (source == null)
                throw new ArgumentNullException("source");

            return new InterfaceMemberDetailedDisplayInformation(WorkingContext, source, sourceDetails);
        }

        /// <inheritdoc/>
        public override IDisplayInformation GetDisplayInformation(IXRefHierarchyObject hierarchyObject)
        {
            if (hierarchyObject == null)
                throw new ArgumentNullException("hierarchyObject");

            return new InterfaceMemberDisplayInformation(WorkingContext, hierarchyObject);
        }

        /// <inheritdoc/>
        public override object GetService(Type serviceType)
        {
            // Types are compared for exact equality, so any type not listed below gets null.
            if (serviceType == typeof(IXRefArrayIndexMatching))
            {
                return new XRefArrayIndexMatching();
            }
            else if (serviceType == typeof(IXRefResultMatching))
            {
                return new XRefResultMatching(KhpMatching.Instance);
            }
            else if (serviceType == typeof(IXRefFilteringSupport))
            {
                // This branch returns the m_FilteringSupport field, while the other branches build
                // a new object on each call.
                return m_FilteringSupport;
            }
            else if (serviceType == typeof(IIndirectedObjectsProvider))
            {
                // Supplies the provider that links data blocks, code blocks and user types to
                // objects generated from or by them.
                return new RelatedInstanceDBMembers();
            }

            return null;
        }

        private XRefIndexInformation GetIndexInformationFromBrowsable(IBrowsable browsable)
        {
            // For UnifiedBrowsable, the member id's indices are wrapped in a new
            // XRefIndexInformation; the member-access browsable supplies its own, which may also
            // carry references.
            if (browsable is UnifiedBrowsable ub)
            {
                return new XRefIndexInformation(ub.Member.MemberId.Indices);
            }
            else if (browsable is UnifiedMemberAccessXRefBrowsable ma)
            {
                return ma.GetIndexInformation();
            }

            throw new IECPL_XRefException($"Unexpected browsable {browsable.GetBrowsableType().TypeName}");

        }

        private uint[] GetIdPathFromBrowsable(IBrowsable browsable)
        {
            if (browsable is UnifiedBrowsable ub)
            {
                return ub.Member.MemberId.IdPath;
            }
            else if (browsable is UnifiedMemberAccessXRefBrowsable ma)
            {
                // ToArray copies the id path into a new array, so later encoding does not depend
                // on the browsable's own sequence.
                return ma.IdPath.ToArray();
            }

            throw new IECPL_XRefException($"Unexpected browsable {browsable.GetBrowsableType().TypeName}");
        }

        private ICoreObject GetBlockFromBrowsable(IBrowsable browsable)
        {
            if (browsable is UnifiedBrowsable ub)
            {
                // Casting Member to IMemberStructureDataBase throws InvalidCastException if the
                // member does not implement it; the block core object comes from its unified
                // member view.
                return ((IMemberStructureDataBase)ub.Member).UnifiedMemberView.CoreObjectOfBlock;
            }
            else if (browsable is UnifiedMemberAccessXRefBrowsable ma)
            {
                return ma.RootObject;
            }

            throw new IECPL_XRefException($"Unexpected browsable {browsable.GetBrowsableType().TypeName}");
        }

        private ICoreObject GetTargetFromBrowsable(IBrowsable browsable)
        {
            if (browsable is UnifiedBrowsable ub)
            {
                // The target comes from the same unified member view as the block, so the two stay
                // consistent for UnifiedBrowsable.
                return ((IMemberStructureDataBase)ub.Member).UnifiedMemberView.TargetRoot;
            }
            else if (browsable is UnifiedMemberAccessXRefBrowsable ma)
            {
                return ma.ControllerTarget;
            }

            throw new IECPL_XRefException($"Unexpected browsable {browsable.GetBrowsableType().TypeName}");
        }
    }
}
