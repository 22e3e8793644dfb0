/*
 * Stores the locations of one cross-reference symbol in two separate stores, persistent and
 * propagated. Each store is mirrored by a NetID-to-UID-to-set index for fast lookup. Persistent
 * locations form a plain set, while propagated locations carry a count of how many times they were
 * added. As a result, a location propagated along several paths stays stored until each of those
 * paths has removed it. The add and remove methods keep each store and its index in step, and the
 * lookup methods read the indexes, yielding persistent entries before propagated ones.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;
namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager
{
    internal class XRefSymbolLocations
    {
        /// <summary>
        /// persistent locations of the current xref symbol
        /// </summary>
        private readonly PEHashSet<XRefLocation> m_PersistentLocations;
        /// <summary>
        /// propagated locations of the current xref symbol
        /// xref locations can be propagated multiple times through accesses and operations
        /// on accesses that a shared between xref symbols:
        /// e.g.,
        /// State := Continue & ([NotInit := TRUE] # True);
        /// Possibly, "State :=..." should be traced to each element in "[NotInit := TRUE]", and hence "State" will have multiple XRefLocation,
        /// which are all pointed to the same source access.
        /// </summary>
        private readonly PEDictionary<XRefLocation, int> m_PropagatedLocations;
        /// <summary>
        /// persistent locations optimized for quick lookup
        /// </summary>
        private readonly PEDictionary<int, PEDictionary<int, PEHashSet<XRefLocation>>> m_PersistentNetIdLocations;
        /// <summary>
        /// propagated locations optimized for quick lookup
        /// </summary>
        private readonly PEDictionary<int, PEDictionary<int, PEHashSet<XRefLocation>>> m_PropagatedNetIdLocations;

        public XRefSymbolLocations()
        {
            m_PersistentLocations = new PEHashSet<XRefLocation>();
            m_PropagatedLocations = new PEDictionary<XRefLocation, int>();
            m_PersistentNetIdLocations = new PEDictionary<int, PEDictionary<int, PEHashSet<XRefLocation>>>();
            m_PropagatedNetIdLocations = new PEDictionary<int, PEDictionary<int, PEHashSet<XRefLocation>>>();
        }

        /// <summary>
        /// Both properties hand out the underlying collections directly, so callers see later
        /// additions and removals.
        /// </summary>
        public IEnumerable<XRefLocation> PersistentLocations { get { return m_PersistentLocations; } }
        public IReadOnlyDictionary<XRefLocation, int> PropagatedLocations { get { return m_PropagatedLocations; } }
        public IEnumerable<XRefLocation> AllLocations
        {
            get
            {
                // Lazily yields persistent locations first and then each propagated location once,
                // whatever its count. A location held in both stores therefore appears twice.
                foreach (var item in m_PersistentLocations)
                {
                    yield return item;
                }

                foreach (var item in m_PropagatedLocations)
                {
                    yield return item.Key;
                }
            }
        }

        public bool AddPersistentLocation(XRefLocation location)
        {
            // A location that is already present returns false before the index is touched, so the
            // index is updated only for new entries.
            if (!m_PersistentLocations.Add(location))
            {
                return false;
            }

            // The NetID and UID levels are created on demand. RemovePersistentLocation relies on
            // them existing for every stored location.
            if (!m_PersistentNetIdLocations.ContainsKey(location.NetID))
            {
                m_PersistentNetIdLocations.Add(location.NetID, new PEDictionary<int, PEHashSet<XRefLocation>>());
            }

            if (!m_PersistentNetIdLocations[location.NetID].ContainsKey(location.UID))
            {
                m_PersistentNetIdLocations[location.NetID].Add(location.UID, new PEHashSet<XRefLocation>());
            }

            m_PersistentNetIdLocations[location.NetID][location.UID].Add(location);

            return true;
        }

        public bool RemovePersistentLocation(XRefLocation location)
        {
            if (!m_PersistentLocations.Remove(location))
            {
                return false;
            }

            // Direct indexing works because AddPersistentLocation created both levels for this
            // location. An emptied UID set and its NetID entry are left in place.
            m_PersistentNetIdLocations[location.NetID][location.UID].Remove(location);

            return true;
        }

        public bool AddPropagatedLocation(XRefLocation location)
        {
            // A repeat add only raises the count and returns false. For example, adding the same
            // location twice returns true and then false and leaves a count of 2.
            if (m_PropagatedLocations.ContainsKey(location))
            {
                m_PropagatedLocations[location]++;
                return false;
            }

            // Only the first add places the location into the index.
            m_PropagatedLocations.Add(location, 1);

            if (!m_PropagatedNetIdLocations.ContainsKey(location.NetID))
            {
                m_PropagatedNetIdLocations.Add(location.NetID, new PEDictionary<int, PEHashSet<XRefLocation>>());
            }

            if (!m_PropagatedNetIdLocations[location.NetID].ContainsKey(location.UID))
            {
                m_PropagatedNetIdLocations[location.NetID].Add(location.UID, new PEHashSet<XRefLocation>());
            }

            m_PropagatedNetIdLocations[location.NetID][location.UID].Add(location);

            return true;
        }

        public bool RemovePropagatedLocation(XRefLocation location)
        {
            if (!m_PropagatedLocations.ContainsKey(location))
            {
                return false;
            }

            // Returns true whenever the location was present, even if it stays stored. With a
            // count of 2, one removal leaves a count of 1 and the location is still listed.
            m_PropagatedLocations[location]--;

            // When the count reaches zero, the location leaves both the counter map and the index,
            // so lookups stop returning it.
            if (m_PropagatedLocations[location] == 0)
            {
                m_PropagatedLocations.Remove(location);
                m_PropagatedNetIdLocations[location.NetID][location.UID].Remove(location);
            }

            return true;
        }

        //Look-up operations using more specific information such as NetID and UID to reduce the cost of
        //lookup to linear/contant time in the most cases

        public IEnumerable<XRefLocation> GetLocationsByNetId(int netId)
        {
            // Walks every UID bucket under the NetID in the persistent index and then in the
            // propagated index. An unknown NetID yields nothing.
            if (m_PersistentNetIdLocations.ContainsKey(netId))
            {
                foreach (var pair in m_PersistentNetIdLocations[netId])
                {
                    foreach (var item in pair.Value)
                    {
                        yield return item;
                    }
                }
            }

            if (m_PropagatedNetIdLocations.ContainsKey(netId))
            {
                foreach (var pair in m_PropagatedNetIdLocations[netId])
                {
                    foreach (var item in pair.Value)
                    {
                        yield return item;
                    }
                }
            }
        }

        public IEnumerable<XRefLocation> GetLocationsByNetIdUid(int netId, int uid)
        {
            // Two dictionary lookups per store reach a single UID bucket, and the persistent store
            // is read before the propagated one.
            if (m_PersistentNetIdLocations.ContainsKey(netId))
            {
                var uid2Locations = m_PersistentNetIdLocations[netId];

                if (uid2Locations.ContainsKey(uid))
                {
                    foreach (var item in uid2Locations[uid])
                    {
                        yield return item;
                    }
                }
            }

            if (m_PropagatedNetIdLocations.ContainsKey(netId))
            {
                var uid2Locations = m_PropagatedNetIdLocations[netId];

                if (uid2Locations.ContainsKey(uid))
                {
                    foreach (var item in uid2Locations[uid])
                    {
                        yield return item;
                    }
                }
            }
        }

        public IEnumerable<XRefLocation> GetPersistentLocationsByNetIdUid(int netId, int uid)
        {
            // Performs the same lookup as GetLocationsByNetIdUid but reads only the persistent
            // index, so propagated locations are never returned.
            if (m_PersistentNetIdLocations.ContainsKey(netId))
            {
                var uid2Locations = m_PersistentNetIdLocations[netId];

                if (uid2Locations.ContainsKey(uid))
                {
                    foreach (var item in uid2Locations[uid])
                    {
                        yield return item;
                    }
                }
            }
        }
    }
}
