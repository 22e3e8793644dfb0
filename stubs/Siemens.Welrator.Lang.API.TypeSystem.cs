// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.API.TypeSystem.
namespace Siemens.Welrator.Lang.API.TypeSystem
{
    /// <summary>Block kinds: the short names of address texts and the long names the block logic reports.</summary>
    public enum BlockClass { Unknown, OB, FB, FC, DB, OrganizationBlock, FunctionBlock, Function, DataBlock }

    /// <summary>Type classes: the elementary ones of operands, then structures, PLC data types and FB types.</summary>
    public enum TypeClass { Undefined, Bool, Byte, Word, DWord, LWord, Int, DInt, Real, LReal, Struct, UserDataType, FunctionBlockType, SimpleFunctionBlockType }

    /// <summary>A position in the source of a block.</summary>
    public interface ITracePosition
    {
    }
}
