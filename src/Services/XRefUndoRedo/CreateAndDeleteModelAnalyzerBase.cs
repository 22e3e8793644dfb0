/*
 * Base for cross-reference analyzers that react when blocks, user types, tags, constants,
 * technological data blocks or instruction proxies are created or deleted. Both entry points
 * validate arguments, take the collector from the data-collection context and skip objects inside
 * a library environment before calling the subclass's AnalyzeModification. AnalyzeModifications
 * passes the per-object changes looked up by id, while CreateData passes a CreateObjectChanges and
 * no model changes.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.XRef.ExtensionContract.DataSource;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CrossReference.XRefUndoRedo
{
    public abstract class CreateAndDeleteModelAnalyzerBase : IModelAnalyzer, Siemens.Automation.XRef.ExtensionContract.DataSource.IModelAnalyzerInfo
    {
        #region IModelAnalyzerInfo Members

        public abstract Siemens.Automation.ObjectFrame.Notification.NotificationType NotificationsType { get; }

        public string RelevantType
        {
            get { return null; }
        }

        public IEnumerable<string> RelevantTypes
        {
            get
            {
                // Seven full type names, rebuilt on every read; this list is wider than the three
                // block types in ChangeCounterModelAnalyzerBase.
                var types = new List<string>
                {
                    Siemens.Welrator.Lang.Model.Blocks.CodeBlockData.FullName,
                    Siemens.Welrator.Lang.Model.Blocks.DataBlockData.FullName,
                    Siemens.Welrator.Lang.Model.Blocks.UserTypeData.FullName,
                    Siemens.Automation.DomainModel.EAMTZTagData.FullName,
                    Siemens.Automation.DomainModel.WelratorConstantTagData.FullName,
                    Siemens.Welrator.Lang.Model.Blocks.TechnologicalDataBlockData.FullName,
                    Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionProxyData.FullName
                };
                return types;
            }
        }

        public ModelChangeTypes RelevantChanges
        {
            // The flags are combined with bitwise OR, so both creation and deletion changes are
            // relevant, while modifications are not.
            get { return ModelChangeTypes.Create | ModelChangeTypes.Delete; }
        }

        #endregion

        /// <summary>
        /// Protected setters leave assignment of the context and the buffer to subclasses; this
        /// base class itself never uses either.
        /// </summary>
        protected IWorkingContext WorkingContext { get; set; }

        protected IecplXRefAnalyzerNotificationBuffer NotificationBuffer { get; set; }

        /// <summary>
        /// Receives null modelChanges when called from CreateData, so implementations must not
        /// assume it is set.
        /// </summary>
        public abstract void AnalyzeModification(ICoreObject modifiedObject, IObjectChanges changes, IXRefDataCollector dataCollector, IModelChanges modelChanges);

        #region IModelAnalyzer Members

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

            foreach (var coreObject in coreObjects)
            {
                // do not create data for library snapshots
                if (!IecplUtilities.IsInsideLibaryEnvironment(coreObject))
                {
                    // Each object's own changes are looked up by its id and passed on together
                    // with the whole modelChanges.
                    IObjectChanges objectChanges = modelChanges.GetObjectChanges(coreObject.Id);
                    AnalyzeModification(coreObject, objectChanges, collector, modelChanges);
                }
            }
        }

        /// <summary>
        /// Unlike AnalyzeModifications, this method takes no modelChanges parameter, so only the
        /// context and the object list are null-checked.
        /// </summary>
        public void CreateData(IEnumerable<ICoreObject> coreObjects, IDataCollectionContext dataCollectionContext)
        {
            if (dataCollectionContext == null)
            {
                throw new ArgumentNullException("dataCollectionContext");
            }

            if (coreObjects == null)
            {
                throw new ArgumentNullException("coreObjects");
            }

            IXRefDataCollector collector = dataCollectionContext.Collector;

            // A single CreateObjectChanges instance is created before the loop and shared by every
            // object passed to AnalyzeModification.
            IObjectChanges createChanges = new CreateObjectChanges();
            foreach (var coreObject in coreObjects)
            {
                // do not create data for library snapshots
                if (!IecplUtilities.IsInsideLibaryEnvironment(coreObject))
                {
                    // Null goes in place of modelChanges because CreateData has no model-change
                    // set to pass on.
                    AnalyzeModification(coreObject, createChanges, collector, null);
                }
            }
        }

        #endregion
    }
}
