using System;
using System.Collections.Generic;
using System.Runtime.Caching;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Services;
using Siemens.Automation.XRef.ExtensionContract.DataSource;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CrossReference.Services
{
    /// <summary>
    /// Caches delivered by xreference support classes
    /// </summary>
    public class IecplXRefCache : IDisposable
    {
        /// <summary>
        /// Caching layer for IdentManager, which are executed in handling methods, therefore expensive
        /// </summary>
        private MemoryCache m_IdentManagerCache = null;

        /// <summary>
        /// Checks, if this xreference support got subscribed to the CommandProcessor.Executed event of an project
        /// </summary>
        public bool IsRegisteredForExecuteEvent { get; internal set; }

        /// <summary>
        /// Cache for evaluation, if a failsafe block needs a supression or not
        /// </summary>
        private PELeastRecentlyUsedCache<string, bool> m_NeedToSuppressXRefForFBlockCache =
            new PELeastRecentlyUsedCache<string, bool>(5000);

        /// <summary>
        /// The mode that used to register IdentManager.
        /// </summary>
        private IdentManagerRegisterMode IdentManagerRegisterMode { get; set; }

        /// <summary>
        /// Gets the <see cref="IIdentManager"/> associated with the given <see cref="ICoreObject"/>.
        /// The <see cref="IIdentManager"/> is cached.
        /// The <see cref="IIdentManagerCookie"/> for the cached <see cref="IIdentManager"/> is also cached.
        /// </summary>
        /// <param name="coreObject">The core object to associate with the <see cref="IIdentManager"/>.</param>
        /// <returns></returns>
        public IIdentManager GetRegisteredIdentManagerFor(ICoreObject coreObject)
        {
            // The cache is created lazily, even when the argument turns out to be null.
            var identManagerCache = GetIdentManagerCache();
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            // Try to get existing cached ident manager cookies and safely delete the old register for this corebject
            var cachedIdentManagerCookie = (IIdentManagerCookie)identManagerCache.Get(coreObject.Id.ToString());
            // Entries are keyed by the core object Id string and hold the cookie, not the manager.
            if (cachedIdentManagerCookie != null)
            {
                var cachedIdentManager = (IIdentManager)cachedIdentManagerCookie.IdentManager;
                // A cached manager is reused only if it is initialized and not yet disposed.
                // Anything else is replaced.
                if (cachedIdentManager != null && cachedIdentManager.IsInitialized && !cachedIdentManager.IsDisposed)
                {
                    // cached ident manager is valid, use it
                    return cachedIdentManager;
                }

                // cached ident cache is invalid, delete it
                identManagerCache.Remove(coreObject.Id.ToString());
                // The explicit Remove reports reason Removed, which DisposeEvictedCookie ignores,
                // so the cookie is disposed only here.
                if (cachedIdentManager != null && !cachedIdentManager.IsDisposed)
                {
                    cachedIdentManagerCookie.Dispose();
                }
            }

            // Create a new identManager for the given ICoreObject and register it with it's Id
            IIdentManager identManager = IdentManagerUtilities.GetIdentManagerFor(coreObject);

            // Uses the mode set by the last Executing event. Before any command it is the enum's
            // default value.
            var idenManagerCookie = identManager.Register(IdentManagerRegisterMode);

            // The policy sets no expiration, so an entry stays until flushed, removed, evicted by
            // the cache, or dropped with the cache. The callback then disposes its cookie.
            identManagerCache.Add(coreObject.Id.ToString(), idenManagerCookie, new CacheItemPolicy { RemovedCallback = DisposeEvictedCookie });

            return identManager;
        }

        /// <summary>
        /// Registeres to the CommandProcessor.Executed event of a project workingcontext
        /// </summary>
        /// <param name="projectWorkingContext">working context of the project</param>
        public void RegisterToCommandEvent(IWorkingContext projectWorkingContext)
        {
            if (projectWorkingContext == null)
            {
                throw new ArgumentNullException("projectWorkingContext");
            }

            ICommandProcessor commandProcessor =
                projectWorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;

            if (commandProcessor != null)
            {
                // Each call adds the handlers again. Two registrations mean each event runs the
                // handlers twice.
                commandProcessor.Executed += this.FlushIdentManagerOnCommandExecute;
                commandProcessor.Executing += this.CheckCommandOnExecuting;
                this.IsRegisteredForExecuteEvent = true;
            }
        }

        /// <summary>
        /// Runs before every command, so the mode chosen here holds until the next command starts.
        /// </summary>
        private void CheckCommandOnExecuting(object sender, CommandCancelEventArgs e)
        {
            // By default the ident manager register mode is ConsiderWeakCache.
            this.IdentManagerRegisterMode = IdentManagerRegisterMode.ConsiderWeakCache;

            // Only the root command's Id decides. Nested commands under another root keep
            // ConsiderWeakCache.
            if (e.RootCommand.CommandID.StartsWith("Application.MU"))
            {
                // This mode is used to avoid the plugin dependencies while executing these commands.
                this.IdentManagerRegisterMode = IdentManagerRegisterMode.InitializeContainerRegister;
            }
        }

        /// <summary>
        /// Unregisteres from the CommandProcessor.Executed event of a project workingcontext
        /// </summary>
        /// <param name="projectWorkingContext">working context of the project</param>
        public void UnregisterFromCommandEvent(IWorkingContext projectWorkingContext)
        {
            if (projectWorkingContext == null)
            {
                throw new ArgumentNullException("projectWorkingContext");
            }

            ICommandProcessor commandProcessor =
                projectWorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;

            if (commandProcessor != null)
            {
                commandProcessor.Executed -= this.FlushIdentManagerOnCommandExecute;
                commandProcessor.Executing -= this.CheckCommandOnExecuting;
                this.IsRegisteredForExecuteEvent = false;
            }
        }

        /// <summary>
        /// Command processor handler for the CommandProcessor.Executed event.
        /// This is called after a command is executed. Then the <see cref="FlushIdentManagerOnCommandExecute"/> clears all IdentManagers,
        /// that have been cached, to avoid inconsistent data after undo commands.
        /// </summary>
        protected void FlushIdentManagerOnCommandExecute(object obj, CommandCancelEventArgs args)
        {
            var cache = GetIdentManagerCache();
            // MemoryCache enumerates a copy of its entries, so removing entries inside this loop
            // is allowed.
            foreach (var cacheEntry in cache)
            {
                // Remove reports reason Removed, so the callback skips these cookies and they are
                // disposed here instead.
                var idenManagerCookie = cache.Remove(cacheEntry.Key) as IIdentManagerCookie;
                if (idenManagerCookie != null && !idenManagerCookie.IdentManager.IsDisposed)
                {
                    idenManagerCookie.Dispose();
                }
            }

            // Clear cache that caches if a failsafe needs an supression or not
            m_NeedToSuppressXRefForFBlockCache.Clear();
        }

        /// <summary>
        /// Disposes the cookie of an entry that the cache evicts, or drops when it is disposed; an explicit Remove disposes it itself.
        /// </summary>
        private static void DisposeEvictedCookie(CacheEntryRemovedArguments arguments)
        {
            var identManagerCookie = arguments.CacheItem.Value as IIdentManagerCookie;
            // Entries removed explicitly are skipped because their remover already disposed the
            // cookie. This prevents a double dispose.
            if (arguments.RemovedReason != CacheEntryRemovedReason.Removed && identManagerCookie != null && !identManagerCookie.IdentManager.IsDisposed)
            {
                identManagerCookie.Dispose();
            }
        }

        protected MemoryCache GetIdentManagerCache()
        {
            if (this.m_IdentManagerCache == null)
            {
                // Each instance owns its own named MemoryCache, so cookies are not shared between
                // instances.
                this.m_IdentManagerCache = new MemoryCache("IdentManagerCacheForXRef");
            }
            return this.m_IdentManagerCache;
        }


        /// <summary>
        /// Checks if the XRef database synchronization needs to be suppressed for a failsafe block.
        /// The result is cached per block.
        /// </summary>
        /// <param name="block">The current block.</param>
        /// <returns></returns>
        public bool GetSuppressionOfXRefDataBaseSynchronizationForFailsafeBlockNeccessaryFor(ICoreObject block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            bool supression;
            // Keyed by block Id string in an LRU of 5000 entries. Results stay until the next
            // Executed flush or until evicted as least recently used.
            string cacheKey = block.Id.ToString();

            if (!m_NeedToSuppressXRefForFBlockCache.TryGetValue(cacheKey, out supression))
            {
                var iecplBlock = IecplUtilities.GetIECPLObject(block) as IBlock;

                // An object that is not an IBlock yields false, and that false is cached like any
                // other result.
                supression = iecplBlock != null && InternalUtilities.SuppressionOfXRefDataBaseSynchronizationForFailsafeBlockNecessary(iecplBlock);

                m_NeedToSuppressXRefForFBlockCache.Add(cacheKey, supression);
            }
            return supression;
        }

        #region IDisposable Members

        private bool m_Disposed;

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!m_Disposed)
            {
                if (disposing && this.m_IdentManagerCache != null)
                {
                    this.m_IdentManagerCache.Dispose();
                }

                this.m_Disposed = true;
            }
        }

        #endregion
    }
}
