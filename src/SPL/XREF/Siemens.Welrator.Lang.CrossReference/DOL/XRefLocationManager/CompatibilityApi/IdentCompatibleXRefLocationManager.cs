namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager.IdentCompatibilityApi
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager.CompatibilityApi;
    using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi;
    using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Model.Idents;
    using Siemens.Welrator.Lang.SplContracts.DOLInternal.Attributes;
    using Siemens.Welrator.PlcLanguages.Utilities;

    /// <summary>
    /// Adapts an XRefLocationManager to an ident based interface
    /// </summary>
    [SplContractReference(
         ContractType = typeof(XRefSymbolCache), 
         ContractChecksum = "3596DDA8A6ECD97C9A66ECB2B5E83CFE", 
         ContractImplementationType = typeof(XRefSymbolCache))]
    public class IdentCompatibleXRefLocationManager : IIdentCompatibleXRefLocationManager, IIdentCompatibleXRefLocationManagerInternal
    {
        #region Constructor

        /// <summary>
        /// Sets a adapted XRefLocationManager
        /// </summary>
        /// <param name="adaptedXRefLocationManager">Adapted XRefLocationManager</param>
        internal IdentCompatibleXRefLocationManager(IXRefLocationManagerInternal adaptedXRefLocationManager)
        {
            // The adapted manager receives the symbols built below, so it owns the location data.
            // This adapter owns only the ident-to-symbol mapping.
            AdaptedXRefLocationManagerInternal = adaptedXRefLocationManager;
            // The cache is shared with the factory on the next line, so symbols created through
            // the factory are the ones RemoveIdent later evicts. Each adapter instance has its own
            // cache.
            m_SymbolCache = new XRefSymbolCache();
            m_SymbolFactory = new XRefSymbolFactory(m_SymbolCache);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Adapted XRefLocationManager
        /// </summary>
        private IXRefLocationManagerInternal AdaptedXRefLocationManagerInternal { get; }

        /// <summary>
        /// Indicates if operations on XRefSymbols are disabled
        /// TRUE - operations are disabled
        /// FALSE - operations are enabled
        /// </summary>
        private bool AreActionsDisabled => m_ActionDisabledCounter > 0;

        #endregion

        #region Methods

        /// <summary>
        /// Disables the forwarding of the calls to AddXRefLocation and RemoveXRefLocation to the stored by XRefLocationManager
        /// </summary>
        /// <returns>IDisposable which calls on the Dispose() method enables the same forwarding again.</returns>
        public IDisposable SuspendActionForwarding()
        {
            // Nested suspensions get a no-op disposable, so the counter never goes above 1.
            // Forwarding resumes only when the outermost suspension is disposed; disposing an
            // inner one changes nothing.
            if (AreActionsDisabled) return OnDispose.DoNothing();

            m_ActionDisabledCounter++;
            // Forwarding is re-enabled only through this disposable. Until it is disposed, add and
            // remove calls return empty results.
            return OnDispose.Invoke(() => m_ActionDisabledCounter--);
        }

        /// <summary>
        /// Adds location for the given Ident in the XRefTable
        /// </summary>
        /// <param name="ident">Ident which should be saved</param>
        /// <param name="identXRefLocation">XRefLocation of the Ident</param>
        public IIdentCompatibleXRefOperationResult AddLocation(IIdent ident, IIdentXRefLocation identXRefLocation)
        {
            var operationResult = new IdentCompatibleXRefOperationResult();

            // A null ident or a suspended adapter yields an empty result, never null, so callers
            // can always enumerate ExectutedOperations.
            if (ident == null || AreActionsDisabled) return operationResult;
            // The cache returns the same symbol instance for the same ident, so repeated adds for
            // one ident reach the adapted manager with one symbol object.
            var symbol = m_SymbolFactory.CreateFromIdent(ident);
            // identXRefLocation must be an XRefLocation; any other implementation makes this
            // explicit cast throw InvalidCastException.
            var locationOperationResult = AdaptedXRefLocationManagerInternal.AddLocation(
                symbol,
                (XRefLocation) identXRefLocation);
            operationResult.AddRange(locationOperationResult);
            return operationResult;
        }

        /// <summary>
        /// Gets all locations belong to given Ident
        /// </summary>
        /// <param name="ident">Ident for which the locations shoud be found</param>
        /// <returns>List of found locations</returns>
        public IEnumerable<IIdentXRefLocation> GetLocations(IIdent ident)
        {
            // This is an iterator, so the symbol lookup and a null ArgumentNullException happen on
            // the first MoveNext, not at the call. Querying also creates and caches a symbol for
            // an ident not seen before.
            IXRefSymbol symbol = m_SymbolFactory.CreateFromIdent(ident);
            foreach (XRefLocation location in AdaptedXRefLocationManagerInternal.GetLocations(symbol))
            {
                yield return location;
            }
        }

        /// <summary>
        /// Removes location for the given Ident from the XRefTable
        /// </summary>
        /// <param name="ident">Ident which should be removed</param>
        /// <param name="identXRefLocation">XRefLocation for the Ident</param>
        public IIdentCompatibleXRefOperationResult RemoveLocation(IIdent ident, IIdentXRefLocation identXRefLocation)
        {
            var operationResult = new IdentCompatibleXRefOperationResult();
            // Unlike AddLocation, a null ident is not filtered here. CreateFromIdent throws
            // ArgumentNullException for it, unless forwarding is suspended.
            if (AreActionsDisabled) return operationResult;
            var symbol = m_SymbolFactory.CreateFromIdent(ident);
            var locationOperationResult = AdaptedXRefLocationManagerInternal.RemoveLocation(
                symbol,
                (XRefLocation)identXRefLocation);
            operationResult.AddRange(locationOperationResult);
            return operationResult;
        }

        /// <summary>
        /// Removes the given Ident from the XRefTable.
        /// </summary>
        /// <param name="ident">Ident which should be removed</param>
        public IIdentCompatibleXRefOperationResult RemoveIdent(IIdent ident)
        {
            var operationResult = new IdentCompatibleXRefOperationResult();

            if (AreActionsDisabled ) return operationResult;

            // The symbol may be created here just so it can be removed.
            var symbol = m_SymbolFactory.CreateFromIdent(ident);
            var locationOperationResult = AdaptedXRefLocationManagerInternal.RemoveXRefSymbol(symbol);
            // Eviction comes after the adapted manager has removed the symbol, so a later call for
            // the same ident builds a fresh symbol. If RemoveXRefSymbol throws, the cache entry
            // stays.
            m_SymbolCache.RemoveSymbolFromCache(ident, symbol);
            
            operationResult.AddRange(locationOperationResult);
            return operationResult;
        }

        /// <summary>
        /// Handles new dependency of the given ident
        /// This method is needed for like symbol with changed struct
        /// </summary>
        /// <param name="ident">Ident for which the dependency have changed</param>
        /// <param name="newDependency">new Dependency of the Ident</param>
        public IIdentCompatibleXRefOperationResult HandleDependencyChanged(IIdent ident, IIdent newDependency)
        {
            // These calls are not gated by AreActionsDisabled, so they reach the adapted manager
            // even while forwarding is suspended. Both idents must be non-null.
            var identSymbol = m_SymbolFactory.CreateFromIdent(ident);
            var newDependencySymbol = m_SymbolFactory.CreateFromIdent(newDependency);
            var locationOperationResult = AdaptedXRefLocationManagerInternal.HandleDependencyChanged(
                identSymbol,
                newDependencySymbol);
            var result = new IdentCompatibleXRefOperationResult();
            result.AddRange(locationOperationResult);
            return result;
        }

        /// <summary>
        /// Handles deleted dependency of the given ident
        /// This method is needed for like symbol with changed struct
        /// </summary>
        /// <param name="ident">Ident for which the dependency have changed</param>
        /// <param name="dependency">Dependency of the Ident which is deleted</param>
        public IIdentCompatibleXRefOperationResult HandleDependencyDeleted(IIdent ident, IIdent dependency)
        {
            // As with HandleDependencyChanged, this runs regardless of suspension, and both idents
            // must be non-null.
            var identSymbol = m_SymbolFactory.CreateFromIdent(ident);
            var dependencySymbol = m_SymbolFactory.CreateFromIdent(dependency);
            var locationOperationResult = AdaptedXRefLocationManagerInternal.HandleDependencyDeleted(
                identSymbol,
                dependencySymbol);
            var result = new IdentCompatibleXRefOperationResult();
            result.AddRange(locationOperationResult);
            return result;
        }

        /// <summary>
        /// Gets all locations including all temporary locations.
        /// </summary>
        public IEnumerable<KeyValuePair<IIdent, IEnumerable<IIdentXRefLocation>>> GetAllXRefLocations()
        {
            // Every key from the adapted manager must be an ICompatibleXRefSymbol, or the cast in
            // the yield throws InvalidCastException. Values are converted lazily.
            foreach (var keyValuePair in AdaptedXRefLocationManagerInternal.GetAllXRefLocations())
            {
                yield return new KeyValuePair<IIdent, IEnumerable<IIdentXRefLocation>>(
                    ((ICompatibleXRefSymbol)keyValuePair.Key).Ident, Convert(keyValuePair.Value));
            }
        }

        /// <summary>
        /// Gets all locations which are stored in the PC station.
        /// </summary>
        public IEnumerable<KeyValuePair<IIdent, IEnumerable<IIdentXRefLocation>>> GetPersistentXRefLocations()
        {
            foreach (KeyValuePair<IXRefSymbol, IEnumerable<XRefLocation>> keyValuePair in
                AdaptedXRefLocationManagerInternal.GetPersistentXRefLocations())
            {
                yield return new KeyValuePair<IIdent, IEnumerable<IIdentXRefLocation>>(
                    ((ICompatibleXRefSymbol) keyValuePair.Key).Ident, Convert(keyValuePair.Value));
            }
        }

        /// <summary>
        /// This re-yields lazily, so the source sequence is enumerated again each time the returned
        /// sequence is enumerated.
        /// </summary>
        private IEnumerable<IIdentXRefLocation> Convert(IEnumerable<XRefLocation> xRefLocations)
        {
            foreach (var xRefLocation in xRefLocations)
            {
                yield return xRefLocation;
            }
        }

        /// <summary>
        /// Gets all locations belong to given Ident stored in the PC station.
        /// </summary>
        /// <param name="ident">Ident for which the locations shoud be found</param>
        /// <returns>List of found locations</returns>
        public IEnumerable<IIdentXRefLocation> GetPersistentLocations(IIdent ident)
        {
            IXRefSymbol symbol = m_SymbolFactory.CreateFromIdent(ident);
            foreach (XRefLocation location in AdaptedXRefLocationManagerInternal.GetPersistentLocations(symbol))
            {
                yield return location;
            }
        }

        /// <summary>
        /// Gets all locations belong to the given Ident in the given Network and block stored in the PC station
        /// </summary>
        /// <param name="ident">Ident for which the locations shoud be found.</param>
        /// <param name="netId">Network Identifier of the Ident for which the locations should be found.</param>
        /// <param name="uid">Block Identifier for the Ident for which the locations should be found.</param>
        /// <returns>List of found locations</returns>
        public IEnumerable<IIdentXRefLocation> GetPersistentLocationsWithNetIdUid(IIdent ident, int netId, int uid)
        {
            IXRefSymbol symbol = m_SymbolFactory.CreateFromIdent(ident);
            foreach (
                XRefLocation location in AdaptedXRefLocationManagerInternal.GetPersistentLocationsWithNetIdUid(symbol, netId, uid)
            )
            {
                yield return location;
            }
        }

        /// <summary>
        /// Gets all locations belong to the given Ident in the given Network.
        /// </summary>
        /// <param name="ident">Ident for which the locations shoud be found.</param>
        /// <param name="netId">Network Identifier of the Ident for which the locations should be found.</param>
        /// <returns>List of found locations</returns>
        public IEnumerable<IIdentXRefLocation> GetLocationsWithNetId(IIdent ident, int netId)
        {
            IXRefSymbol symbol = m_SymbolFactory.CreateFromIdent(ident);
            foreach (XRefLocation location in AdaptedXRefLocationManagerInternal.GetLocationsWithNetId(symbol, netId))
            {
                yield return location;
            }
        }

        /// <summary>
        /// Gets all locations belong to the given Ident in the given Network and block.
        /// </summary>
        /// <param name="ident">Ident for which the locations shoud be found.</param>
        /// <param name="netId">Network Identifier of the Ident for which the locations should be found.</param>
        /// <param name="uId">Block Identifier for the Ident for which the locations should be found.</param>
        /// <returns>List of found locations</returns>
        public IEnumerable<IIdentXRefLocation> GetLocationsWithNetIdUid(IIdent ident, int netId, int uId)
        {
            IXRefSymbol symbol = m_SymbolFactory.CreateFromIdent(ident);
            foreach (XRefLocation location in AdaptedXRefLocationManagerInternal.GetLocationsWithNetIdUid(symbol, netId, uId)
            )
            {
                yield return location;
            }
        }

        /// <summary>
        /// Resets the XRefLocationManager to a clean state e.g. without locations
        /// </summary>
        public void Reset()
        {
            // Only the adapted manager is reset. The symbol cache and the suspension counter keep
            // their state.
            this.AdaptedXRefLocationManagerInternal.Reset();
        }

        private readonly XRefSymbolFactory m_SymbolFactory;
        private readonly XRefSymbolCache m_SymbolCache;
        private int m_ActionDisabledCounter;
        #endregion
    }
}
