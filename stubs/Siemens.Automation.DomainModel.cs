// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.DomainModel.
namespace Siemens.Automation.DomainModel
{
    /// <summary>Operand mnemonics: BOOL the international set (I/Q/C), FC the German one (E/A/Z).</summary>
    public enum Mnemonic { BOOL, FC }

    /// <summary>The controller target (PLC).</summary>
    public static class ControllerTargetData
    {
        public const string FullName = "Siemens.Automation.DomainModel.ControllerTargetData";
    }

    /// <summary>Folders: the type name of a folder is FullName + "." + its subtype, e.g. "...FolderData.ProgramBlocksFolder".</summary>
    public static class FolderData
    {
        public const string FullName = "Siemens.Automation.DomainModel.FolderData";
        /// <summary>Relation from a folder to the elements it aggregates.</summary>
        public const string AggregatedElements = "AggregatedElements";
    }
}
