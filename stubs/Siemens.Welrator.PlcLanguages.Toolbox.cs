// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.PlcLanguages.Toolbox.
namespace Siemens.Welrator.PlcLanguages.Toolbox
{
    /// <summary>Protection of a block, ordered by strength.</summary>
    public enum eKnowHowProtectionType { None = 0, KnowHowProtection = 1, CopyProtection = 2 }
}
