// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.PlcLanguages.BlockLogic.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.Model.Constants;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>The business logic of a block.</summary>
    public interface IBlock
    {
        ICoreObject CoreObject { get; }
        string Name { get; }
        ProgrammingLanguage Language { get; }
        ICompileUnits CompileUnits { get; }
        IUnitCodeElement UnitCodeElement { get; }
        bool OnlySymbolicAccess { get; }
    }

    /// <summary>The software unit a block belongs to.</summary>
    public interface IUnit
    {
        string Name { get; }
    }

    /// <summary>The part of a unit that holds a block.</summary>
    public interface IUnitCodeElement
    {
        IUnit Unit { get; }
    }

    /// <summary>The business logic of a code block.</summary>
    public interface ICodeBlock : IBlock
    {
    }

    /// <summary>An object of the PLC languages' business logic.</summary>
    public interface IIECPLObject
    {
        ICoreObject CoreObject { get; }
        BlockClass Blocktype { get; }
    }

    /// <summary>A network of a block.</summary>
    public interface ICompileUnit
    {
        int NetId { get; }
        ProgrammingLanguage ProgrammingLanguage { get; }
        MultilingualText Title { get; }
    }

    /// <summary>The networks of a block, by network id.</summary>
    public interface ICompileUnits : IEnumerable<ICompileUnit>
    {
        ICompileUnit TryGetCompileUnit(int netId);
        int IndexOf(ICompileUnit compileUnit);
    }

    /// <summary>Know-how protection state of a block in the editor.</summary>
    public interface IIecplObjectProtection
    {
        bool IsUnlocked { get; }
    }

    /// <summary>What the PLC languages know of a controller target.</summary>
    public interface IPLCInfo
    {
        object PlcLibrary { get; }
    }

    /// <summary>The block logic's extraction interface: what address texts are built with.</summary>
    public interface IBlockLogicExtractionInterface
    {
        /// <summary>The mnemonics (international or German) of the project.</summary>
        object MNemonicConstants { get; }
    }

    /// <summary>Describes the compilers: the programming language of a block.</summary>
    public interface ICompilerDescriptionPlugIn
    {
        MultiLanguageString GetProgrammingLanguageString(ICoreObject block);
    }

    /// <summary>A network of the stand-in's blocks.</summary>
    public class CompileUnit : ICompileUnit
    {
        public CompileUnit(int netId, ProgrammingLanguage programmingLanguage, string title = "")
        {
            NetId = netId;
            ProgrammingLanguage = programmingLanguage;
            Title = title ?? string.Empty;
        }

        public int NetId { get; }
        public ProgrammingLanguage ProgrammingLanguage { get; }
        public MultilingualText Title { get; }
    }

    /// <summary>
    /// The stand-in's block logic: name, block class, language and networks of a block core object. It is the block's
    /// <see cref="IBlock"/> service; further services (e.g. <see cref="IIecplObjectProtection"/>) can be added.
    /// </summary>
    public class Block : ICodeBlock, IIECPLObject, IServiceProvider, ICompileUnits
    {
        private readonly List<CompileUnit> m_Units = new List<CompileUnit>();
        private readonly Dictionary<Type, object> m_Services = new Dictionary<Type, object>();

        public Block(ICoreObject coreObject, BlockClass blockClass, ProgrammingLanguage language = ProgrammingLanguage.LAD)
        {
            CoreObject = coreObject;
            Blocktype = blockClass;
            Language = language;
        }

        public ICoreObject CoreObject { get; }
        public string Name => CoreObject.GetCoreAttributes().Name;
        public BlockClass Blocktype { get; }
        public ProgrammingLanguage Language { get; set; }
        public ICompileUnits CompileUnits => this;
        public bool OnlySymbolicAccess { get; set; } = true;

        /// <summary>The software unit the block is in; none for the default unit.</summary>
        public string UnitName { get; set; }
        public IUnitCodeElement UnitCodeElement => string.IsNullOrEmpty(UnitName) ? null : new UnitElement(UnitName);

        /// <summary>Whether the XRef database must not follow this (failsafe) block.</summary>
        public bool SuppressXRefSynchronization { get; set; }

        /// <summary>How often the suppression was asked for.</summary>
        public int SuppressionQueries { get; private set; }

        public Block AddUnit(CompileUnit unit) { m_Units.Add(unit); return this; }
        public Block AddService<T>(T service) where T : class { m_Services[typeof(T)] = service; return this; }
        public object GetService(Type serviceType) => m_Services.TryGetValue(serviceType, out var service) ? service : null;

        public ICompileUnit TryGetCompileUnit(int netId) => m_Units.FirstOrDefault(u => u.NetId == netId);
        public int IndexOf(ICompileUnit compileUnit) => m_Units.IndexOf(compileUnit as CompileUnit);
        public IEnumerator<ICompileUnit> GetEnumerator() => m_Units.Cast<ICompileUnit>().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        internal bool QuerySuppression()
        {
            SuppressionQueries++;
            return SuppressXRefSynchronization;
        }

        private sealed class UnitElement : IUnitCodeElement, IUnit
        {
            public UnitElement(string name) { Name = name; }
            public string Name { get; }
            public IUnit Unit => this;
        }
    }

    /// <summary>The stand-in's PLC information of a target (its IPLCInfo service).</summary>
    public class PLCInfo : IPLCInfo
    {
        public PLCInfo(object plcLibrary) { PlcLibrary = plcLibrary; }
        public object PlcLibrary { get; }
    }

    /// <summary>The stand-in's extraction interface: international mnemonics.</summary>
    [ExportDlc("Siemens.Welrator.PlcLanguages.BlockLogic.IBlockLogicExtractionInterface")]
    public class BlockLogicExtraction : IBlockLogicExtractionInterface
    {
        public object MNemonicConstants { get; set; } = Siemens.Automation.DomainModel.Mnemonic.BOOL;
    }

    /// <summary>The stand-in's compiler description: the language of the block logic.</summary>
    [ExportDlc("PlcLanguages.BlockLogic.CompilerDescriptionService")]
    public class CompilerDescriptionService : ICompilerDescriptionPlugIn
    {
        public MultiLanguageString GetProgrammingLanguageString(ICoreObject block) =>
            (IecplUtilities.GetBusinessLogicBlock(block) as IBlock)?.Language.ToString() ?? string.Empty;
    }

    public static class IecplUtilities
    {
        /// <summary>The block logic registered as the object's <see cref="IBlock"/> service.</summary>
        public static object GetBusinessLogicBlock(ICoreObject coreObject) => coreObject?.GetService(typeof(IBlock));

        /// <summary>The object's business logic of the PLC languages (its <see cref="IBlock"/> service).</summary>
        public static IIECPLObject GetIECPLObject(this ICoreObject coreObject) => GetBusinessLogicBlock(coreObject) as IIECPLObject;

        /// <summary>True if the object lives in a library element's working context (a library snapshot).</summary>
        public static bool IsInsideLibaryEnvironment(this ICoreObject coreObject) =>
            coreObject?.GetWorkingContext()?.WorkingContextEnvironment == Siemens.Automation.Basics.WorkingContextEnvironment.LibraryElement;

        /// <summary>What the PLC languages know of the object's target (its <see cref="IPLCInfo"/> service).</summary>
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

        /// <summary>True if the PLC languages are switched off on the target.</summary>
        public static bool IsIECPLDisabled(ICoreObject target) => CoreExtensions.IsIECPLDisabled(target);

        /// <summary>Whether the object is a folder (of any subtype).</summary>
        public static bool IsFolder(ICoreObject coreObject) => coreObject.IsTypeOf(FolderData.FullName);

        /// <summary>Whether the XRef database must not follow the (failsafe) block.</summary>
        public static bool SuppressionOfXRefDataBaseSynchronizationForFailsafeBlockNecessary(IBlock block) =>
            (block as Block)?.QuerySuppression() ?? false;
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

    /// <summary>Finds the blocks below a target by their block logic's kind; the short kinds (FB) match the long ones (FunctionBlock).</summary>
    public class BlockService : IBlockService, IBlockLookupLegacy
    {
        public ICoreObject FindBlockByName(ICoreObject target, BlockClass type, string name) =>
            Blocks(target).FirstOrDefault(b => b.Name == name && (type == BlockClass.Unknown || Kind(((IIECPLObject)IecplUtilities.GetBusinessLogicBlock(b)).Blocktype) == Kind(type)));

        private static IEnumerable<ICoreObject> Blocks(ICoreObject root) =>
            root.Descendants().Where(o => IecplUtilities.GetBusinessLogicBlock(o) is IIECPLObject);

        private static BlockClass Kind(BlockClass type) =>
            type == BlockClass.OrganizationBlock ? BlockClass.OB : type == BlockClass.FunctionBlock ? BlockClass.FB
            : type == BlockClass.Function ? BlockClass.FC : type == BlockClass.DataBlock ? BlockClass.DB : type;
    }
}
