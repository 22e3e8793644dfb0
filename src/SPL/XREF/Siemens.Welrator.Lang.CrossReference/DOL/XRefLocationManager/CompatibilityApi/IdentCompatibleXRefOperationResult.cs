namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager.CompatibilityApi
{
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;
    using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi;
    using Siemens.Welrator.PlcLanguages.Utilities;

    /// <summary>
    /// Result of an xref operation which allows to retrieve all executed operations
    /// </summary>
    internal class IdentCompatibleXRefOperationResult : IIdentCompatibleXRefOperationResult
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public IdentCompatibleXRefOperationResult()
        {
            // Starts empty, so a result that never receives operations still enumerates as an
            // empty sequence.
            m_Operations = new List<IIdentCompatibleXRefOperation>();
        }

        /// <summary>
        /// Adds all executed operations of the given result to this result
        /// </summary>
        /// <param name="result">List of operations which are added to the result</param>
        internal void AddRange(IXRefOperationResult result)
        {
            // A null result is ignored. Calls accumulate, so adding two results appends both sets
            // of operations in call order.
            if (result == null) return;
            foreach (IXRefOperation operation in result.ExectutedOperations)
            {
                // Wrapping is eager, so a cast failure in IdentCompatibleXRefOperation surfaces
                // here during AddRange.
                m_Operations.Add(new IdentCompatibleXRefOperation(operation));
            }
        }

        /// <summary>
        /// Executed Operations
        /// </summary>
        public IEnumerable<IIdentCompatibleXRefOperation> ExectutedOperations => m_Operations;

        private IList<IIdentCompatibleXRefOperation> m_Operations;
    }
}
