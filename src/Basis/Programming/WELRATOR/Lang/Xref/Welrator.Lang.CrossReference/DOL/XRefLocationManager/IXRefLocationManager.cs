/*
 * Declares the symbol-based location store. Locations are added and removed per symbol, the store
 * reacts when a dependency of a symbol changes or is deleted, and locations are read back for one
 * symbol or all symbols. Each read has a persistent variant. Each change returns an
 * IXRefOperationResult listing the operations it executed.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager
{
    /// <summary>
    /// Stores the locations of symbols and propagates them along the symbols' dependencies
    /// </summary>
    public interface IXRefLocationManager
    {
        /// <summary>
        /// The result can hold operations on symbols other than the one passed in, since each
        /// operation names its own symbol.
        /// </summary>
        IXRefOperationResult AddLocation(IXRefSymbol xRefSymbol, XRefLocation xRefLocation);
        IXRefOperationResult RemoveLocation(IXRefSymbol xRefSymbol, XRefLocation xRefLocation);
        IXRefOperationResult RemoveXRefSymbol(IXRefSymbol xRefSymbol);
        /// <summary>
        /// The symbol is the one whose dependency is replaced by newDependency.
        /// </summary>
        IXRefOperationResult HandleDependencyChanged(IXRefSymbol symbol, IXRefSymbol newDependency);
        IXRefOperationResult HandleDependencyDeleted(IXRefSymbol superSymbol, IXRefSymbol obsoleteSymbol);
        IEnumerable<XRefLocation> GetLocations(IXRefSymbol xRefSymbol);
        IEnumerable<XRefLocation> GetPersistentLocations(IXRefSymbol xRefSymbol);
        IEnumerable<KeyValuePair<IXRefSymbol, IEnumerable<XRefLocation>>> GetAllXRefLocations();
        IEnumerable<KeyValuePair<IXRefSymbol, IEnumerable<XRefLocation>>> GetPersistentXRefLocations();
    }
}
