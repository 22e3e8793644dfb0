using System;

namespace Siemens.Welrator.PlcLanguages.Crossreference
{
    /// <summary>
    /// The state of the synchronization of the XRef database with the model.
    /// </summary>
    public interface IXRefDataBaseSynchronization
    {
        /// <summary>
        /// Sets the synchronization state.
        /// </summary>
        void SetSynchronizationState(XRefDataBaseSynchronizationState xRefDataBaseSynchronizationState);

        /// <summary>
        /// Gets the synchronization state.
        /// </summary>
        XRefDataBaseSynchronizationState GetSynchronizationState();

        /// <summary>
        /// Determines whether the ident changed handler is active.
        /// </summary>
        bool IsIdentChangedHandlerActive();

        /// <summary>
        /// Enables the synchronization on ident adaption until the result is disposed.
        /// </summary>
        IDisposable EnableXRefSynchronisationOnIdentAdaption();
    }
}
