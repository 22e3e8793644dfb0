// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.Model.Blocks.
namespace Siemens.Welrator.Lang.Model.Blocks
{
    public enum BlockType { Unknown, OrganizationBlock, FunctionBlock, Function, DataBlock, InstanceDataBlock, UserDataType }

    /// <summary>Attributes of the source of a block.</summary>
    public interface IGeneralBlockSourceData
    {
        BlockType BlockType { get; }
    }

    public class GeneralBlockSourceData : IGeneralBlockSourceData
    {
        public BlockType BlockType { get; set; }
    }

    public static class CodeBlockData
    {
        public const string FullName = "Siemens.Welrator.Lang.Model.Blocks.CodeBlockData";
    }

    public static class DataBlockData
    {
        public const string FullName = "Siemens.Welrator.Lang.Model.Blocks.DataBlockData";
    }

    public static class UserTypeData
    {
        public const string FullName = "Siemens.Welrator.Lang.Model.Blocks.UserTypeData";
    }

    /// <summary>The proxy of a library instruction in a PLC program.</summary>
    public static class IECPLInstructionProxyData
    {
        public const string FullName = "Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionProxyData";

        public static class InRelations
        {
            /// <summary>Relation from the program-blocks folder to the instruction proxies of the program.</summary>
            public const string Folder2IECPLInstructionProxyData = "Folder2IECPLInstructionProxyData";
        }
    }
}
