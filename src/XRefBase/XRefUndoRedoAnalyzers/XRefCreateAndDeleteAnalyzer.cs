using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.XRef.ExtensionContract;
using Siemens.Automation.XRef.ExtensionContract.DataSource;
using Siemens.Welrator.Lang.CrossReference.XRefUndoRedo;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.DlcIdMapping;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;

namespace Siemens.Welrator.Lang.CrossReference.Services
{
    /// <summary>
    /// This class analyzes all new created or deleted notifications for releverant object types,
    /// instead the save as routine or the new block dialog.
    /// </summary>
    public class XRefCreateAndDeleteAnalyzer : CreateAndDeleteModelAnalyzerBase
    {
        /// <summary>
        /// Return the NotificationsType for this analyzer.
        /// </summary>
        public override NotificationType NotificationsType => NotificationType.PriTxActionCommitted;

        /// <summary>
        /// Initializes a new instance of the <see cref="XRefCreateAndDeleteAnalyzer"/> class.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        /// <param name="notificationBuffer">The notification buffer (not allowed null)</param>
        public XRefCreateAndDeleteAnalyzer(IWorkingContext workingContext, IecplXRefAnalyzerNotificationBuffer notificationBuffer)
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
            var modificationHandled = false;

            // Both arguments are checked before any work. dataCollector and modelChanges are not
            // used.
            if (changes == null)
            {
                throw new ArgumentNullException("changes");
            }

            if (modifiedObject == null)
            {
                throw new ArgumentNullException("modifiedObject");
            }

            // Only code blocks, data blocks and user types have their usages filled, with all
            // dependencies initialized. Other created objects are only logged as unhandled.
            if (changes.IsCreated)
            {
                // object is created
                if (modifiedObject.IsTypeOf(typeof (CodeBlockData))
                    || modifiedObject.IsTypeOf(typeof (DataBlockData))                     
                    || modifiedObject.IsTypeOf(typeof(UserTypeData)))
                {
                    {
                        WorkingContext.DlcManager.LoadByDlcId<IIECPL_XRefDataSourceService>(DlcIds.Iecpl.CrossRef.XRefDataSource).FillUsages(modifiedObject, XrefModelChangeSynchronizeTypes.InitializeAllDependencies);
                    }

                    modificationHandled = true;
                }
            }
            else if (changes.IsDeleted)
            {
                // Deletion is not filtered by type: every deleted object is removed from the data
                // source.
                WorkingContext.DlcManager.LoadByDlcId<IIECPL_XRefDataSourceService>(DlcIds.Iecpl.CrossRef.XRefDataSource).RemoveObject(modifiedObject);
                modificationHandled = true;
            }

            // Logged on every call. The handled flag is false for created objects of other types
            // and for changes that are neither a creation nor a deletion.
            IecplModelAnalyzerUtil.LogNotification(this, modifiedObject, changes, NotificationsType, modificationHandled);
        }
    }
}
