// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.PlcLanguages.BlockInterface.Browsable.
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.Browsable
{
    /// <summary>Identifies a member of the unified member view: its id path and array indices.</summary>
    public class UnifiedMemberId
    {
        public UnifiedMemberId(uint[] idPath, int[][] indices = null) { IdPath = idPath; Indices = indices; }
        public uint[] IdPath { get; }
        public int[][] Indices { get; }
    }

    /// <summary>A member of the unified member view.</summary>
    public interface IUnifiedMember
    {
        UnifiedMemberId MemberId { get; }
    }

    /// <summary>The stand-in's unified member of a block.</summary>
    public class UnifiedMember : IUnifiedMember, IMemberStructureDataBase, IUnifiedMemberView
    {
        public UnifiedMember(ICoreObject block, uint[] idPath, int[][] indices = null)
        {
            CoreObjectOfBlock = block;
            MemberId = new UnifiedMemberId(idPath, indices);
        }

        public UnifiedMemberId MemberId { get; }
        public IUnifiedMemberView UnifiedMemberView => this;
        public ICoreObject CoreObjectOfBlock { get; }
        public ICoreObject TargetRoot => CoreObjectOfBlock.GetTarget();
    }

    /// <summary>The browsable of a member of a block interface, as the structure provider gives it.</summary>
    public class UnifiedBrowsable : IBrowsable, IBrowsableTypeInfo
    {
        public const string BrowsableTypeName = "Siemens.Welrator.Lang.StructureProvider.LeafStructureItem";

        public UnifiedBrowsable(IUnifiedMember member) { Member = member; }

        public IUnifiedMember Member { get; }
        public string TypeName => BrowsableTypeName;
        public IBrowsableTypeInfo GetBrowsableType() => this;

        /// <summary>Itself, or the <see cref="IMember"/> it shows, found in its block's member view.</summary>
        public object GetService(Type serviceType)
        {
            if (serviceType.IsInstanceOfType(this))
                return this;
            var member = Member as UnifiedMember;
            return serviceType == typeof(IMember) && member != null
                ? member.CoreObjectOfBlock.GetService<IMemberRoot>()?.Find(new MemberID(member.MemberId.IdPath, member.MemberId.Indices))
                : null;
        }

        public ImageResource GetIcon() => null;
        public MultiLanguageString GetLocalizedTypeName(bool plural) => null;
    }
}
