// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.DomainModel.
namespace Siemens.Automation.DomainModel
{
    /// <summary>Operand mnemonics: BOOL the international set (I/Q/C), FC the German one (E/A/Z).</summary>
    public enum Mnemonic { BOOL, FC }

    /// <summary>The controller target's attribute set.</summary>
    public interface IControllerTarget
    {
        object AddressScope { get; }
    }

    public class ControllerTarget : IControllerTarget
    {
        public object AddressScope { get; set; }
    }

    /// <summary>The type of PLC tags.</summary>
    public static class EAMTZTagData
    {
        public const string FullName = "Siemens.Automation.DomainModel.EAMTZTagData";
    }

    /// <summary>The type of PLC constants.</summary>
    public static class WelratorConstantTagData
    {
        public const string FullName = "Siemens.Automation.DomainModel.WelratorConstantTagData";
    }

    /// <summary>The base type of constants of tag tables.</summary>
    public static class ConstantTagData
    {
        public const string FullName = "Siemens.Automation.DomainModel.ConstantTagData";
    }

    /// <summary>The type of objects of an online connection.</summary>
    public static class OnlineObjectData
    {
        public const string FullName = "Siemens.Automation.DomainModel.OnlineObjectData";
    }

    /// <summary>The type of folders.</summary>
    public static class FolderData
    {
        public const string FullName = "Siemens.Automation.DomainModel.FolderData";

        /// <summary>From a folder to its elements.</summary>
        public static readonly Siemens.Automation.ObjectFrame.RelationId AggregatedElements = new Siemens.Automation.ObjectFrame.RelationId(FullName + ".AggregatedElements");
    }
}
