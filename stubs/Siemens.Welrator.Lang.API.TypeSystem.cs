// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.API.TypeSystem.
namespace Siemens.Welrator.Lang.API.TypeSystem
{
    /// <summary>Block kinds: the short names of address texts and the long names the block logic reports.</summary>
    public enum BlockClass { Unknown, OB, FB, FC, DB, OrganizationBlock, FunctionBlock, Function, DataBlock }

    /// <summary>A position in the source of a block.</summary>
    public interface ITracePosition
    {
    }
}
