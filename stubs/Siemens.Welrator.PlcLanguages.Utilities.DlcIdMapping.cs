// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.PlcLanguages.Utilities.DlcIdMapping.
namespace Siemens.Welrator.PlcLanguages.Utilities.DlcIdMapping
{
    /// <summary>The DLC base of the DLCs that are found by their id mapping; attached like any DLC.</summary>
    public abstract class AbstractDlc : Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs.AbstractDlc
    {
    }
}
