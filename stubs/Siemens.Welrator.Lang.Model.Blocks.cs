// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.Model.Blocks.
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>Model type of a code block (OB, FB, FC).</summary>
    public class CodeBlockData
    {
        public const string FullName = "Siemens.Welrator.Lang.Model.Blocks.CodeBlockData";
    }

    /// <summary>Model type of a data block.</summary>
    public class DataBlockData
    {
        public const string FullName = "Siemens.Welrator.Lang.Model.Blocks.DataBlockData";
    }

    /// <summary>Model type of a PLC data type (UDT).</summary>
    public class UserTypeData
    {
        public const string FullName = "Siemens.Welrator.Lang.Model.Blocks.UserTypeData";
    }

    /// <summary>Model type of a technology object's data block; its resources hold the type's display name.</summary>
    public class TechnologicalDataBlockData
    {
        public const string FullName = "Siemens.Welrator.Lang.Model.Blocks.TechnologicalDataBlockData";

        internal static ResourceManager ResourceManager { get; } = new TextResources(new Dictionary<string, string> { { "$this.Name", "Technology object" } });
    }

    /// <summary>Model type of the proxy of a library instruction in the program blocks folder.</summary>
    public class IECPLInstructionProxyData
    {
        public const string FullName = "Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionProxyData";
        public const string TypeId = FullName;
    }

    /// <summary>Kinds of blocks.</summary>
    public enum BlockType
    {
        Undefined = 0, OB, FB, FC, DB, SFB, SFC, InstanceDataBlock, UserDataType
    }

    /// <summary>Source attributes of a block.</summary>
    public interface IGeneralBlockSourceData
    {
        BlockType BlockType { get; }
        int Number { get; }
        ICoreText Comment { get; }
    }

    public class GeneralBlockSourceData : IGeneralBlockSourceData
    {
        public BlockType BlockType { get; set; }
        public int Number { get; set; }
        public ICoreText Comment { get; set; }
    }

    /// <summary>Resources given as texts by key.</summary>
    internal sealed class TextResources : ResourceManager
    {
        private readonly Dictionary<string, string> m_Texts;
        public TextResources(Dictionary<string, string> texts) { m_Texts = texts; }
        public override string GetString(string name, CultureInfo culture) => m_Texts.TryGetValue(name, out var text) ? text : null;
        public override string GetString(string name) => GetString(name, null);
    }
}
