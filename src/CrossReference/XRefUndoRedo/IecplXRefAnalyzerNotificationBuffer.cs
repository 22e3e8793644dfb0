/*
 * Holds pending model notifications between two analyzer passes: AddBufferEntry records one, and
 * FlushBufferEntry removes a matching one and reports whether it was present. Matching uses
 * ModelAnalyzerNotificationKey, so notifications for the same object with the same five change
 * flags match even across different change instances, and a duplicate add leaves a single entry.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.CrossReference.XRefUndoRedo
{
    using Automation.ObjectFrame;
    using Automation.ObjectFrame.Notification;

    public class IecplXRefAnalyzerNotificationBuffer
    {
        #region Buffer variables
        private HashSet<ModelAnalyzerNotificationKey> m_Buffer = new HashSet<ModelAnalyzerNotificationKey>();
        #endregion
        #region AddBufferEntry
        public void AddBufferEntry(ICoreObject modifiedObject, IObjectChanges objectChanges)
        {
            m_Buffer.Add(new ModelAnalyzerNotificationKey{ModifiedObject = modifiedObject, ObjectChanges = objectChanges});
        }
        #endregion
        #region FlushBufferEntry
        public bool FlushBufferEntry(ICoreObject modifiedObject, IObjectChanges objectChanges)
        {
            var key = new ModelAnalyzerNotificationKey { ModifiedObject = modifiedObject, ObjectChanges = objectChanges };
            return m_Buffer.Remove(key);
        }
        #endregion
    }
}
