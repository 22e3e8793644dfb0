/*
 * Base for model analyzers that react to link changes after read. AnalyzeModifications skips
 * library objects, looks up each object's changes and routes them through ProcessLinkChanges,
 * which calls the delegates of the configured relations and reports whether any of them handled
 * the change. Derived classes fill m_HandableLinkRelations, may supply the relevant types, and
 * decide through IsModifiedObjectCreated which objects count as new; those objects are skipped.
 * The result of each step is passed to the notification logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.CrossReference.XRefUndoRedo
{
    using Automation.Basics;
    using Automation.ObjectFrame;
    using Automation.ObjectFrame.Notification;
    using Automation.XRef.Data;
    using Automation.XRef.ExtensionContract.DataSource;
    using PlcLanguages.BlockLogic;

    internal abstract class LinkChangeModelAnalyzerBase : IModelAnalyzer, IModelAnalyzerInfo
    {
        #region Data

        /// <summary>
        /// Not assigned here; derived classes set it.
        /// </summary>
        protected IWorkingContext m_workingContext;

        /// <summary>
        /// Relations this analyzer reacts to; ProcessLinkChanges throws when handed null, so the
        /// list must stay non-null.
        /// </summary>
        protected List<ObjectFrameLinkRelation> m_HandableLinkRelations = new List<ObjectFrameLinkRelation>();
        
        #endregion

        #region IModelAnalyzer abstract methods
        /// <summary>
        /// Without an override, both type properties return null.
        /// </summary>
        public virtual string RelevantType { get; }
        public virtual IEnumerable<string> RelevantTypes { get; }
        #endregion

        public ModelChangeTypes RelevantChanges
        {
            // Reacts to changed, removed and added elements.
            get { return ModelChangeTypes.ChangeOnExistingElements|ModelChangeTypes.RemoveExistingElements|ModelChangeTypes.AddNewElements; }
        }

        public NotificationType NotificationsType { get { return NotificationType.AfterRead; } }

        /// <summary>
        /// Overridable single-object step; the default handles links and always logs the outcome.
        /// </summary>
        protected virtual void AnalyzeModification(ICoreObject modifiedObject, IObjectChanges changes, IXRefDataCollector dataCollector, IModelChanges modelChanges)
        {
            bool wasHandled = ProcessLinkChanges(modifiedObject, changes, m_HandableLinkRelations, modelChanges);

            IecplModelAnalyzerUtil.LogNotification(this, modifiedObject, changes, NotificationsType, wasHandled);
        }


        /// <summary>
        /// All three arguments are validated before any object is touched, so a null argument
        /// throws before any work starts.
        /// </summary>
        public void AnalyzeModifications(IEnumerable<ICoreObject> coreObjects, IModelChanges modelChanges, IDataCollectionContext dataCollectionContext)
        {
            if (dataCollectionContext == null)
                throw new ArgumentNullException("dataCollectionContext");

            if (coreObjects == null)
                throw new ArgumentNullException("coreObjects");

            if (modelChanges == null)
                throw new ArgumentNullException("modelChanges");

            IXRefDataCollector collector = dataCollectionContext.Collector;

            foreach (ICoreObject coreObject in coreObjects)
            {
                // Objects inside a library environment are skipped and produce no log entry.
                if(coreObject.IsInsideLibaryEnvironment())
                    continue;

                IObjectChanges changes = modelChanges.GetObjectChanges(coreObject.Id);

                AnalyzeModification(coreObject, changes, collector,modelChanges);
            }
        }

        /// <summary>
        /// Empty by default; the public overload calls it for every object without filtering out
        /// library objects.
        /// </summary>
        protected virtual void CreateData(ICoreObject modifiedObject, IXRefDataCollector dataCollector)
        {

        }

        public void CreateData(IEnumerable<ICoreObject> coreObjects, IDataCollectionContext dataCollectionContext)
        {
            if (dataCollectionContext == null)
                throw new ArgumentNullException("dataCollectionContext");

            if (coreObjects == null)
                throw new ArgumentNullException("coreObjects");

            IXRefDataCollector collector = dataCollectionContext.Collector;

            foreach (ICoreObject coreObject in coreObjects)
            {
                CreateData(coreObject, collector);
            }
        }


        /// <summary>
        /// Returns true when at least one delegate call returned true. The |= operator does not
        /// short-circuit, so every matching delegate runs even after an earlier one has handled the
        /// change.
        /// </summary>
        protected bool ProcessLinkChanges(ICoreObject modifiedObject, IObjectChanges changes, List<ObjectFrameLinkRelation> handableLinks, IModelChanges modelChanges)
        {
            bool wasHandled = false;
            if (handableLinks == null)
                throw new ArgumentNullException("handableLinks");

            if (modifiedObject == null)
                throw new ArgumentNullException("modifiedObject");

            if (changes == null)
                throw new ArgumentNullException("changes");

            // First pass: real link changes whose relation id and destination type match a
            // relation whose source type matches the modified object.
            if(changes.IsLinksChanged)
            {
                foreach (ObjectFrameLinkRelation handableLink in handableLinks)
                {
                    if (modifiedObject.IsTypeOf(handableLink.SourceLinkObjectType))
                    {
                        foreach (ILinkChange linkChange in changes.GetChangedLinks().Where(item => item.Relation.Id == handableLink.ExpectedLinkType && item.LinkDestination.IsTypeOf(handableLink.ReferencedLinkObjectType)))
                        {
                            // Links that touch a TRef on either side are ignored.
                            if (!(modifiedObject.IsTRef || linkChange.LinkDestination.IsTRef))
                            {
                                if (!IsModifiedObjectCreated(modifiedObject, modelChanges)) // fill-usage should only be called for "old" objects, besause newly created objects are resolved by "normal" fill-usage
                                {
                                    wasHandled |= handableLink.ChangeDelegate.Invoke(modifiedObject, linkChange);
                                }
                            }
                        }
                    }
                }
            }

            //IsCreated relevant for newly inserted or moved objects.
            //IsDeleted is also for moved objects
            if(changes.IsCreated || changes.IsDeleted)
            {
                // Second pass, for created or deleted objects: every current link of each
                // configured relation is replayed as a link change. An object flagged with both
                // link changes and creation or deletion goes through both passes, so its delegates
                // can run twice.
                foreach (ObjectFrameLinkRelation handableLink in handableLinks)
                {
                    //Detect objects with relations
                    if (modifiedObject.IsTypeOf(handableLink.SourceLinkObjectType))
                    {
                        foreach (ICoreObject linkedObject in modifiedObject.GetLinkedObjects(handableLink.ExpectedLinkType))
                        {
                            // Null entries from GetLinkedObjects are skipped here.
                            if (linkedObject != null)
                            {
                                if (linkedObject.IsTypeOf(handableLink.ReferencedLinkObjectType))
                                {
                                    if (!(modifiedObject.IsTRef || linkedObject.IsTRef))
                                    {
                                        if (!IsModifiedObjectCreated(modifiedObject, modelChanges)) // fill-usage should only be called for "old" objects, besause newly created objects are resolved by "normal" fill-usage
                                        {
                                            // simulate a link change, objFrame calls do not work weil the process is already ongoing and the newly create "modified object" is not valid yet in the models DB
                                            var simulatedLinkChange = new SimpleLinkChange { IsAdded = changes.IsCreated, IsRemoved = changes.IsDeleted, LinkDestination = linkedObject };
                                            // The simulated change leaves Relation null, so
                                            // delegates must not rely on it. An object reported as
                                            // both created and deleted yields IsAdded and
                                            // IsRemoved both true.
                                            wasHandled |= handableLink.ChangeDelegate.Invoke(modifiedObject, simulatedLinkChange);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return wasHandled;
        }

        /// <summary>
        /// Decides which objects are treated as newly created; returning true suppresses delegate
        /// calls in both passes.
        /// </summary>
        protected abstract bool IsModifiedObjectCreated(ICoreObject modifiedObject, IModelChanges modelChanges);
    }
}
