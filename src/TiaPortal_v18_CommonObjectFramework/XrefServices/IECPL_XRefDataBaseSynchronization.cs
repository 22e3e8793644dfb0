using System;
using Siemens.Welrator.PlcLanguages.Crossreference;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.Lang.CrossReference.Services
{
    /// <summary>
    /// This class represents a XRef component as part of the synchronization of changes of the IECPL Ident Manager.
    /// </summary>
    [Siemens.Automation.ObjectFrame.ExportDlc(DlcIds.Iecpl.CrossRef.XRefDataBaseSynchronization)]
    internal class IECPL_XRefDataBaseSynchronization : AbstractDlc, IXRefDataBaseSynchronization
    {
        /// <summary>
        /// The xRef data base synchronization state
        /// </summary>
        private XRefDataBaseSynchronizationState m_XRefDataBaseSynchronizationState = XRefDataBaseSynchronizationState.Initial;

        /// <summary>
        /// The handle ident changes
        /// </summary>
        private int m_HandleIdentChanges;

        /// <summary>
        /// Sets the XRef data base synchronization state.
        /// </summary>
        /// <param name="xRefDataBaseSynchronizationState">State of the xRef data base synchronization.</param>
        public void SetSynchronizationState(XRefDataBaseSynchronizationState xRefDataBaseSynchronizationState)
        {
            // Any state is accepted; no transition order is enforced here.
            m_XRefDataBaseSynchronizationState = xRefDataBaseSynchronizationState;
        }

        /// <summary>
        /// Gets the XRef data base synchronization state.
        /// </summary>
        /// <returns>
        /// The state of the Xref data base synchronization.
        /// </returns>
        public XRefDataBaseSynchronizationState GetSynchronizationState()
        {
            return m_XRefDataBaseSynchronizationState;
        }

        /// <summary>
        /// Determines whether the ident changed handler is active.
        /// </summary>
        public bool IsIdentChangedHandlerActive()
        {
            // A counter rather than a flag, so nested enables keep handling active until every
            // returned handle has been disposed.
            return m_HandleIdentChanges > 0;
        }

        /// <summary>
        /// Enables the XRef synchronisation on ident adaption.
        /// </summary>
        /// <returns>
        /// The disposable instance that can be used to disable the synchronization using stop from the next time on.
        /// </returns>
        public IDisposable EnableXRefSynchronisationOnIdentAdaption()
        {
            // Each call must be balanced by disposing its returned handle once; otherwise handling
            // stays active.
            m_HandleIdentChanges++;
            return Siemens.Welrator.PlcLanguages.Utilities.OnDispose.Invoke(delegate { m_HandleIdentChanges--; });
        }
    }
}
