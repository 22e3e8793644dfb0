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

    /// <summary>Model type of a PLC tag.</summary>
    public class EAMTZTagData
    {
        public const string FullName = "Siemens.Automation.DomainModel.EAMTZTagData";
    }
}
