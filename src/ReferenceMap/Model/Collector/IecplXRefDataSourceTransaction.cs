/*
 * Queues cross-reference edits as small action objects and replays them later on one
 * IXRefDataCollector. Each enqueue method only appends one action to a list, and the collector is
 * not touched until Commit. Commit runs the actions against the collector passed to the
 * constructor, in the order they were queued. It then empties the list so the same instance can
 * gather the next batch. The list is the only shared state and has no locking.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.XRef;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.DataSource;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.Lang.PlcInternal;

namespace Siemens.Welrator.Lang.CrossReference.Services.Transaction
{

    internal class IecplXRefDataSourceTransaction
    {
        #region Member, Constructor

        /// <summary>
        /// A deferred collector operation. The collector is handed in at commit time, so an action
        /// stores only its own arguments.
        /// </summary>
        private interface IAction
        {
            void Commit(IXRefDataCollector xrefDataCollector);
        }


        #region Actions

        /// <summary>
        /// Shared base for the actions whose source is an IXRefHierarchyObject. The two actions
        /// that may work on an IBrowsable implement IAction directly instead.
        /// </summary>
        private abstract class ActionBase : IAction
        {
            public abstract void Commit(IXRefDataCollector xrefDataCollector);
            protected IXRefHierarchyObject SourceObject { get; private set; }

            protected ActionBase(IXRefHierarchyObject sourceObject)
            {
                this.SourceObject = sourceObject;
            }
        }

        private class ActionAdd : ActionBase
        {
            private ReferenceInfo m_ReferenceInfo;
            private readonly IXRefHierarchyObject m_ReferenceObject;

            public ActionAdd(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referenceObject, ReferenceInfo referenceInfo)
                : base(sourceObject)
            {
                this.m_ReferenceObject = referenceObject;
                this.m_ReferenceInfo = referenceInfo;
            }

            /// <summary>
            /// Throws ArgumentNullException when the transaction was built with a null collector,
            /// so a null collector fails at Commit, not at construction or enqueue.
            /// </summary>
            public override void Commit(IXRefDataCollector xrefDataCollector)
            {
                if (xrefDataCollector == null)
                {
                    throw new ArgumentNullException("xrefDataCollector");
                }
                xrefDataCollector.AddReference(this.SourceObject, m_ReferenceObject, m_ReferenceInfo);
            }
        }

        private class ActionDelete : ActionBase
        {
            private readonly IXRefHierarchyObject m_ReferenceObject;
            private readonly XRefRelationType m_RelationType;

            public ActionDelete(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referenceObject, XRefRelationType relationType)
                : base(sourceObject)
            {
                this.m_ReferenceObject = referenceObject;
                this.m_RelationType = relationType;
            }

            public override void Commit(IXRefDataCollector xrefDataCollector)
            {
                if (xrefDataCollector == null)
                {
                    throw new ArgumentNullException("xrefDataCollector");
                }
                // Removes one reference, identified by the source object, the referenced object
                // and the relation type together.
                xrefDataCollector.RemoveReference(this.SourceObject, this.m_ReferenceObject, this.m_RelationType);
            }
        }

        private class ActionDeleteWithLocation : ActionBase
        {
            public ActionDeleteWithLocation(IXRefHierarchyObject sourceObject)
                : base(sourceObject)
            {
            }

            public override void Commit(IXRefDataCollector xrefDataCollector)
            {
                if (xrefDataCollector == null)
                {
                    throw new ArgumentNullException("xrefDataCollector");
                }
                // Only the source object is passed, so the collector decides which references and
                // locations go.
                xrefDataCollector.RemoveReferencesOfSourceObjectWithLocation(SourceObject);
            }
        }

        /// <summary>
        /// Keeps its source as object so one action serves both RemoveObject overloads; Commit
        /// picks the collector overload by the runtime type.
        /// </summary>
        private class ActionRemove : IAction
        {
            private readonly object m_SourceObject;

            public ActionRemove(object sourceObject)
            {
                m_SourceObject = sourceObject;
            }

            public void Commit(IXRefDataCollector xrefDataCollector)
            {
                // IXRefHierarchyObject is tested first, so an object implementing both interfaces
                // is removed through that overload. A null source fails both is tests and the
                // action does nothing. With a null collector and a non-null source, the call
                // throws NullReferenceException rather than ArgumentNullException.
                if (m_SourceObject is IXRefHierarchyObject)
                {
                    xrefDataCollector.RemoveObject((IXRefHierarchyObject)m_SourceObject);
                }
                else if (m_SourceObject is IBrowsable)
                {
                    xrefDataCollector.RemoveObject((IBrowsable)m_SourceObject);
                }
            }
        }

        private class ActionRemoveReferenceOfParentSourceObject : IAction
        {
            private readonly IBrowsable m_SourceBrowsable;

            public ActionRemoveReferenceOfParentSourceObject(IBrowsable sourceBrowsable)
            {
                m_SourceBrowsable = sourceBrowsable;
            }

            public void Commit(IXRefDataCollector xrefDataCollector)
            {
                xrefDataCollector.RemoveReferencesOfParentSourceObject(m_SourceBrowsable);
            }
        }

        #endregion

        private readonly IXRefDataCollector m_XRefDataCollector;
        /// <summary>
        /// Holds the queued actions in call order, which is also the commit order. For example,
        /// AddLocation and then DeleteLocation for the same pair first adds the reference and then
        /// removes it.
        /// </summary>
        private readonly IList<IAction> m_ActionList = new List<IAction>();

        public IecplXRefDataSourceTransaction(IXRefDataCollector xrefDataCollector)
        {
            // Not checked for null here; that surfaces only when an action's Commit uses it.
            this.m_XRefDataCollector = xrefDataCollector;
        }
        #endregion


        #region Interface

        /// <summary>
        /// Commit all actions.
        /// </summary>
        public void Commit()
        {
            // If no action are available simply return
            if (m_ActionList.Count == 0)
            {
                return;
            }

            // Actions run one by one. If one throws, the loop stops and Clear is never reached, so
            // every queued action, including those already applied, stays in the list for the next
            // Commit.
            foreach (IAction action in m_ActionList)
            {
                action.Commit(this.m_XRefDataCollector);
            }

            // Emptied only after every action succeeded, so a later Commit does not replay this
            // batch.
            m_ActionList.Clear();
        }

        /// <summary>
        /// Add a location to the xref data source.
        /// </summary>
        /// <param name="sourceObject">The source object where is located in.</param>
        /// <param name="referenceObject">The object which is referenced in the source object</param>
        /// <param name="referenceInfo">Reference information of the location</param>
        public void AddLocation(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referenceObject, ReferenceInfo referenceInfo)
        {
            // Enqueues only; the arguments are not validated until the collector receives them at
            // Commit.
            this.m_ActionList.Add(new ActionAdd(sourceObject, referenceObject, referenceInfo));
        }

        /// <summary>
        /// Delete a xref-location
        /// </summary>
        /// <param name="sourceObject">The source object which will be removed</param>
        /// <param name="referenceObject">The object which is referenced in the source object</param>
        /// <param name="relationType">Relation type</param>
        public void DeleteLocation(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referenceObject, XRefRelationType relationType)
        {
            m_ActionList.Add(new ActionDelete(sourceObject, referenceObject, relationType));
        }

        /// <summary>
        /// Delete a xref-source entry with location
        /// </summary>
        /// <param name="sourceObject">The source object which will be removed</param>
        public void DeleteSourceEntryWithLocation(IXRefHierarchyObject sourceObject)
        {
            m_ActionList.Add(new ActionDeleteWithLocation(sourceObject));
        }

        /// <summary>
        /// Remove an xref-source entry
        /// </summary>
        /// <param name="sourceObject">The source object which will be removed</param>
        internal void RemoveObject(IBrowsable sourceObject)
        {
            // Both RemoveObject overloads build the same ActionRemove. The overload chosen here at
            // compile time does not matter, because Commit tests the runtime type.
            m_ActionList.Add(new ActionRemove(sourceObject));
        }

        internal void RemoveObject(IXRefHierarchyObject sourceObject)
        {
            m_ActionList.Add(new ActionRemove(sourceObject));
        }
        internal void RemoveReferenceOfParentSourceObject(IBrowsable sourceObject)
        {
            // Like the other enqueue methods, this defers the collector call until Commit.
            m_ActionList.Add(new ActionRemoveReferenceOfParentSourceObject(sourceObject));
        }
        #endregion

    }
}
