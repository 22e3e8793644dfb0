// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.PLInternal.BlockInterface.InterfaceModelHelper.
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.PLInternal.BlockInterface.InterfaceModelHelper
{
    /// <summary>A block used as the type of a member of a block interface (a PLC data type, a multi-instance FB).</summary>
    public class XRefUsage
    {
        public XRefUsage(ICoreObject referencedBlock, string memberName, MemberID memberId, XRefAccessKind accessKind, bool isHiddenMember = false)
        {
            ReferencedBlock = referencedBlock;
            MemberName = memberName;
            MemberID = memberId;
            AccessKind = accessKind;
            IsHiddenMember = isHiddenMember;
        }

        public ICoreObject ReferencedBlock { get; }
        public string MemberName { get; }
        public MemberID MemberID { get; }
        public XRefAccessKind AccessKind { get; }
        public bool IsHiddenMember { get; }
    }

    public static class InterfaceModelHelper
    {
        /// <summary>
        /// The blocks used as member types in the interface of the block: each member of the block's member view with a
        /// <see cref="Member.TypeBlock"/> gives one usage (access kind Definition).
        /// </summary>
        public static IEnumerable<XRefUsage> EnumerateBlocksUsedInBlockInterfaceForXRef(ICoreObject block)
        {
            var root = block?.GetService<IMemberRoot>() as MemberRoot;
            if (root == null)
                return null;
            return root.AllMembers().Where(m => m.TypeBlock != null)
                .Select(m => new XRefUsage(m.TypeBlock, m.Name, m.MemberID, XRefAccessKind.Definition, m.IsHidden)).ToList();
        }

        /// <summary>The member of the block's interface with the given UID, or null.</summary>
        public static IMember LookupInterfaceMemberByUid(ICoreObject block, uint uid) =>
            (block?.GetService<IMemberRoot>() as MemberRoot)?.AllMembers().FirstOrDefault(m => m.Uid == uid);
    }
}
