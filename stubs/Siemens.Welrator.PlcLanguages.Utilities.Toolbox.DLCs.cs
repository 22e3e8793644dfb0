// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs.
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs
{
    /// <summary>Base of the DLCs: attached to a working context by the DLC manager.</summary>
    public abstract class AbstractDlc : IDlc, IAttachableDlc
    {
        public IWorkingContext WorkingContext { get; private set; }

        bool IAttachableDlc.Attach(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
            return OnAttach();
        }

        void IAttachableDlc.PostAttach() => OnPostAttach();

        /// <summary>Called on attach; false when the DLC could not attach.</summary>
        protected virtual bool OnAttach() => true;
        protected virtual void OnPostAttach() { }
        protected virtual void OnPreDetach() { }
    }
}
