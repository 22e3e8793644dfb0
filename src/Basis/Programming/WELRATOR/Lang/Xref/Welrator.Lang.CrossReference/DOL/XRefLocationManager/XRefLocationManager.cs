/*
 * Keeps, for each cross-reference symbol, the locations recorded for it directly (persistent) and
 * the locations copied into it from symbols that list it in UsesAsDependency or UsesAsIndex
 * (propagated). AddLocation and RemoveLocation change one persistent location and then walk the
 * usage graph depth first, copying or deleting the transformed location in each reachable symbol.
 * HandleDependencyChanged and HandleDependencyDeleted replay a symbol's locations onto one added
 * or removed usage. All methods work on the single dictionary field, and the add, remove and
 * handle methods return an XRefOperationResult listing each Added or Removed location per symbol.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;
using Siemens.Welrator.Lang.SplContracts.DOLInternal.Attributes;
using Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager.CompatibilityApi;
using XRefLocationManagerInternal = Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;

namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager
{
    using ContractMap = IDictionary<XRefLocationManagerInternal.IXRefSymbol, XRefSymbolLocations>;

    /// <summary>
    /// This class is used to store and propagate references to their symbols
    /// </summary>
    [SplContractReference(ContractType = typeof(XRefLocationManagerInternal.IXRefSymbol), ContractChecksum = "96EC62893DFEB0F64E0B40B8ED407C94", ContractImplementationType = typeof(XRefSymbolBasedOnIdent))]
    [SplContractImplementation(ContractType = typeof(XRefLocationManagerInternal.IXRefLocationManager))]
    [SplContractImplementation(ContractType = typeof(XRefLocationManagerInternal.IXRefLocationManagerInternal))]
    internal class XRefLocationManager : XRefLocationManagerInternal.IXRefLocationManagerInternal
    {
        /// <summary>
        /// Maps each symbol to its persistent and propagated locations. Entries are created on
        /// demand by the add and propagate paths and dropped by the remove paths once both sets are
        /// empty. HandleDependencyChanged can leave entries whose sets are both empty when it
        /// returns early.
        /// </summary>
        ContractMap m_LocationCache = new PEDictionary<XRefLocationManagerInternal.IXRefSymbol, XRefSymbolLocations>();

        #region interface implementation

        /// <summary> <see cref="IXRefLocationManagerInternal.Reset"/></summary>
        public void Reset()
        {
            // A new dictionary is assigned instead of clearing the old one. An enumeration from
            // GetAllXRefLocations or GetPersistentXRefLocations that has already started keeps
            // walking the previous dictionary, because foreach reads the field only once.
            m_LocationCache = new PEDictionary<XRefLocationManagerInternal.IXRefSymbol, XRefSymbolLocations>();
        }

        /// <summary> <see cref="IXRefLocationManagerInternal.AddLocation"/></summary>
        public XRefLocationManagerInternal.IXRefOperationResult AddLocation(XRefLocationManagerInternal.IXRefSymbol xRefSymbol, XRefLocationManagerInternal.XRefLocation xRefLocation)
        {
            if (xRefSymbol == null)
                throw new ArgumentNullException("xRefSymbol");

            // The entry is created before the checks below, so it exists even when the call
            // changes nothing.
            if (!m_LocationCache.ContainsKey(xRefSymbol))
                m_LocationCache.Add(xRefSymbol, new XRefSymbolLocations());

            var locations = m_LocationCache[xRefSymbol];
            var result = new XRefOperationResult();

            // A location that already reached this symbol by propagation is not stored again as
            // persistent, and the empty result tells the caller nothing changed. This keeps the
            // rule, also kept by PropagateLocation, that a symbol does not hold one location as
            // both kinds.
            if (locations.PropagatedLocations.ContainsKey(xRefLocation))
                return result;

            // A false return from AddPersistentLocation ends the call with an empty result and
            // without propagating.
            if (!locations.AddPersistentLocation(xRefLocation))
                return result;

            // Propagation runs first, so the result lists the operations on symbols reached
            // through UsesAsDependency and UsesAsIndex before the Added operation for this symbol
            // itself.
            PropagateLocation(xRefSymbol, xRefLocation, result);

            result.AddXRefOperation(new XRefOperation(xRefSymbol, XRefLocationManagerInternal.XRefOperationKind.Added,
                                                      xRefLocation));
            return result;
        }

        /// <summary> <see cref="IXRefLocationManagerInternal.RemoveLocation"/></summary>
        public XRefLocationManagerInternal.IXRefOperationResult RemoveLocation(XRefLocationManagerInternal.IXRefSymbol xRefSymbol, XRefLocationManagerInternal.XRefLocation xRefLocation)
        {
            if (xRefSymbol == null)
                throw new ArgumentNullException("xRefSymbol");

            var result = new XRefOperationResult();

            if (!m_LocationCache.ContainsKey(xRefSymbol))
                return result;

            var locations = m_LocationCache[xRefSymbol];

            // If RemovePersistentLocation returns false, no other symbol is touched and the result
            // stays empty.
            if (!locations.RemovePersistentLocation(xRefLocation))
            {
                return result;
            }
            // Removes the transformed copies from the symbols reached through UsesAsDependency and
            // UsesAsIndex, recursing through their usages, before this symbol's Removed operation
            // is recorded. Each of those copies must exist, or InvalidOperationException is
            // thrown.
            RemovePropagatedLocations(xRefSymbol, xRefLocation, result);

            result.AddXRefOperation(new XRefOperation(xRefSymbol, XRefLocationManagerInternal.XRefOperationKind.Removed,
                                                      xRefLocation));

            // Drops the entry once it holds neither kind of location, so lookups and
            // GetAllXRefLocations no longer see the symbol.
            if (locations.PropagatedLocations.Count == 0 && !locations.PersistentLocations.Any())
                m_LocationCache.Remove(xRefSymbol);

            return result;
        }

        /// <summary> <see cref="IXRefLocationManagerInternal.GetLocations"/></summary>
        public IEnumerable<XRefLocationManagerInternal.XRefLocation> GetLocations(
            XRefLocationManagerInternal.IXRefSymbol xRefSymbol)
        {
            if (xRefSymbol == null)
                throw new ArgumentNullException("xRefSymbol");

            // Unknown symbols yield an empty sequence rather than null, as in all the lookup
            // methods below.
            if (m_LocationCache.ContainsKey(xRefSymbol))
                return m_LocationCache[xRefSymbol].AllLocations;
            return Enumerable.Empty<XRefLocationManagerInternal.XRefLocation>();
        }

        /// <summary> <see cref="IXRefLocationManagerInternal.RemoveXRefSymbol"/></summary>
        public XRefLocationManagerInternal.IXRefOperationResult RemoveXRefSymbol(XRefLocationManagerInternal.IXRefSymbol xRefSymbol)
        {
            if (xRefSymbol == null)
                throw new ArgumentNullException("xRefSymbol");

            var result = new XRefOperationResult();

            if (!m_LocationCache.ContainsKey(xRefSymbol))
                return result;

            var locations = m_LocationCache[xRefSymbol];
            // Only the symbol's persistent locations are pushed out of its usages. The removal
            // runs while the entry is still cached, and Removed operations are recorded only for
            // the usages, not for the symbol's own locations.
            RemovePropagatedLocations(xRefSymbol, locations.PersistentLocations, result);
            // The entry goes away together with any propagated locations it held.
            m_LocationCache.Remove(xRefSymbol);

            return result;
        }

        /// <summary> <see cref="IXRefLocationManagerInternal.GetLocationsWithNetIdUid"/></summary>
        public IEnumerable<XRefLocationManagerInternal.XRefLocation> GetLocationsWithNetIdUid(XRefLocationManagerInternal.IXRefSymbol xRefSymbol, int netId, int uid)
        {
            if (xRefSymbol == null)
                throw new ArgumentNullException("xRefSymbol");

            if (!m_LocationCache.ContainsKey(xRefSymbol))
                return Enumerable.Empty<XRefLocationManagerInternal.XRefLocation>();

            // Filtering by net id and uid is done by XRefSymbolLocations; this method only maps a
            // missing symbol to an empty sequence.
            return m_LocationCache[xRefSymbol].GetLocationsByNetIdUid(netId, uid);
        }

        /// <summary> <see cref="IXRefLocationManagerInternal.GetLocationsWithNetId"/></summary>
        public IEnumerable<XRefLocationManagerInternal.XRefLocation> GetLocationsWithNetId(XRefLocationManagerInternal.IXRefSymbol xRefSymbol, int netId)
        {
            if (xRefSymbol == null)
                throw new ArgumentNullException("xRefSymbol");

            if (!m_LocationCache.ContainsKey(xRefSymbol))
                return Enumerable.Empty<XRefLocationManagerInternal.XRefLocation>();

            return m_LocationCache[xRefSymbol].GetLocationsByNetId(netId);
        }

        /// <summary> <see cref="IXRefLocationManagerInternal.GetPersistentLocationsWithNetIdUid"/></summary>
        public IEnumerable<XRefLocationManagerInternal.XRefLocation> GetPersistentLocationsWithNetIdUid(XRefLocationManagerInternal.IXRefSymbol xRefSymbol, int netId, int uid)
        {
            if (xRefSymbol == null)
                throw new ArgumentNullException("xRefSymbol");

            if (!m_LocationCache.ContainsKey(xRefSymbol))
                return Enumerable.Empty<XRefLocationManagerInternal.XRefLocation>();

            return m_LocationCache[xRefSymbol].GetPersistentLocationsByNetIdUid(netId, uid);
        }

        /// <summary> <see cref="IXRefLocationManagerInternal.GetAllXRefLocations"/></summary>
        public IEnumerable<KeyValuePair<XRefLocationManagerInternal.IXRefSymbol, IEnumerable<XRefLocationManagerInternal.XRefLocation>>> GetAllXRefLocations()
        {
            // Deferred: nothing runs until the caller enumerates, and each cached symbol is then
            // yielded, including one whose location sets are both empty.
            foreach (var pair in m_LocationCache)
            {
                yield return
                    new KeyValuePair<XRefLocationManagerInternal.IXRefSymbol, IEnumerable<XRefLocationManagerInternal.XRefLocation>>(
                        pair.Key, pair.Value.AllLocations);
            }
        }

        /// <summary> <see cref="IXRefLocationManagerInternal.GetPersistentXRefLocations"/></summary>
        public IEnumerable<KeyValuePair<XRefLocationManagerInternal.IXRefSymbol, IEnumerable<XRefLocationManagerInternal.XRefLocation>>> GetPersistentXRefLocations()
        {
            foreach (var pair in m_LocationCache)
            {
                var locations = pair.Value.PersistentLocations;

                // Symbols that hold only propagated locations are skipped.
                if (locations.Any())
                {
                    yield return
                        new KeyValuePair<XRefLocationManagerInternal.IXRefSymbol, IEnumerable<XRefLocationManagerInternal.XRefLocation>>(
                            pair.Key, locations);
                }
            }
        }

        /// <summary> <see cref="IXRefLocationManagerInternal.GetPersistentLocations"/></summary>
        public IEnumerable<XRefLocationManagerInternal.XRefLocation> GetPersistentLocations(XRefLocationManagerInternal.IXRefSymbol xRefSymbol)
        {
            if (xRefSymbol == null)
                throw new ArgumentNullException("xRefSymbol");

            if (m_LocationCache.ContainsKey(xRefSymbol))
                return m_LocationCache[xRefSymbol].PersistentLocations;

            return Enumerable.Empty<XRefLocationManagerInternal.XRefLocation>();
        }

        /// <summary> <see cref="IXRefLocationManagerInternal.HandleDependencyChanged"/></summary>
        public XRefLocationManagerInternal.IXRefOperationResult HandleDependencyChanged(XRefLocationManagerInternal.IXRefSymbol symbol, XRefLocationManagerInternal.IXRefSymbol newDependency)
        {
            if (symbol == null)
                throw new ArgumentNullException("symbol");

            // The entry for symbol is needed by the indexer in the loop below. Both entries are
            // kept even when the method returns early.
            if (!m_LocationCache.ContainsKey(symbol))
                m_LocationCache.Add(symbol, new XRefSymbolLocations());

            if (!m_LocationCache.ContainsKey(newDependency))
                m_LocationCache.Add(newDependency, new XRefSymbolLocations());

            // persistent locations of new tables are locations of counters in the counter table
            // therefore we handle a dependency on an index table that has locations in us as the index, in
            // all other cases we have a dependency on a variable and that locations are just propagated
            Func<XRefLocation, XRefLocation> transform = null;

            // Index usage is checked first. A location sent to an index table keeps its fields but
            // gets AccessKind Index, while a dependency gets whatever the symbol's transformation
            // strategy produces. These are the same two transforms PropagateLocation applies.
            if (symbol.UsesAsIndex.Contains(newDependency))
                transform = CreateIndexLocationFromLocation;
            else if (symbol.UsesAsDependency.Contains(newDependency))
                transform = symbol.GetXRefPropagationTransformationStrategy().TransformXRef;

            var result = new XRefOperationResult();

            // In this scenario not both are true at the same time 
            // because of restrictions of PEP (for instance: it is not possible to
            // add a table as both an index- and dependency-usage) 
            if (transform == null)
                return result;

            // Propagation is limited to the new dependency. The one-element array lets the list
            // overload of PropagateLocation be reused, and that overload still recurses into the
            // dependency's own usages.
            var list = new[] { newDependency };

            // Each location in AllLocations of symbol is transformed and passed on separately, so
            // each one can produce its own Added operations.
            foreach (var location in m_LocationCache[symbol].AllLocations)
            {
                var transformedLocation = transform(location);

                PropagateLocation(list, transformedLocation, result);
            }

            return result;
        }

        /// <summary> <see cref="IXRefLocationManagerInternal.HandleDependencyDeleted"/></summary>
        public XRefLocationManagerInternal.IXRefOperationResult HandleDependencyDeleted(XRefLocationManagerInternal.IXRefSymbol superSymbol, XRefLocationManagerInternal.IXRefSymbol obsoleteSymbol)
        {
            if (superSymbol == null)
                throw new ArgumentNullException("superSymbol");

            if (obsoleteSymbol == null)
                throw new ArgumentNullException("obsoleteSymbol");

            var result = new XRefOperationResult();

            // There is nothing to undo when either side has no entry, and this check also keeps
            // the indexer in the loop below from being reached for a missing superSymbol.
            if (!m_LocationCache.ContainsKey(obsoleteSymbol))
                return result;

            if (!m_LocationCache.ContainsKey(superSymbol))
                return result;

            // persistent locations of new tables are locations of counters in the counter table
            // therefore we handle a dependency on an index table that has locations in us as the index, in
            // all other cases we have a dependency on a variable and that locations are just propagated
            Func<XRefLocation, XRefLocation> transform = null;

            if (superSymbol.UsesAsIndex.Contains(obsoleteSymbol))
                transform = CreateIndexLocationFromLocation;
            else if (superSymbol.UsesAsDependency.Contains(obsoleteSymbol))
                transform = superSymbol.GetXRefPropagationTransformationStrategy().TransformXRef;

            // In this scenario not both are true at the same time
            // because of restrictions in PEP (for example: it is not possible to
            // add a table as both an index- and dependency-usage)
            if (transform == null)
                return result;

            var list = new[] { obsoleteSymbol };

            // Uses the same transform choice as HandleDependencyChanged, so the removed value
            // matches the one that was propagated. RemovePropagatedLocation throws
            // InvalidOperationException if obsoleteSymbol does not hold it.
            foreach (var location in m_LocationCache[superSymbol].AllLocations)
            {
                var transformedLocation = transform(location);

                RemovePropagatedLocation(list, transformedLocation, result);
            }

            return result;
        }

        #endregion interface implementation

        #region private functions

        /// <summary>
        /// Pushes one location of xRefSymbol to the symbols it uses. Dependencies get the
        /// strategy's TransformXRef result, and index tables get the Index form from
        /// CreateIndexLocationFromLocation. Both transforms are computed even when the matching
        /// usage list is empty.
        /// </summary>
        private void PropagateLocation(XRefLocationManagerInternal.IXRefSymbol xRefSymbol,
            XRefLocationManagerInternal.XRefLocation xRefLocation, XRefOperationResult result)
        {
            // locations are normally only propagate to dependancies
            PropagateLocation(xRefSymbol.UsesAsDependency, xRefSymbol.GetXRefPropagationTransformationStrategy().TransformXRef(xRefLocation), result);
            // however index - locations are propagated as dependancy - locations too, but with some additional information 
            // we have to propage both.
            PropagateLocation(xRefSymbol.UsesAsIndex, CreateIndexLocationFromLocation(xRefLocation), result);
        }

        private void PropagateLocation(IEnumerable<XRefLocationManagerInternal.IXRefSymbol> symbols,
            XRefLocationManagerInternal.XRefLocation transformed, XRefOperationResult result)
        {
            foreach (var symbol in symbols)
            {
                if (!m_LocationCache.ContainsKey(symbol))
                    m_LocationCache.Add(symbol, new XRefSymbolLocations());

                var xRefLocations = m_LocationCache[symbol];

                // If the target stores this value as persistent, it is converted to propagated
                // instead of being held twice. No operation is recorded, because the target still
                // holds the location, and this branch does not recurse further.
                if (xRefLocations.RemovePersistentLocation(transformed))
                {
                    // A failure here means the value was both persistent and propagated on the
                    // target, which the class does not allow, so it is treated as an inconsistent
                    // cache.
                    if (!xRefLocations.AddPropagatedLocation(transformed))
                        throw new InvalidOperationException(
                            "When a persistent location exists for node we should not have a propagated one too");
                }
                else
                {
                    // Depth first: the target's own usages receive the value, transformed by the
                    // target's strategy, before the target records it, so deeper Added operations
                    // come first. The recursion runs even when the target already holds the value
                    // as propagated.
                    PropagateLocation(symbol, transformed, result);

                    // Added is reported only when the value is new to the target. A second path to
                    // the same target through another usage adds nothing.
                    if (xRefLocations.AddPropagatedLocation(transformed))
                        result.AddXRefOperation(new XRefOperation(symbol,
                            XRefLocationManagerInternal.XRefOperationKind.Added, transformed));
                }
            }
        }

        /// <summary>
        /// Undoes PropagateLocation for one location, computing the same two transforms so the
        /// removed values equal the ones that were added.
        /// </summary>
        private void RemovePropagatedLocations(XRefLocationManagerInternal.IXRefSymbol xRefSymbol,
            XRefLocationManagerInternal.XRefLocation xRefLocation, XRefOperationResult result)
        {
            RemovePropagatedLocation(xRefSymbol.UsesAsDependency,
                                     xRefSymbol.GetXRefPropagationTransformationStrategy().TransformXRef(xRefLocation), result);
            RemovePropagatedLocation(xRefSymbol.UsesAsIndex, CreateIndexLocationFromLocation(xRefLocation), result);
        }

        private void RemovePropagatedLocation(IEnumerable<XRefLocationManagerInternal.IXRefSymbol> symbols,
            XRefLocationManagerInternal.XRefLocation transformed, XRefOperationResult result)
        {
            foreach (var symbol in symbols)
            {
                // The target must have an entry. It is fetched before the recursion and used
                // afterwards for the removal and the empty check.
                var xRefLocations = m_LocationCache[symbol];

                // The target's usages are cleaned first, using the target's own transforms, and
                // then the target itself. This mirrors the depth-first add.
                RemovePropagatedLocations(symbol, transformed, result);

                // Every target is expected to hold the value as propagated. A missing one means
                // the cache and the usage lists disagree, and the method throws instead of
                // continuing.
                if (!xRefLocations.RemovePropagatedLocation(transformed))
                    throw new InvalidOperationException(String.Format("inconsistent XRef Cache for symbol {0}", symbol));

                result.AddXRefOperation(new XRefOperation(symbol, XRefLocationManagerInternal.XRefOperationKind.Removed,
                                                          transformed));

                if (xRefLocations.PropagatedLocations.Count == 0 && !xRefLocations.PersistentLocations.Any())
                    m_LocationCache.Remove(symbol);
            }
        }

        /// <summary>
        /// Batch form used by RemoveXRefSymbol and by its own recursion. Each location set is
        /// transformed once per usage kind into a hash set, which also folds locations that
        /// transform to the same value into one.
        /// </summary>
        private void RemovePropagatedLocations(XRefLocationManagerInternal.IXRefSymbol xRefSymbol,
            IEnumerable<XRefLocationManagerInternal.XRefLocation> xRefLocations, XRefOperationResult result)
        {
            PEHashSet<XRefLocationManagerInternal.XRefLocation> transformedLocations = null;

            foreach (var successor in xRefSymbol.UsesAsDependency)
            {
                // The set is built only when at least one dependency exists, and is then shared by
                // all dependencies of xRefSymbol. Example: three locations and two dependencies
                // lead to three TransformXRef calls, not six.
                if (transformedLocations == null)
                {
                    var xRefLocationStrategy = xRefSymbol.GetXRefPropagationTransformationStrategy();
                    transformedLocations = new PEHashSet<XRefLocationManagerInternal.XRefLocation>();
                    foreach (var transformedLocation in xRefLocations.Select(xRefLocationStrategy.TransformXRef))
                        transformedLocations.Add(transformedLocation);
                }

                // Unlike the single-location overload, each successor's own copies are removed
                // before recursing into its usages.
                var locations = m_LocationCache[successor];

                foreach (var location in transformedLocations)
                {
                    if (!locations.RemovePropagatedLocation(location))
                        throw new InvalidOperationException(String.Format("inconsistent XRef Cache for symbol {0}", successor));

                    result.AddXRefOperation(new XRefOperation(successor, XRefLocationManagerInternal.XRefOperationKind.Removed,
                                                              location));
                }

                // The recursion receives the already transformed set, and the successor applies
                // its own transforms to it for the next level.
                RemovePropagatedLocations(successor, transformedLocations, result);

                if (locations.PropagatedLocations.Count == 0 && !locations.PersistentLocations.Any())
                    m_LocationCache.Remove(successor);
            }

            // Reset so that the index pass builds its own set from the original, untransformed
            // locations with CreateIndexLocationFromLocation.
            transformedLocations = null;

            foreach (var successor in xRefSymbol.UsesAsIndex)
            {
                if (transformedLocations == null)
                {
                    transformedLocations = new PEHashSet<XRefLocationManagerInternal.XRefLocation>();
                    foreach (var transformedLocation in xRefLocations.Select(CreateIndexLocationFromLocation))
                        transformedLocations.Add(transformedLocation);
                }

                var locations = m_LocationCache[successor];

                foreach (var location in transformedLocations)
                {
                    if (!locations.RemovePropagatedLocation(location))
                        throw new InvalidOperationException(String.Format("inconsistent XRef Cache for symbol {0}", successor));

                    result.AddXRefOperation(new XRefOperation(successor, XRefLocationManagerInternal.XRefOperationKind.Removed,
                                                              location));
                }

                RemovePropagatedLocations(successor, transformedLocations, result);

                if (locations.PropagatedLocations.Count == 0 && !locations.PersistentLocations.Any())
                    m_LocationCache.Remove(successor);
            }
        }

        /// <summary>
        /// Produces the Index form of a location. A location that is already Index is returned as
        /// is; any other is copied field by field with AccessKind set to Index. Applying it to its
        /// own output returns that output unchanged.
        /// </summary>
        private XRefLocationManagerInternal.XRefLocation CreateIndexLocationFromLocation(
            XRefLocationManagerInternal.XRefLocation originalLocation)
        {
            if (originalLocation.AccessKind == XRefLocationManagerInternal.XRefAccessKind.Index)
                return originalLocation;

            return new XRefLocationManagerInternal.XRefLocation(XRefLocationManagerInternal.XRefAccessKind.Index,
                                                                originalLocation.LineNo,
                                                                originalLocation.Name, originalLocation.NetID,
                                                                originalLocation.OperationID,
                                                                originalLocation.UID,
                                                                originalLocation.XRefHidden);
        }

        #endregion
    }
}
