// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.PlcLanguages.Utilities.Toolbox.
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
    /// <summary>Base of the lightweight DLCs.</summary>
    public abstract class DlcBase : AbstractDlc
    {
    }

    public static class CoreExtensions
    {
        /// <summary>True for an object of the safety program.</summary>
        public static bool IsFailsafeObject(this ICoreObject coreObject) =>
            (coreObject?.GetAttributeSet(typeof(ICoreAttributes)) as CoreAttributes)?.IsFailsafe == true;
    }
}
