// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.Model.Blocks.
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>Kind of a block in its number range.</summary>
    public enum BlockType { Undefined, OB, FB, FC, DB, InstanceDataBlock, UserDataType }

    /// <summary>Kind of a data block.</summary>
    public enum DatablockType { GlobalDB, InstanceDB, MasterDB, ArrayDB, MultiInstanceDB }

    /// <summary>Source attributes of every block.</summary>
    public interface IGeneralBlockSourceData
    {
        BlockType BlockType { get; }
        int Number { get; }
        ICoreText Comment { get; }

        /// <summary>Bumped when the XRef data of the block must be rebuilt.</summary>
        int XRefChangeCounter { get; set; }
    }

    /// <summary>Source attributes of a data block.</summary>
    public interface IGeneralDataBlockSourceData
    {
        DatablockType Type { get; }
    }

    /// <summary>The stand-in's block attributes.</summary>
    public class GeneralBlockSourceData : IGeneralBlockSourceData, IGeneralDataBlockSourceData
    {
        /// <summary>The type of the source object of a block, parent of its ident containers.</summary>
        public const string FullName = "Siemens.Welrator.Lang.Model.Blocks.GeneralBlockSourceData";

        public BlockType BlockType { get; set; }
        public int Number { get; set; }
        public ICoreText Comment { get; set; }
        public int XRefChangeCounter { get; set; }
        public DatablockType Type { get; set; }
    }

    /// <summary>The type of code blocks (OB, FB, FC).</summary>
    public static class CodeBlockData
    {
        public const string FullName = "Siemens.Welrator.Lang.Model.Blocks.CodeBlockData";

        /// <summary>From an FB to the instance DBs generated from it.</summary>
        public static readonly RelationId GeneratedByThis = new RelationId(FullName + ".GeneratedByThis");
    }

    /// <summary>The type of data blocks.</summary>
    public static class DataBlockData
    {
        public const string FullName = "Siemens.Welrator.Lang.Model.Blocks.DataBlockData";

        /// <summary>From an instance DB to the block it was generated from.</summary>
        public static readonly RelationId IsGeneratedFrom = new RelationId(FullName + ".IsGeneratedFrom");

        /// <summary>From a DB to the master it was generated from.</summary>
        public static readonly RelationId GeneratedFromMaster = new RelationId(FullName + ".GeneratedFromMaster");
    }

    /// <summary>The type of technology object DBs.</summary>
    public static class TechnologicalDataBlockData
    {
        public const string FullName = "Siemens.Welrator.Lang.Model.Blocks.TechnologicalDataBlockData";

        /// <summary>The type's resources: its display name.</summary>
        internal static ResourceManager ResourceManager { get; } = new TextResources(new Dictionary<string, string> { { "$this.Name", "Technology object" } });
    }

    /// <summary>The type of PLC data types.</summary>
    public static class UserTypeData
    {
        public const string FullName = "Siemens.Welrator.Lang.Model.Blocks.UserTypeData";

        /// <summary>From a UDT to the DBs generated from it.</summary>
        public static readonly RelationId GeneratedByThis = new RelationId(FullName + ".GeneratedByThis");
    }

    /// <summary>The type of the proxies of library instructions in the program.</summary>
    public static class IECPLInstructionProxyData
    {
        public const string FullName = "Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionProxyData";
        public const string TypeId = FullName;

        /// <summary>From an instruction proxy to the code block that implements it.</summary>
        public static readonly RelationId DerivesTo = new RelationId(FullName + ".DerivesTo");

        public static class InRelations
        {
            /// <summary>From the program-blocks folder to its instruction proxies.</summary>
            public static readonly RelationId Folder2IECPLInstructionProxyData = new RelationId(FullName + ".Folder2IECPLInstructionProxyData");
        }
    }

    /// <summary>The base type of blocks with code (the relations of FBs to their instance DBs).</summary>
    public static class FunctionalObjectData
    {
        /// <summary>From an FB to the instance DBs generated from it.</summary>
        public static readonly RelationId GeneratedByThis = CodeBlockData.GeneratedByThis;
    }

    /// <summary>The base type of data types (the relations of UDTs to the DBs generated from them).</summary>
    public static class DataTypeData
    {
        /// <summary>From a UDT to the DBs generated from it.</summary>
        public static readonly RelationId GeneratedByThis = UserTypeData.GeneratedByThis;

        public static class InRelations
        {
            /// <summary>From a DB to the UDT it was generated from.</summary>
            public static readonly RelationId GeneratedFromMaster = DataBlockData.GeneratedFromMaster;
        }
    }

    /// <summary>The base of block interfaces: the links of a block (UDT, FB) to its interface versions.</summary>
    public static class BlockInterfaceBaseData
    {
        /// <summary>From a block to the version of its interface.</summary>
        public static readonly RelationId BlockToVersionElements = new RelationId("Siemens.Welrator.Lang.Model.Blocks.BlockInterfaceBaseData.BlockToVersionElements");

        /// <summary>From a block to the interface of its library type.</summary>
        public static readonly RelationId CurrentLibraryInterface = new RelationId("Siemens.Welrator.Lang.Model.Blocks.BlockInterfaceBaseData.CurrentLibraryInterface");
    }

    /// <summary>A version of a block interface, linked to the interface versions that use it and to its block.</summary>
    public static class InterfaceVersionRootData
    {
        public const string FullName = "Siemens.Welrator.Lang.Model.Blocks.InterfaceVersionRootData";

        /// <summary>From an interface version to the interface versions (of other blocks) that use it.</summary>
        public static readonly RelationId UsedByVersions = new RelationId(FullName + ".UsedByVersions");

        /// <summary>From an interface version to the block it is the interface of.</summary>
        public static readonly RelationId UsedByBlock = new RelationId(FullName + ".UsedByBlock");

        /// <summary>From an interface version to the library blocks it is the interface of.</summary>
        public static readonly RelationId UsedByLibraryBlocks = new RelationId(FullName + ".UsedByLibraryBlocks");
    }

    /// <summary>Resources given as texts by key.</summary>
    internal sealed class TextResources : ResourceManager
    {
        private readonly Dictionary<string, string> m_Texts;
        public TextResources(Dictionary<string, string> texts) { m_Texts = texts; }
        /// <summary>
        /// Every culture gets the same text here, because the culture argument is ignored.
        /// ResourceManager itself looks the name up in the resources for the given culture, or for
        /// the current UI culture when the culture is null.
        /// </summary>
        public override string GetString(string name, CultureInfo culture) => m_Texts.TryGetValue(name, out var text) ? text : null;
        public override string GetString(string name) => GetString(name, null);
    }
}
