// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.DomainServices.ConvertSync.
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.DomainServices.ConvertSync
{
    /// <summary>The synchronization of converted models.</summary>
    public interface IConvertSync
    {
        /// <summary>True while model notifications of the PLC languages are to be ignored.</summary>
        bool IgnoreIecplModelNotifications { get; }
    }

    /// <summary>The stand-in's convert sync: notifications are not ignored unless set.</summary>
    [ExportDlc("Siemens.Automation.DomainServices.ConvertSync")]
    public class ConvertSync : IConvertSync
    {
        public bool IgnoreIecplModelNotifications { get; set; }
    }
}
