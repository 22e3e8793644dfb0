// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.PlcLanguages.BlockLogic.
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;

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

        /// <summary>True for folder objects (type names under FolderData).</summary>
        public static bool IsFolder(ICoreObject coreObject) => coreObject.TypeName.StartsWith(Siemens.Automation.DomainModel.FolderData.FullName + ".");
    }

    public static class StringUtils
    {
        public static string QuoteString(string input) => "\"" + input + "\"";

        /// <summary>True if the text has a character that is not a letter, digit or underscore.</summary>
        public static bool HasSpecialCharacter(string input) => input != null && input.Any(c => !char.IsLetterOrDigit(c) && c != '_');
    }
}
