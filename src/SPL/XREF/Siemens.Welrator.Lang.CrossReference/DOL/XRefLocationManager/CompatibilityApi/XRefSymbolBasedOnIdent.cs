namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager.CompatibilityApi
{
    using System.Collections.Generic;
    using System;
    using System.Diagnostics;
    using System.Linq;
    using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
    using Siemens.Welrator.Lang.SplContracts.DOLInternal.Attributes;

    /// <summary>
    /// Symbol of the cross reference manager.
    /// Wraps an ident form the ident manager and represents it as symbol and adds additional functionality.
    /// </summary>
    [DebuggerDisplay("[Ident] {Ident}")]
    [SplContractImplementation(ContractType = typeof(IXRefSymbol))]
    [SplContractImplementation(ContractType = typeof(ICompatibleXRefSymbol))]
    internal class XRefSymbolBasedOnIdent : ICompatibleXRefSymbol, IXRefSymbol
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ident"> identifier which is wrapped in the symbol</param>
        /// <param name="factory">factory used to create the symbols of related idents</param>
        internal XRefSymbolBasedOnIdent(IIdentDependencyInfo ident, XRefSymbolFactory factory)
        {
            // Both arguments are required; every property dereferences them without further
            // checks.
            if (ident == null) throw new ArgumentNullException(nameof(ident));
            if (factory == null) throw new ArgumentNullException(nameof(factory));
            m_Ident = ident;
            m_SymbolFactory = factory;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Unique ident identifier 
        /// </summary>
        public int Id => m_Ident.RefId;

        /// <summary>
        /// Ident of the xref Symbol
        /// </summary>
        public IIdent Ident => m_Ident as IIdent;

        /// <summary>
        /// Gets all symbols using this symbol as their dependency or index
        /// </summary>
        public IEnumerable<IXRefSymbol> UsedBy
        {
            get
            {
                // UsedBy is an iterator, so the dependent idents are queried again on every
                // enumeration.
                IList<IIdent> idents = m_Ident.GetIdentsDependingOnThisIdent();
                foreach (IIdent ident in idents)
                {
                    // Null entries are skipped because CreateFromIdent throws
                    // ArgumentNullException on null.
                    if (ident != null)
                    {
                        var usedBy = m_SymbolFactory.CreateFromIdent(ident);
                        // A dependent ident is yielded only if its own symbol lists this symbol
                        // back. Contains uses reference equality here, which matches only because
                        // the factory cache returns one instance per ident; a symbol from another
                        // cache never matches.
                        if (usedBy.UsesAsIndex.Contains(this) || usedBy.UsesAsDependency.Contains(this))
                        {
                            yield return usedBy;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// All symbols which are used by this structure symbola as dependency symbol
        /// </summary>
        public IEnumerable<IXRefSymbol> UsesAsDependency
        {
            get
            {
                // these idents have dependency symbols
                if (m_Ident is IAlarm || m_Ident is IAddress || m_Ident is IBlockAccess || m_Ident is IIndirectDBAccess
                    || m_Ident is IReferenceOperand || m_Ident is IStructuredTagAccess)
                {
                    // Only these ident kinds report direct dependencies; every other kind has
                    // none.
                    IList<IIdent> idents = m_Ident.GetIdentsThisIdentUsesAsDirectDependency();
                    // The query is deferred, so symbols are created and cached only when the
                    // sequence is enumerated.
                    return idents.Where(i => i != null).Select(i => m_SymbolFactory.CreateFromIdent(i));
                }
                return Enumerable.Empty<IXRefSymbol>();
            }
        }

        /// <summary>
        /// All symbols which are used by this structure symbola as index symbol
        /// </summary>
        public IEnumerable<IXRefSymbol> UsesAsIndex
        {
            get
            {
                // idents which have index symbols
                if (m_Ident is IWelratorStorage)
                {
                    // Only IWelratorStorage idents have index dependencies; all others return an
                    // empty sequence.
                    IList<IIdent> idents = m_Ident.GetIdentsThisIdentUsesAsIndexDependency();
                    return idents.Where(i => i != null).Select(i => m_SymbolFactory.CreateFromIdent(i));
                }
                return Enumerable.Empty<IXRefSymbol>();
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// returns the transformation strategy for the symbol to progate its locations to other refereces
        /// </summary>
        /// <returns>transformation strategy of the symbol</returns>
        public IXRefPropagationTransformationStrategy GetXRefPropagationTransformationStrategy()
        {
            // Order matters: an ident that is both IReferenceOperand and IStructuredTagAccess gets
            // the create-ref strategy. A new strategy instance is returned on every call.
            if (m_Ident is IReferenceOperand)
            {
                return new XRefPropagationTransformationCreateRefStrategy();
            }
            if (m_Ident is IStructuredTagAccess)
            {
                return new XRefPropagationTransformationHideStrategy();
            }
            return new XRefPropagationTransformationForwardStrategy();
        }

        #endregion

        #region Fields

        private readonly IIdentDependencyInfo m_Ident;
        private readonly XRefSymbolFactory m_SymbolFactory;

        #endregion
    }
}
