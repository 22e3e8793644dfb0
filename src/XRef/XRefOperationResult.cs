/*
 * Collects cross-reference operations in insertion order and exposes them for enumeration.
 * Operations from another result can be merged in through AddRange.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;
namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager
{
    internal class XRefOperationResult : IXRefOperationResult
    {
        private IList<IXRefOperation> m_Operations;

        internal XRefOperationResult()
        {
            m_Operations = new List<IXRefOperation>();
        }

        internal void AddXRefOperation(IXRefOperation operation)
        {
            // Null operations are dropped silently, while duplicates are kept.
            if (operation == null)
            {
                return;
            }

            m_Operations.Add(operation);
        }

        internal void AddRange(IXRefOperationResult result)
        {
            if (result == null)
            {
                return;
            }

            // Each item goes through AddXRefOperation, so nulls in the source result are skipped
            // too.
            foreach (var item in result.ExectutedOperations)
            {
                AddXRefOperation(item);
            }
        }

        public IEnumerable<IXRefOperation> ExectutedOperations
        {
            // Returns the backing list itself rather than a snapshot.
            get { return m_Operations; }
        }
    }
}
