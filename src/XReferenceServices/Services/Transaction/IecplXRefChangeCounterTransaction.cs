using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using System.Collections.Concurrent;

namespace Siemens.Welrator.Lang.CrossReference.Services.Transaction
{
    /// <summary>
    /// Transaction to handle incrementing project XRef change counters.
    /// </summary>
    internal class IecplXRefChangeCounterTransaction
    {
        /// <summary>
        /// Both values come from nameof, so renaming the interface or property changes these
        /// strings.
        /// </summary>
        public const string XRefChangeCounterAttributeSet = nameof(IGeneralBlockSourceData);
        public const string XRefChangeCounterAttributeName = nameof(IGeneralBlockSourceData.XRefChangeCounter);

        /// <summary>
        /// Concurrent mapping table containing all ICoreObject that need to be incremented by a certain count
        /// </summary>
        protected ConcurrentDictionary<ICoreObject, int> m_ChangeCounterMapping = new ConcurrentDictionary<ICoreObject, int>();

        /// <summary>
        /// Enqueue an ICoreObject for counter increment by 1
        /// </summary>
        /// <param name="coreObject">The object that should be incremented by 1</param>
        public void IncrementChangeCounter(ICoreObject coreObject)
        {
            // The first request stores 1, and each further one adds 1. Three calls for one object
            // before Commit give a single increment of 3.
            m_ChangeCounterMapping.AddOrUpdate(coreObject, 1, (coreObj, count) => count + 1);
        }

        /// <summary>
        /// Commits the collected XRef change counter increment operations
        /// </summary>
        public void Commit()
        {
            // The lock serializes commits only; IncrementChangeCounter does not take it.
            // Increments arriving during a commit stay queued if the enumeration has already
            // passed their key.
            lock(m_ChangeCounterMapping) {
                if (m_ChangeCounterMapping.Count == 0)
                {
                    return;
                }
                try
                {
                    foreach (var mapping in m_ChangeCounterMapping)
                    {
                        ICoreObject coreObject = mapping.Key;
                        int count;
                        // TryRemove takes the count current at removal, so increments made between
                        // enumeration and removal are included.
                        if (m_ChangeCounterMapping.TryRemove(coreObject, out count))
                            IecplXRefChangeCounterTransaction.IncrementXRefChangeCounter(coreObject, count);
                    }
                } catch
                {
                    // NOTE: the mapping will be cleared if exceptions have been thrown to prevent any further commits from failing
                    m_ChangeCounterMapping.Clear();
                    // Clearing drops every pending increment. Counters already incremented earlier
                    // in this commit keep their new values.
                    throw;
                }
            }
        }

        /// <summary>
        /// Static utility method to increment the change counter of a given object
        /// </summary>
        /// <param name="coreObject">The object that should be incremented</param>
        protected static void IncrementXRefChangeCounter(ICoreObject coreObject, int delta)
        {
            // Counts for deleted or deleting objects have already been removed from the mapping,
            // so they are discarded.
            if (coreObject.IsDeleted || coreObject.IsDeleting) {
                return;
            }
            var attributeSet = GetGeneralBlockSourceDataAttributeSet(coreObject);
            // Unchecked addition wraps around at the maximum instead of throwing, even in a
            // checked build.
            unchecked
            {
                attributeSet.XRefChangeCounter = attributeSet.XRefChangeCounter + delta;
            }
        }

        /// <summary>
        /// Static utility method to get the attribute set for a given <see cref="ICoreObject"/>
        /// </summary>
        /// <param name="coreObject">The core object</param>
        /// <returns>The attribute set for the given core object</returns>
        protected static IGeneralBlockSourceData GetGeneralBlockSourceDataAttributeSet(ICoreObject coreObject)
        {
            // The cast requires that the object carries this attribute set.
            return ((IGeneralBlockSourceData)coreObject.GetAttributeSet(typeof(IGeneralBlockSourceData)));
        }
    }
}
