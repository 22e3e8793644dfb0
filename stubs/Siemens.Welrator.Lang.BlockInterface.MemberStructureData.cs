// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.BlockInterface.MemberStructureData.
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.BlockInterface.MemberStructureData
{
    /// <summary>The unified member view a member belongs to: its block and target.</summary>
    public interface IUnifiedMemberView
    {
        ICoreObject CoreObjectOfBlock { get; }
        ICoreObject TargetRoot { get; }
    }

    /// <summary>Structure data of a member of the unified member view.</summary>
    public interface IMemberStructureDataBase
    {
        IUnifiedMemberView UnifiedMemberView { get; }
    }
}
