// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.PlcLanguages.BlockLogic.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.Model.Constants;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>The business logic of a block; a block logic that does not tell its details gives the defaults.</summary>
    public interface IBlock
    {
        string Name => null;
        ProgrammingLanguage Language => ProgrammingLanguage.Undefined;
        ICompileUnitCollection CompileUnits => new CompileUnitCollection();
        IUnitCodeElement UnitCodeElement => null;
        ICoreObject CoreObject => null;
        bool OnlySymbolicAccess => false;
    }

    /// <summary>The business logic of a code block (OB, FB, FC).</summary>
    public interface ICodeBlock : IBlock
    {
    }

    /// <summary>A network of a code block.</summary>
    public interface ICompileUnit
    {
        int NetId { get; }
        ProgrammingLanguage ProgrammingLanguage { get; }
        MultilingualText Title { get; }
    }

    /// <summary>The networks of a block in their order.</summary>
    public interface ICompileUnitCollection
    {
        ICompileUnit TryGetCompileUnit(int netId);
        int IndexOf(ICompileUnit compileUnit);
    }

    public class CompileUnit : ICompileUnit
    {
        public CompileUnit(int netId, ProgrammingLanguage language, string title)
        {
            NetId = netId;
            ProgrammingLanguage = language;
            Title = title ?? string.Empty;
        }

        public int NetId { get; }
        public ProgrammingLanguage ProgrammingLanguage { get; }
        public MultilingualText Title { get; }
    }

    public class CompileUnitCollection : List<ICompileUnit>, ICompileUnitCollection
    {
        public ICompileUnit TryGetCompileUnit(int netId) => this.FirstOrDefault(u => u.NetId == netId);
    }

    /// <summary>The software unit a block belongs to.</summary>
    public interface IUnit
    {
        string Name { get; }
    }

    public interface IUnitCodeElement
    {
        IUnit Unit { get; }
    }

    /// <summary>A block's business logic with its networks, unit and language services.</summary>
    public class Block : IBlock, IServiceProvider
    {
        private readonly Dictionary<Type, object> m_Services = new Dictionary<Type, object>();

        public Block(ICoreObject coreObject, ProgrammingLanguage language)
        {
            CoreObject = coreObject;
            Language = language;
        }

        public string Name => CoreObject?.Name;
        public ProgrammingLanguage Language { get; set; }
        public CompileUnitCollection CompileUnits { get; } = new CompileUnitCollection();
        ICompileUnitCollection IBlock.CompileUnits => CompileUnits;
        public string UnitName { get; set; }
        public IUnitCodeElement UnitCodeElement => string.IsNullOrEmpty(UnitName) ? null : new UnitElement(UnitName);
        public ICoreObject CoreObject { get; }
        public bool OnlySymbolicAccess { get; set; }

        /// <summary>Adds a network with its language (the block's by default) and title.</summary>
        public Block AddNetwork(int netId, string title = null, ProgrammingLanguage? language = null)
        {
            CompileUnits.Add(new CompileUnit(netId, language ?? Language, title));
            return this;
        }

        public Block AddService<T>(T service) where T : class { m_Services[typeof(T)] = service; return this; }
        public object GetService(Type serviceType) => m_Services.TryGetValue(serviceType, out var s) ? s : serviceType.IsInstanceOfType(this) ? this : null;

        private sealed class UnitElement : IUnitCodeElement, IUnit
        {
            public UnitElement(string name) { Name = name; }
            public string Name { get; }
            public IUnit Unit => this;
        }
    }

    public class CodeBlock : Block, ICodeBlock
    {
        public CodeBlock(ICoreObject coreObject, ProgrammingLanguage language) : base(coreObject, language) { }
    }

    /// <summary>The PLC's information for the PLC languages.</summary>
    public interface IPLCInfo
    {
        IPlcLibrary PlcLibrary { get; }
    }

    public class PLCInfo : IPLCInfo
    {
        public PLCInfo(IPlcLibrary plcLibrary) { PlcLibrary = plcLibrary; }
        public IPlcLibrary PlcLibrary { get; }
    }

    /// <summary>Whether the PLC languages are switched off for a target.</summary>
    public class IecplTargetSettings
    {
        public bool IsIecplDisabled { get; set; }
    }

    /// <summary>Tells the programming language of a block as text ("LAD").</summary>
    public interface ICompilerDescriptionPlugIn
    {
        MultiLanguageString GetProgrammingLanguageString(ICoreObject block);
    }

    public class CompilerDescriptionService : ICompilerDescriptionPlugIn
    {
        public MultiLanguageString GetProgrammingLanguageString(ICoreObject block) =>
            (IecplUtilities.GetBusinessLogicBlock(block) as IBlock)?.Language.ToString() ?? string.Empty;
    }

    /// <summary>Settings of the block logic read when texts of addresses are built.</summary>
    public interface IBlockLogicExtractionInterface
    {
        Mnemonic MNemonicConstants { get; }
    }

    public class BlockLogicExtraction : IBlockLogicExtractionInterface
    {
        public Mnemonic MNemonicConstants { get; set; } = Mnemonic.BOOL;
    }

    /// <summary>Know-how protection state of a block in the editor.</summary>
    public interface IIecplObjectProtection
    {
        bool IsUnlocked { get; }
    }

    public static class IecplUtilities
    {
        /// <summary>The block logic registered as the object's <see cref="IBlock"/> service.</summary>
        public static object GetBusinessLogicBlock(ICoreObject coreObject) => coreObject?.GetService(typeof(IBlock));

        /// <summary>The object of the PLC languages behind a core object (for a block its block logic).</summary>
        public static object GetIECPLObject(this ICoreObject coreObject) => GetBusinessLogicBlock(coreObject);

        /// <summary>The PLC information of the object's target (its IPLCInfo service).</summary>
        public static object GetTargetInfo(ICoreObject coreObject) => coreObject?.GetTarget()?.GetService(typeof(IPLCInfo));

        /// <summary>The block's name, after the name of its unit if it is in one.</summary>
        public static string GetNameWithUnit(IBlock block)
        {
            string unit = block.UnitCodeElement?.Unit.Name;
            return string.IsNullOrEmpty(unit) ? block.Name : unit + " / " + block.Name;
        }
    }

    public static class InternalUtilities
    {
        /// <summary>A language service of the block, taken from its services.</summary>
        public static T GetLanguageService<T>(IBlock block) where T : class => (block as IServiceProvider)?.GetService(typeof(T)) as T;

        /// <summary>True if the PLC languages are switched off for the object's target.</summary>
        public static bool IsIECPLDisabled(this ICoreObject coreObject)
        {
            var target = coreObject?.GetTarget() ?? coreObject;
            return target == null || (target.GetAttributeSet(typeof(IecplTargetSettings)) as IecplTargetSettings)?.IsIecplDisabled == true;
        }
    }

    public static class StringUtils
    {
        public static string QuoteString(string input) => "\"" + input + "\"";

        /// <summary>True if the text has a character that is not a letter, digit or underscore.</summary>
        public static bool HasSpecialCharacter(string input) => input != null && input.Any(c => !char.IsLetterOrDigit(c) && c != '_');
    }

    /// <summary>A data type of the block logic.</summary>
    public interface IBLDataType
    {
    }

    /// <summary>The block service of a controller target.</summary>
    public interface IBlockService
    {
    }

    /// <summary>Finds a block by name and kind; Unknown means any kind.</summary>
    public interface IBlockLookupLegacy
    {
        ICoreObject FindBlockByName(ICoreObject target, BlockClass type, string name);
    }

    /// <summary>Keeps the blocks it is told of, per target, with their kind.</summary>
    public class BlockService : IBlockService, IBlockLookupLegacy
    {
        private readonly List<(ICoreObject Target, BlockClass Type, ICoreObject Block)> m_Blocks = new List<(ICoreObject, BlockClass, ICoreObject)>();

        public void Add(ICoreObject target, BlockClass type, ICoreObject block) => m_Blocks.Add((target, type, block));

        public ICoreObject FindBlockByName(ICoreObject target, BlockClass type, string name) =>
            m_Blocks.FirstOrDefault(b => b.Target == target && (type == BlockClass.Unknown || b.Type == type) && b.Block.Name == name).Block;
    }
}
