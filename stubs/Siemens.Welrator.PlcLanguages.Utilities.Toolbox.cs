// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.PlcLanguages.Utilities.Toolbox.
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
    /// <summary>Base of the lightweight DLCs.</summary>
    public abstract class DlcBase : AbstractDlc
    {
    }
}
