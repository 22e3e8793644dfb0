using System;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.ExtensionContract.DataSource;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.CrossReference.XRefUndoRedo
{
    //Implements step 1 of the two step check algorithm
    internal class XRefChangeCounterAnalyzer : ChangeCounterModelAnalyzerBase
    {
        #region c'tors
        /// <summary>
        /// The buffer must be the same instance given to the BeforeRead analyzer, or no
        /// notification is ever found here.
        /// </summary>
        public XRefChangeCounterAnalyzer(IWorkingContext workingContext, IecplXRefAnalyzerNotificationBuffer notificationBuffer)
        {
            m_workingContext = workingContext;
            m_notificationBuffer = notificationBuffer;
        }
        #endregion

        /// <summary>
        /// Runs after the BeforeRead analyzer has buffered the same modification.
        /// </summary>
        public override NotificationType NotificationsType { get { return NotificationType.AfterRead; } }

        #region AnalyzeModification

        public override void AnalyzeModification(ICoreObject modifiedObject, IObjectChanges changes, IXRefDataCollector dataCollector, IModelChanges modelChanges)
        {
            // Checked before the buffer lookup, while modifiedObject is passed on unchecked.
            if (changes == null)
                throw new ArgumentNullException("changes");

            // Removing the entry means a buffered notification is processed only once, and
            // AfterRead notifications with no stored match are only logged.
            bool isFoundInBuffer = m_notificationBuffer.FlushBufferEntry(modifiedObject, changes);

            //Notification was found in Undo/Redo buffer
            bool wasHandled = false;
            if (isFoundInBuffer)
            {
                // Loaded only for notifications found in the buffer.
                var service = m_workingContext.DlcManager.LoadByDlcId<IIECPL_XRefDataSourceService>(DlcIds.Iecpl.CrossRef.XRefDataSource, true);

                //ChangeCounter step (part1, reset chanceCounter and update)
                if (changes.GetChangedAttributes().Any(item => item.AttributeName == "XRefChangeCounter" && item.AttributeSetInfo.Name == "IGeneralBlockSourceData")) //IGeneralBlockSourceData is OK for DM CrossReferenceGeneralBlockSourceDataExtension
                {
                    // Old references are removed before FillUsages so the rebuilt usages replace
                    // them, whereas the reverse order would drop the new ones.
                    service.RemoveReferencesOfSourceObject(modifiedObject);
                    service.FillUsages(modifiedObject, XrefModelChangeSynchronizeTypes.XRefDataCompilableUnit);
                    wasHandled = true;
                }

            }
            // Every notification is logged, but it counts as handled only when a buffered change
            // includes the XRefChangeCounter attribute.
            IecplModelAnalyzerUtil.LogNotification(this, modifiedObject, changes, NotificationsType, wasHandled);
        }

        #endregion

        //Implements step 2 only, see note below
        internal class XRefChangeCounterForUndoRedoAnalyzer: ChangeCounterModelAnalyzerBase
        {
            #region c'tors
            /// <summary>
            /// Takes the same buffer instance as the AfterRead analyzer.
            /// </summary>
            public XRefChangeCounterForUndoRedoAnalyzer(IWorkingContext workingContext, IecplXRefAnalyzerNotificationBuffer notificationBuffer)
            {
                m_workingContext = workingContext;
                m_notificationBuffer = notificationBuffer;
            }
            #endregion

            /// <summary>
            /// BeforeRead only stores the change, and the cross-reference update waits for
            /// AfterRead.
            /// </summary>
            public override NotificationType NotificationsType { get { return NotificationType.BeforeRead; } }

            #region AnalyzeModification
            public override void AnalyzeModification(ICoreObject modifiedObject, IObjectChanges changes, IXRefDataCollector dataCollector, IModelChanges modelChanges) //BeforeRead
            {
                //This analyzer is only called for functionnality reasons (single operation anti-change detection compliance)
                //again in the event NotificationsType.BeforeRead. The aim of this analyser is to store the changes in a 
                //special storage value. As there have to be more that one handler for the AfterRead-event - without any distintion
                //support within the ObjectFrame Model then - this store handler is registered to the on ChangeCounter 
                m_notificationBuffer.AddBufferEntry(modifiedObject, changes);

                // Don't increment Change count now, there might be an undo-event
                // In this event (BeforeRead), there is no way to find out if UNDO-event happens, so wait for AFTERREAD event
                // Hence, in this event another check handler is inserted, so the store can be checked for similar events

                IecplModelAnalyzerUtil.LogNotification(this, modifiedObject, changes, NotificationsType, false);
            }
            #endregion
        }
    }
}
