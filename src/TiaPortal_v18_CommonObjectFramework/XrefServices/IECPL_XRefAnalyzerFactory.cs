using System;
using System.Collections.Generic;
using Siemens.Automation.XRef.ExtensionContract.DataSource;
using Siemens.Automation.XRef.ExtensionContract.DataSource.BrowsingSupport;
using Siemens.Welrator.Lang.CrossReference.Services.Transaction;
using Siemens.Welrator.Lang.CrossReference.XRefUndoRedo;
using Siemens.Welrator.Lang.CrossReference.XRefUndoRedo.PlcTagAddress;
using Siemens.Welrator.Lang.IdentManager.Access;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Data;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Document;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.PlcLanguages.Crossreference;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.Lang.CrossReference.Services
{
    /// <summary>
    /// This class represents a transaction service that integrates the IECPL cross reference service with the transaction service
    /// of the XRef infrastructure.
    ///
    /// A registration from any client will use the XRef infrastructure to handle the triggering of undo/redo transactions.
    /// All IECPL transaction that write cross reference information as result are attached as interaction messages to the main
    /// XRef transaction.
    /// </summary>
    /// <seealso cref="AbstractDlc" />
    /// <seealso cref="IAnalyzerFactory" />
    /// <seealso cref="IStructureAnalyzerFactory" />
    [Siemens.Automation.ObjectFrame.ExportDlc("Siemens.Welrator.Lang.CrossReference.Services.IECPL_XRefAnalyzerFactory")]
    public class IECPL_XRefAnalyzerFactory : AbstractDlc, IAnalyzerFactory, IStructureAnalyzerFactory, IDisposable
    {
        /// <summary>
        /// One cache serves the data block and object-to-ident analyzers. It takes command events
        /// only after OnPostAttach and is released in Dispose.
        /// </summary>
        private readonly IecplXRefCache m_Cache = new IecplXRefCache();
        private bool m_Disposed;
        private GlobalIdentManagerAnalyzer m_GlobalIdentManagerAnalyzer;

        /// <summary>
        /// Create all analyzers to analyze changes in the IECPL data domain
        /// </summary>
        /// <returns>
        /// A collection of <see cref="T:Siemens.Automation.XRef.ExtensionContract.DataSource.IModelAnalyzer" /> objects that check all IECPL
        /// transactions
        /// </returns>
        /// <exception cref="System.Exception">
        /// IdentManagerCache was not initialized! Please check that Attach-method registers the cache.
        /// or
        /// GlobalIdentManagerAnalyzer was not initialized! Please check that Attach-method registers the cache.
        ///</exception>
        public IEnumerable<IModelAnalyzer> CreateAnalyzers()
        {
            // This method is an iterator, so these checks run when enumeration starts rather than
            // when the method is called. Both registrations must have happened in the attach
            // phases by then.
            if ( !m_Cache.IsRegisteredForExecuteEvent )
                throw new Exception( "IdentManagerCache was not initialized! Please check that Attach-method registers the cache." );

            if ( !m_GlobalIdentManagerAnalyzer.IsRegistered )
                throw new Exception( "GlobalIdentManagerAnalyzer was not initialized! Please check that Attach-method registers the cache." );

            // Each undo/redo analyzer shares its notification buffer with the matching normal
            // analyzer. The create/delete pair and the change counter pair use separate buffers.
            var bufferForCreateDeleteAnalyzer = new IecplXRefAnalyzerNotificationBuffer();
            yield return new XRefCreateAndDeleteForUndoRedoAnalyzer( WorkingContext, bufferForCreateDeleteAnalyzer );
            yield return new XRefCreateAndDeleteAnalyzer( WorkingContext, bufferForCreateDeleteAnalyzer );

            var bufferForChangeCounterAnalyzer = new IecplXRefAnalyzerNotificationBuffer();
            yield return new XRefChangeCounterAnalyzer.XRefChangeCounterForUndoRedoAnalyzer( WorkingContext, bufferForChangeCounterAnalyzer );
            yield return new XRefChangeCounterAnalyzer( WorkingContext, bufferForChangeCounterAnalyzer );
            yield return new XRefStructuredTagLinkChangedAnalyzer();
            yield return new XRefTypeInstanceLinkChangedAnalyzer();
            yield return new XRefDataBlockLinkChangedAnalyzer( m_Cache );
            yield return new XRefObjectToIdentLinkChangedAnalyzer( m_Cache );
            yield return new PlcTagAnalyzer();
            yield return new XRefInstructionProxyLinkChangedAnalyzer();
        }

        /// <summary>
        /// This will be called by the XRef infrastructure to get all available structure analyzer factories.
        /// </summary>
        /// <returns>All available structure analyzer that are handled from the structure reference interface</returns>
        IEnumerable<IStructureAnalyzer> IStructureAnalyzerFactory.CreateAnalyzers()
        {
            // A new structure analyzer is created on every call.
            return new []{new PlcTagStructureAnalyzer()};
        }

        /// <summary>
        /// Attaching succeeds only if both services load with the expected interfaces and the
        /// global ident analyzer registers. Otherwise the analyzer stays unset.
        /// </summary>
        protected override bool OnAttach()
        {
            var globalIdentNotificationService = WorkingContext.DlcManager.Load( "PlcLanguages.IdentManager.GlobalNotificationService" ) as IGlobalIdentManagerEvents;
            var dataBaseSynchronizationService = WorkingContext.DlcManager.Load( Siemens.Welrator.PlcLanguages.Utilities.DlcIds.Iecpl.CrossRef.XRefDataBaseSynchronization ) as IXRefDataBaseSynchronization;
            if ( globalIdentNotificationService != null && dataBaseSynchronizationService != null )
            {
                m_GlobalIdentManagerAnalyzer = new GlobalIdentManagerAnalyzer( globalIdentNotificationService, dataBaseSynchronizationService );
                return m_GlobalIdentManagerAnalyzer.Register();
            }
            return false;
        }

        /// <summary>
        /// The cache registers after attach completes, which CreateAnalyzers requires.
        /// </summary>
        protected override void OnPostAttach()
        {
            // register for command events from the PXRT
            m_Cache.RegisterToCommandEvent( WorkingContext );
        }

        /// <summary>
        /// Detaching undoes the attach steps in reverse order: first the cache from OnPostAttach,
        /// then the analyzer from OnAttach.
        /// </summary>
        protected override void OnPreDetach()
        {
            // unregister from command events from the PXRT
            m_Cache.UnregisterFromCommandEvent( WorkingContext );

            // disable ident to xref synchronisation
            m_GlobalIdentManagerAnalyzer.Unregister();
        }

        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        /// <summary>
        /// Repeated calls do nothing after the first. The cache is disposed only on an explicit
        /// Dispose, not from a finalizer path.
        /// </summary>
        protected virtual void Dispose( bool disposing )
        {
            if ( !m_Disposed )
            {
                if ( disposing )
                {
                    m_Cache.Dispose();
                }
                m_Disposed = true;
            }
        }
    }
}
