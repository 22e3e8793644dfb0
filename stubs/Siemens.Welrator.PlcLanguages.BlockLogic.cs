// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.PlcLanguages.BlockLogic.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.API.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>The business logic of a block.</summary>
    public interface IBlock
    {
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
    }

    public static class InternalUtilities
    {
        /// <summary>A language service of the block, taken from its services.</summary>
        public static T GetLanguageService<T>(IBlock block) where T : class => (block as IServiceProvider)?.GetService(typeof(T)) as T;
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
