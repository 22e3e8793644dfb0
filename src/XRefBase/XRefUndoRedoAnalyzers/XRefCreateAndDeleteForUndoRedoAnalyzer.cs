using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.XRef.ExtensionContract;
using Siemens.Automation.XRef.ExtensionContract.DataSource;
using Siemens.Welrator.Lang.CrossReference.XRefUndoRedo;

namespace Siemens.Welrator.Lang.CrossReference.Services
{
    /// <summary>
    /// This class analyzes all new created or deleted notifications,
    /// required for the context undo/redo routine.
    /// </summary>
    public class XRefCreateAndDeleteForUndoRedoAnalyzer : CreateAndDeleteModelAnalyzerBase
    {
        /// <summary>
        /// Return the NotificationsType for this analyzer.
        /// </summary>
        public override NotificationType NotificationsType => NotificationType.PriTxAction;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="XRefCreateAndDeleteForUndoRedoAnalyzer"/> class.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        /// <param name="notificationBuffer">The notification buffer (not allowed null)</param>
        public XRefCreateAndDeleteForUndoRedoAnalyzer(IWorkingContext workingContext, IecplXRefAnalyzerNotificationBuffer notificationBuffer)
        {
            WorkingContext = workingContext;
            NotificationBuffer = notificationBuffer;
        }

        /// <summary>
        /// Analyzes the modification.
        /// </summary>
        /// <param name="modifiedObject">The modified object.</param>
        /// <param name="changes">The changes.</param>
        /// <param name="dataCollector">The data collector.</param>
        /// <param name="modelChanges">The model changes (only for informational reasons)</param>
        /// <exception cref="System.ArgumentNullException">modifiedObject
        /// or
        /// changes</exception>
        public override void AnalyzeModification(ICoreObject modifiedObject, IObjectChanges changes, IXRefDataCollector dataCollector, IModelChanges modelChanges)
        {
            // Every notification is buffered as it arrives, unchecked and without telling creation
            // from deletion. No XRef data is changed here, so the entry is always logged as
            // unhandled.
            NotificationBuffer.AddBufferEntry(modifiedObject, changes);
            IecplModelAnalyzerUtil.LogNotification(this, modifiedObject, changes, NotificationsType, false);
        }
    }
}
