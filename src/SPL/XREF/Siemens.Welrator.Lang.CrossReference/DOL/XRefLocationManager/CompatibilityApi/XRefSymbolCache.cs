namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager.CompatibilityApi
{
    using System;
    using System.Collections.Generic;

    using Siemens.Automation.Basics.Collections.Generic;

    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.SplContracts.DOLInternal.Attributes;

    /// <summary>
    /// XRefSymbolCache stores all symbols created by the XRefSymbolFactory in a cache.
    /// </summary>
    [SplContract(ContractFile = @"src\SPL\XREF\Siemens.Welrator.Lang.CrossReference\DOL\XRefLocationManager\CompatibilityApi\Contracts\Contract_XRefSymbolCache.xml")]
    [SplContractImplementation(ContractType = typeof(XRefSymbolCache))]
    internal class XRefSymbolCache
    {
        /// <summary>
        /// Constructor
        /// </summary>
        internal XRefSymbolCache()
        {
            // Holds at most one symbol per ident key.
            m_XRefSymbolCacheByIdent = new PEDictionary<IIdent, ICompatibleXRefSymbol>();
        }
        /// <summary>
        /// Tries to get the cached xref symbol of the given ident.
        /// </summary>
        /// <param name="ident">Ident to identify the xref symbol in the cache</param>
        /// <param name="symbol">The cached xref symbol if found</param>
        /// <returns>TRUE if a symbol is cached for the ident</returns>
        internal bool TryGetXRefSymbolByIdent(IIdent ident, out ICompatibleXRefSymbol symbol)
        {
            if (ident == null) throw new ArgumentNullException(nameof(ident));
            // A null ident throws instead of returning false.
            return m_XRefSymbolCacheByIdent.TryGetValue(ident, out symbol);
        }

        /// <summary>
        /// Adds a new xref symbol to the symbol cache
        /// </summary>
        /// <param name="ident">Ident to identfy the xref symbol in the cache</param>
        /// <param name="symbol">The xref symbol</param>
        internal void AddSymbolToCache(IIdent ident, ICompatibleXRefSymbol symbol)
        {
            if (ident == null) throw new ArgumentNullException(nameof(ident));
            if (symbol == null) throw new ArgumentNullException(nameof(symbol));

            // Add throws if the ident is already cached, so callers must check
            // TryGetXRefSymbolByIdent first, as the factory does.
            m_XRefSymbolCacheByIdent.Add(ident, symbol);
        }

        /// <summary>
        /// Removes a symbol form the cache if it is no longer needed
        /// </summary>
        /// <param name="ident">Ident to find the symbol in the cache</param>
        /// <param name="symbol"> Associated xref symbol</param>
        internal void RemoveSymbolFromCache(IIdent ident, ICompatibleXRefSymbol symbol)
        {
            // Both arguments must be non-null, although only the ident is used to find the entry.
            if (ident == null) throw new ArgumentNullException(nameof(ident));
            if (symbol == null) throw new ArgumentNullException(nameof(symbol));

            // Removal is by ident alone; the symbol argument is not compared with the stored one.
            // An ident that is not cached is ignored.
            m_XRefSymbolCacheByIdent.Remove(ident);
        }

        private IDictionary<IIdent, ICompatibleXRefSymbol> m_XRefSymbolCacheByIdent;
    }
}
