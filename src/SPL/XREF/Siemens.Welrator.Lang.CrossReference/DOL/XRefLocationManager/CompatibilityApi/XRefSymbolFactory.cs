namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager.CompatibilityApi
{
    using System;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
    using Siemens.Welrator.Lang.SplContracts.DOLInternal.Attributes;

    /// <summary>
    /// XRefSymbolFactory acts as a factory to create xref symbols for idents
    /// </summary>
    [SplContract(ContractFile = @"src\SPL\XREF\Siemens.Welrator.Lang.CrossReference\DOL\XRefLocationManager\CompatibilityApi\Contracts\Contract_XRefSymbolFactory.xml")]
    [SplContractImplementation(ContractType = typeof(XRefSymbolFactory))]
    [SplContractReference(ContractType = typeof(XRefSymbolCache), ContractChecksum = "3596DDA8A6ECD97C9A66ECB2B5E83CFE", ContractImplementationType = typeof(XRefSymbolCache))]
    internal class XRefSymbolFactory
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="symbolCache">Cache in which the created xref symbols are stored</param>
        internal XRefSymbolFactory(XRefSymbolCache symbolCache)
        {
            // The cache is required because every created symbol is stored in it.
            if (symbolCache == null) throw new ArgumentNullException(nameof(symbolCache));
            this.m_XRefSymbolCache = symbolCache;
        }

        /// <summary>
        /// Creates an Xreference Symbol based on the given ident from the ident manager.
        /// </summary>
        /// <param name="ident">An ident from the ident manager.</param>
        /// <returns>Xreference symbol</returns>
        internal ICompatibleXRefSymbol CreateFromIdent(IIdent ident)
        {
            if (ident == null) throw new ArgumentNullException(nameof(ident));
            ICompatibleXRefSymbol symbol;
            // A cache hit returns the existing instance. This one-symbol-per-ident rule is what
            // UsedBy's Contains checks rely on.
            if (m_XRefSymbolCache.TryGetXRefSymbolByIdent(ident, out symbol)) return symbol;
            var identDependencyInfo = ident as IIdentDependencyInfo;
            // This is checked only on a cache miss, so an ident already cached is never checked
            // again.
            if (!(ident is IIdentDependencyInfo)) throw new InvalidOperationException("Given ident does not implement interface IIdentDependencyInfo");
            symbol = new XRefSymbolBasedOnIdent(identDependencyInfo, this);
            // The new symbol is cached before it is returned, so the next call for this ident
            // returns this same instance.
            m_XRefSymbolCache.AddSymbolToCache(ident, symbol);
            return symbol;
        }

        private XRefSymbolCache m_XRefSymbolCache;
    }
}
