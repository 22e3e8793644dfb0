/*
 * Base for cross-reference analyzers that react to modifications of code blocks, data blocks and
 * user types. AnalyzeModifications validates its arguments, skips objects inside a library
 * environment and forwards each remaining object to the subclass's AnalyzeModification, along with
 * the changes looked up by the object's id. CreateData does nothing here.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.XRef.ExtensionContract.DataSource;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CrossReference.XRefUndoRedo
{
    internal abstract class ChangeCounterModelAnalyzerBase : IModelAnalyzer, IModelAnalyzerInfo
    {
        /// <summary>
        /// Protected for subclasses; nothing in this base class assigns or reads it or
        /// m_notificationBuffer.
        /// </summary>
        protected IWorkingContext m_workingContext;

        protected IecplXRefAnalyzerNotificationBuffer m_notificationBuffer;

        public abstract Siemens.Automation.ObjectFrame.Notification.NotificationType NotificationsType { get; }

        public string RelevantType
        {
            // Always null; RelevantTypes carries the type list.
            get { return null; }
        }

        public IEnumerable<string> RelevantTypes
        {
            get
            {
                // A new list is built on each read, so a caller changing it does not affect later
                // reads.
                var types = new List<string>
                {
                    Siemens.Welrator.Lang.Model.Blocks.CodeBlockData.FullName,
                    Siemens.Welrator.Lang.Model.Blocks.DataBlockData.FullName,
                    Siemens.Welrator.Lang.Model.Blocks.UserTypeData.FullName
                };
                return types;
            }
        }

        public ModelChangeTypes RelevantChanges
        {
            // Only modifications are relevant, unlike CreateAndDeleteModelAnalyzerBase, which
            // reacts to creates and deletes.
            get { return ModelChangeTypes.Modify; }
        }

        public abstract void AnalyzeModification(ICoreObject modifiedObject, IObjectChanges changes, IXRefDataCollector dataCollector, IModelChanges modelChanges);

        public void AnalyzeModifications(IEnumerable<ICoreObject> coreObjects, IModelChanges modelChanges, IDataCollectionContext dataCollectionContext)
        {
            if (dataCollectionContext == null)
            {
                throw new ArgumentNullException("dataCollectionContext");
            }

            if (coreObjects == null)
            {
                throw new ArgumentNullException("coreObjects");
            }

            if (modelChanges == null)
            {
                throw new ArgumentNullException("modelChanges");
            }

            IXRefDataCollector collector = dataCollectionContext.Collector;

            // Objects inside a library environment are skipped entirely, so AnalyzeModification
            // never sees them.
            foreach (var coreObject in coreObjects)
            {
                if (!IecplUtilities.IsInsideLibaryEnvironment(coreObject))
                {
                    IObjectChanges iObjectChanges = modelChanges.GetObjectChanges(coreObject.Id);
                    AnalyzeModification(coreObject, iObjectChanges, collector, modelChanges);
                }
            }
        }

        public void CreateData(IEnumerable<ICoreObject> coreObjects, IDataCollectionContext dataCollectionContext)
        {
        }
    }
}
