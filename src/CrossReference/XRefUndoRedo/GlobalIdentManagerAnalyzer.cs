/*
 * Keeps cross-reference locations in step with identifier changes reported by a global ident
 * manager, by subscribing to its after-write and after-read notifications. On an after-write,
 * HandleWriteNotification runs first: for a matching context provider and a valid source object,
 * it bumps the source's xref change counter and sets m_DoAction when any changed ident is of
 * interest. ProcessChangedIdents then consumes that flag. It does so right away on the same write
 * when the synchronization service reports its handler active, otherwise on the next after-read.
 * It adds or deletes xref locations per ident and then clears the flag. Nothing arrives until
 * Register has subscribed, and both handlers share the two cookies and m_DoAction.
 */
namespace Siemens.Welrator.Lang.CrossReference.XRefUndoRedo
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.Lang.CrossReference.Services;
    using Siemens.Welrator.Lang.CrossReference.Utilities;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.PlcLanguages.CrossReference;
    using Siemens.Welrator.PlcLanguages.Crossreference;
    using System;
    using System.Linq;
    using Automation.DomainModel;
    using Automation.ObjectFrame;
    using Automation.XRef.Data;
    using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

    internal class GlobalIdentManagerAnalyzer
    {
        #region member variables
        /// <summary>
        /// Source of ident notifications; Register and Unregister both go through it.
        /// </summary>
        private readonly IGlobalIdentManagerEvents m_GlobalIdentMangerEvents;
        /// <summary>
        /// Asked on every after-write whether changed idents should be processed immediately
        /// instead of waiting for the after-read.
        /// </summary>
        private readonly IXRefDataBaseSynchronization m_XRefDataBaseSynchronization;

        /// <summary>
        /// Subscription handle for after-write; besides keeping the subscription alive it selects
        /// which changed-ident set GetChangedIdents returns.
        /// </summary>
        private IIdentManagerNotificationCookie m_CookieWrite;
        /// <summary>
        /// Subscription handle for after-read, used the same way as the write cookie for read
        /// notifications.
        /// </summary>
        private IIdentManagerNotificationCookie m_CookieRead;

        /// <summary>
        /// Set by HandleWriteNotification when a write touched an ident of interest and cleared by
        /// ProcessChangedIdents after one pass, so location updates run at most once per such
        /// write.
        /// </summary>
        private bool m_DoAction;
        #endregion

        /// <summary>
        /// True only when both subscriptions returned a cookie; set by Register and left unchanged
        /// by Unregister.
        /// </summary>
        public bool IsRegistered { get; internal set; }

        #region c'tor
        public GlobalIdentManagerAnalyzer(IGlobalIdentManagerEvents globalIdentManagerEvents,
            IXRefDataBaseSynchronization xRefDataBaseSynchronization)
        {
            m_GlobalIdentMangerEvents = globalIdentManagerEvents;
            m_XRefDataBaseSynchronization = xRefDataBaseSynchronization;
        }
        #endregion

        #region Register/Unregister
        /// <summary>
        /// Subscribes the same handler to all extended change types for both after-write and
        /// after-read, and reports whether both subscriptions succeeded.
        /// </summary>
        public bool Register()
        {
            m_CookieWrite = m_GlobalIdentMangerEvents.SubscribeForIdents(NotificationType.AfterWrite,
                ExtendedIdentChangeTypes.AllMask, NotificationHandler);
            IsRegistered = m_CookieWrite != null;

            m_CookieRead = m_GlobalIdentMangerEvents.SubscribeForIdents(NotificationType.AfterRead,
                ExtendedIdentChangeTypes.AllMask, NotificationHandler);
            // The non-short-circuit & combines the two results; a write cookie with no read cookie
            // gives true & false, so false.
            IsRegistered = IsRegistered & m_CookieRead != null;

            return IsRegistered;
        }

        /// <summary>
        /// Disposes the read subscription before the write one and clears both fields; IsRegistered
        /// keeps its last value.
        /// </summary>
        public void Unregister()
        {
            m_CookieRead.Dispose();
            m_CookieRead = null;

            m_CookieWrite.Dispose();
            m_CookieWrite = null;
        }
        #endregion

        #region NotificationHandler
        /// <summary>
        /// Dispatches by notification type only; the extendedIdentChangeType argument is not used,
        /// since per-ident change types are read from globalIdentChanges instead.
        /// </summary>
        private void NotificationHandler(NotificationType notificationType, ExtendedIdentChangeTypes extendedIdentChangeType,
            IGlobalIdentChanges globalIdentChanges)
        {
            if (notificationType == NotificationType.AfterWrite)
            {
                // Runs first so that m_DoAction is already set when the same write notification is
                // processed just below.
                HandleWriteNotification(globalIdentChanges);

                if (m_XRefDataBaseSynchronization.IsIdentChangedHandlerActive())
                    ProcessChangedIdents(globalIdentChanges, m_CookieWrite);
            }
            else if (notificationType == NotificationType.AfterRead)
            {
                // After-read processing is unconditional, so a flag set by a write whose immediate
                // processing was skipped is handled here.
                ProcessChangedIdents(globalIdentChanges, m_CookieRead);
            }
        }
        #endregion

        #region ProcessChangedIdents
        /// <summary>
        /// Does nothing when there are no changes, when the context object is not a valid source,
        /// or when no earlier write set m_DoAction. Otherwise it loads the xref data source for the
        /// source object, walks the changed ident ids of the given cookie, looks up each ident and
        /// updates its locations.
        /// </summary>
        private void ProcessChangedIdents(IGlobalIdentChanges globalIdentChanges, IIdentManagerNotificationCookie cookie)
        {
            if (globalIdentChanges != null)
            {
                Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal identMgr = null;

                identMgr = globalIdentChanges.GetAccordingIdentManager();
                ICoreObject srcObject = null;
                srcObject = identMgr.ExternalContext.ContextObject;

                if (IsValidSourceObject(srcObject))
                {
                    if (m_DoAction)
                    {
                        IecplXRefSupportUtil.LoadXRefDataSourceService(srcObject);

                        foreach (int refid in globalIdentChanges.GetChangedIdents(cookie))
                        {
                            IIdent ident = identMgr.Get(refid);

                            // Change types are fetched per ident id, so the label-only rule in
                            // IsIdentTypeOfInterest is applied ident by ident.
                            if (IsIdentTypeOfInterest(ident, globalIdentChanges.GetExtendedChangeTypes(refid)))
                            {
                                XRefUndoRedoBulkHandler xrefHandler = new XRefUndoRedoBulkHandler();
                                // An ident that still has valid xref information gets its
                                // locations added for the whole compilable unit; otherwise its
                                // existing locations are deleted under the object type derived
                                // from the ident.
                                if (XRefIdentValidationHelper.HasValidXRefInformation(ident))
                                {
                                    xrefHandler.AddXRefLocationsByIdent(srcObject, ident, XrefModelChangeSynchronizeTypes.XRefDataCompilableUnit);
                                }
                                else
                                {
                                    xrefHandler.DeleteXRefLocationsByIdent(srcObject, ident, GetReferenceTypeFromIdent(ident));
                                }
                            }
                        }

                        // Cleared only after the loop finishes, so if a lookup or handler throws,
                        // the flag stays set for the next notification.
                        m_DoAction = false;
                    }
                }
            }
        }
        #endregion
        #region HandleWriteNotification
        /// <summary>
        /// Decides whether a write is relevant. It must come from the context provider with the
        /// fixed identifier below, its context object must pass IsValidSourceObject, and at least
        /// one changed ident must be of interest.
        /// </summary>
        private void HandleWriteNotification(IGlobalIdentChanges globalIdentChanges)
        {
            if (globalIdentChanges != null)
            {
                Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal identManager = null;
                identManager = globalIdentChanges.GetAccordingIdentManager();
                // If the source is the internal manager you can avoid a lot of work to check if the IdentChanges
                // put through from the manager are of interest for this Analyser
                if (identManager.ExternalContext.ContextProviderGuid.Equals("256E1960-4E24-4683-B45C-42199F207B31"))
                {
                    ICoreObject srcObject = identManager.ExternalContext.ContextObject;

                    if (IsValidSourceObject(srcObject))
                    {
                        int[] changedIdents = globalIdentChanges.GetChangedIdents(m_CookieWrite);

                        // Any stops at the first ident of interest, so one match is enough to
                        // trigger the counter increment.
                        bool changeCounterIncrement = changedIdents.Any(refId => IsIdentTypeOfInterest(identManager.Get(refId), globalIdentChanges.GetExtendedChangeTypes(refId)));

                        if (changeCounterIncrement)
                        {
                            // incrementing the change counter makes sure a reparsing of the source file is triggered again -> new access are created before symbols comments

                            ((IECPL_XRefDataSource)IecplXRefSupportUtil.LoadXRefDataSourceService(srcObject)).IncrementChangeCounter(srcObject, XRefUpdateContext.UPDATE_CONTEXT_IDENT_CHANGED_HANDLER);
                            // Arms ProcessChangedIdents for either the current write or the next
                            // after-read.
                            m_DoAction = true;
                        }
                    }
                }
            }
        }
        #endregion


        #region IsValidSourceObject
        /// <summary>
        /// Accepts only existing objects that are neither being deleted nor TRefs, and that are one
        /// of four types: code block, data block, user type, or the tag-data type checked last.
        /// </summary>
        private bool IsValidSourceObject(ICoreObject sourceObject)
        {
            if ((sourceObject == null) || sourceObject.IsDeleting || sourceObject.IsTRef)
                return false;

            if (!sourceObject.IsTypeOf(CodeBlockData.FullName) && !sourceObject.IsTypeOf(DataBlockData.FullName) && !sourceObject.IsTypeOf(UserTypeData.FullName) && !sourceObject.IsTypeOf(EAMTZTagData.FullName))
                return false;

            return true;
        }
        #endregion

        #region IsIdentTypeOfInterest
        private bool IsIdentTypeOfInterest(IIdent ident, ExtendedIdentChangeTypes extendedIdentChangeType)
        {
            // This is exact equality, not a flag test. Only a change type equal to
            // BodyLabelChangedMask alone takes this branch; any value with other bits set falls to
            // the broad list.
            if (extendedIdentChangeType == ExtendedIdentChangeTypes.BodyLabelChangedMask)
            {
                return ident is ILocalConstant; // in fact a label
            }
            else
            {
                // Every ident type in this list has a mapping in GetReferenceTypeFromIdent, so a
                // delete for an ident of interest always finds an object type.
                return ident is ISimpleAccess || ident is IGlobalAccess || ident is ILabel ||
                    ident is ILocalConstant || ident is IGlobalConstant ||
                    ident is IInterfaceAccess || ident is IFBBlock || ident is IFCBlock ||
                    ident is IDataTypeBlock || ident is IInstruction || ident is IAufDBBlock;
            }
        }
        #endregion

        #region GetReferenceTypeFromIdent
        /// <summary>
        /// Checks run top to bottom and the first matching interface wins, so an ident that is both
        /// IStructuredTagAccess and IGlobalAccess maps to SPLStructTag; reordering the checks
        /// changes results.
        /// </summary>
        private XRefObjectType GetReferenceTypeFromIdent(IIdent ident)
        {
            if (ident is IStructuredTagAccess)
            {
                return SPLXRefObjectType.SPLStructTag;
            }
            else if (ident is IGlobalAccess)
            {
                return SPLXRefObjectType.SPLGlobalTag;
            }
            else if (ident is ISimpleAccess)
            {
                return SPLXRefObjectType.SPLTag;
            }
            else if (ident is ILabel)
            {
                return SPLXRefObjectType.SPLLabel;
            }
            else if (ident is ILocalConstant || ident is IInterfaceAccess)
            {
                // Interface accesses share the local-constant xref type.
                return SPLXRefObjectType.SPLLocalConstant;
            }
            else if (ident is IGlobalConstant)
            {
                return SPLXRefObjectType.SPLGlobalConstant;
            }
            else if (ident is IFBBlock)
            {
                return SPLXRefObjectType.SPLFB;
            }
            else if (ident is IFCBlock)
            {
                return SPLXRefObjectType.SPLFC;
            }
            else if (ident is IAufDBBlock)
            {
                return SPLXRefObjectType.SPLDB;
            }
            else if (ident is IDataTypeBlock)
            {
                return SPLXRefObjectType.SPLDataType;
            }
            else if (ident is IInstruction)
            {
                return SPLXRefObjectType.SPLFunctionCall;
            }
            else
            {
                // Any ident outside the mapped interfaces throws instead of returning a default
                // type.
                throw new InvalidOperationException(String.Format("Unknown xref object type for ident {0}", ident));
            }
        }
        #endregion
    }
}
