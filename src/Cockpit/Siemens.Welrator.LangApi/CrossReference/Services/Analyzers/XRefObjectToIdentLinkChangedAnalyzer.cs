/*
 * Keeps cross-reference locations current when links are added from an ident container, or from a
 * SimpleAccData object, to tags, constants, code blocks, data blocks, user types or instruction
 * proxies. The constructor registers one link relation per source/target pair in the inherited
 * m_HandableLinkRelations, each with a handler lambda. Every handler acts only on added links. It
 * first finds the owning GeneralBlockSourceData through the ident-container parent chain and gets
 * that block source's registered ident manager from the shared IecplXRefCache. It then re-adds
 * locations for the affected idents through an XRefUndoRedoBulkHandler with the Update synchronize
 * type.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.DomainModelExtension;
using Siemens.Welrator.Lang.Model.Constants;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.CrossReference.Services.Transaction;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.CrossReference.XRefUndoRedo;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.DependencyStructures;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Data;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.PlcLanguages.CrossReference.Services;
using Siemens.Welrator.PlcLanguages.DomainModelExtension;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Automation.XRef.ExtensionContract;
using Siemens.Automation.XRef.ExtensionContract.DataSource;


namespace Siemens.Welrator.Lang.CrossReference.Services
{
    internal class XRefObjectToIdentLinkChangedAnalyzer : LinkChangeModelAnalyzerBase
    {
        /// <summary>
        /// Shared cache supplied by the constructor. It provides the ident manager registered for
        /// each block source and tells whether database synchronization must be suppressed for a
        /// block source.
        /// </summary>
        private readonly IecplXRefCache m_Cache;

        /// <summary>
        /// A new list of the five type names is built on every read.
        /// </summary>
        public override IEnumerable<string> RelevantTypes
        {
            get
            {
                return new List<string>()
                {
                    SimpleAccData.FullName,
                    AufDBBlockData.FullName,
                    DepDBBlockData.FullName,
                    IdentContainerData.FullName,
                    MfbUdtData.FullName
                };
            }
        }

        /// <summary>
        /// Returns true only when the block source that owns the modified object was itself created
        /// in the same set of model changes. Example: a SimpleAccData whose parent is an
        /// IdentContainerData, whose parent is a newly created GeneralBlockSourceData, yields true.
        /// A deleted object always yields false.
        /// </summary>
        protected override bool IsModifiedObjectCreated(ICoreObject modifiedObject, IModelChanges modelChanges)
        {
            if (modifiedObject.IsDeleted)
                return false;

            // The object itself, or else its direct parent, must be the ident container. No
            // further ancestors are searched.
            var objWithBlockSourceParent = modifiedObject;
            if (!objWithBlockSourceParent.IsTypeOf(IdentContainerData.FullName))
                objWithBlockSourceParent = modifiedObject.GetParent();

            if (objWithBlockSourceParent.IsTypeOf(IdentContainerData.FullName))
            {
                objWithBlockSourceParent = objWithBlockSourceParent.GetParent();
                if (objWithBlockSourceParent.IsTypeOf(GeneralBlockSourceData.FullName))
                {
                    var objectChanges = modelChanges.GetObjectChanges(objWithBlockSourceParent.Id);
                    // Null object changes mean the block source was not touched in this change
                    // set, so the result is false.
                    return (objectChanges != null && objectChanges.IsCreated);
                }
            }

            return false;
        }

        /// <summary>
        /// Relations are matched by source type, target type and relation id. In each lambda the
        /// link destination is the referenced object and the modified object is the ident-side
        /// object.
        /// </summary>
        public XRefObjectToIdentLinkChangedAnalyzer(IecplXRefCache cache)
        {
            m_Cache = cache;

            // Links from SimpleAccData to a structured tag refresh only the single ident behind
            // that SimpleAccData.
            m_HandableLinkRelations.Add(new ObjectFrameLinkRelation(
                typeof(SimpleAccData), typeof(EAMTZTagData), 
                SimpleAccData.SimpleAccDataToTagData,
                (modified, linkchange) => { return HandleLinkChangedForStructuredTag(linkchange.LinkDestination, modified, linkchange); }));

            m_HandableLinkRelations.Add(new ObjectFrameLinkRelation(
                typeof(IdentContainerData), typeof(TagData), 
                IdentContainerData.SimpleAccessDataToTagData,
                (modified, linkchange) => { return HandleLinkChanged(linkchange.LinkDestination, modified, linkchange); }));

            m_HandableLinkRelations.Add(new ObjectFrameLinkRelation(
                typeof(IdentContainerData), typeof(WelratorConstantTagData),
                IdentContainerData.GlobalConstDataToTagData,
                (modified, linkchange) => { return HandleLinkChanged(linkchange.LinkDestination, modified, linkchange); }));

            m_HandableLinkRelations.Add(new ObjectFrameLinkRelation(
                typeof(IdentContainerData), typeof(CodeBlockData),
                IdentContainerData.TypeOperandToProgramObj,
                (modified, linkchange) => { return HandleLinkChanged(linkchange.LinkDestination, modified, linkchange); }));

            // For data blocks, the handler also refreshes every global-access ident of the block,
            // not only the idents that reference the data block directly.
            m_HandableLinkRelations.Add(new ObjectFrameLinkRelation(
                typeof(IdentContainerData), typeof(DataBlockData),
                IdentContainerData.TypeOperandToProgramObj,
                (modified, linkchange) => { return HandleLinkChangedForDatablockAccess(linkchange.LinkDestination, modified, linkchange); }));

            m_HandableLinkRelations.Add(new ObjectFrameLinkRelation(
                typeof(IdentContainerData), typeof(UserTypeData),
                IdentContainerData.TypeOperandToProgramObj,
                (modified, linkchange) => { return HandleLinkChanged(linkchange.LinkDestination, modified, linkchange); }));

            m_HandableLinkRelations.Add(new ObjectFrameLinkRelation(
                typeof(IdentContainerData), typeof(IECPLInstructionProxyData),
                IdentContainerData.InstructionToInstrProxy,
                (modified, linkchange) => { return HandleLinkChanged(linkchange.LinkDestination, modified, linkchange); }));
        }

        /// <summary>
        /// Returns true for any added link with both objects present. It does so even if
        /// AddXRefLocationByExtRefLookup wrote nothing because no usable ident manager exists or
        /// synchronization is suppressed. Removed links return false.
        /// </summary>
        private bool HandleLinkChanged(ICoreObject referencedObject, ICoreObject identContainerData, ILinkChange linkchange)
        {
            if(referencedObject == null || identContainerData == null)
                return false;

            if (linkchange.IsAdded)
            {
                AddXRefLocationByExtRefLookup(referencedObject, identContainerData);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Unlike HandleLinkChanged, this returns false when the ident manager is missing, not
        /// initialized or disposed, or when synchronization is suppressed for the block source.
        /// </summary>
        private bool HandleLinkChangedForStructuredTag(ICoreObject tagData, ICoreObject simpleAccData, ILinkChange linkchange)
        {
            if (tagData == null || simpleAccData == null)
                return false;

            if (linkchange.IsAdded)
            {
                var xrefDataSourceBulkHandler = new XRefUndoRedoBulkHandler();
                var identManager = GetIdentManagerForBlock(simpleAccData);
                if (identManager == null || !identManager.IsInitialized || identManager.IsDisposed)
                    return false;

                var blockSource = identManager.ExternalContext.ContextObject;

                if (m_Cache.GetSuppressionOfXRefDataBaseSynchronizationForFailsafeBlockNeccessaryFor(blockSource))
                    return false;

                // The ident is found through the RefId held in the object's IIdentData attribute
                // set.
                var identData = (IIdentData)simpleAccData.GetAttributeSet(typeof(IIdentData));
                var simpleAccessIdent = identManager.Get(identData.RefId);

                xrefDataSourceBulkHandler.AddXRefLocationsByIdent(blockSource, simpleAccessIdent, XrefModelChangeSynchronizeTypes.Update);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Refreshes locations for every IGlobalAccess ident the block's ident manager returns, so
        /// member accesses into the newly linked data block are rewritten too. Nothing happens for
        /// removed links or an unusable manager.
        /// </summary>
        private void HandleLinkChangedForDatablockMemberAccess(ICoreObject dataBlockData, ICoreObject identContainerData, ILinkChange linkchange)
        {
            if (dataBlockData == null || identContainerData == null)
                return;

            if (linkchange.IsAdded)
            {
                var xrefDataSourceBulkHandler = new XRefUndoRedoBulkHandler();
                var identManager = GetIdentManagerForBlock(identContainerData);
                if (identManager == null || !identManager.IsInitialized || identManager.IsDisposed)
                    return;

                var blockSource = identManager.ExternalContext.ContextObject;

                if (m_Cache.GetSuppressionOfXRefDataBaseSynchronizationForFailsafeBlockNeccessaryFor(blockSource))
                    return;

                var allGlobalBlockAccessIdents = identManager.GetIdentsByType(typeof(IGlobalAccess), true, IdentSearchMode.FindAllIdents);

                foreach (IGlobalAccess globalBlockAccess in allGlobalBlockAccessIdents)
                {
                    xrefDataSourceBulkHandler.AddXRefLocationsByIdent(blockSource, (IIdent)globalBlockAccess, XrefModelChangeSynchronizeTypes.Update);
                }
            }
        }

        /// <summary>
        /// Runs two passes for an added link. The first covers the idents that reference the data
        /// block directly, and the second covers all global-access idents. Each pass resolves the
        /// ident manager and checks suppression on its own.
        /// </summary>
        private bool HandleLinkChangedForDatablockAccess(ICoreObject dataBlockData, ICoreObject identContainerData, ILinkChange linkchange)
        {
            if (dataBlockData == null || identContainerData == null)
                return false;

            if (linkchange.IsAdded)
            {
                AddXRefLocationByExtRefLookup(dataBlockData, identContainerData);

                HandleLinkChangedForDatablockMemberAccess(dataBlockData, identContainerData, linkchange);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Asks the ident manager's external-reference service for the ref ids of all idents that
        /// point at srcObject. It resolves each id to its ident and adds locations for it. If no
        /// ident references srcObject, the loop adds nothing.
        /// </summary>
        private void AddXRefLocationByExtRefLookup(ICoreObject srcObject, ICoreObject identObj)
        {
            var xrefDataSourceBulkHandler = new XRefUndoRedoBulkHandler();
            var identManager = GetIdentManagerForBlock(identObj);
            if (identManager == null || !identManager.IsInitialized || identManager.IsDisposed)
                return;

            var identManagerExtReferenceAccess = identManager.GetService(typeof(IIdentManagerExternalReferenceAccess)) as IIdentManagerExternalReferenceAccess;
            var blockSource = identManager.ExternalContext.ContextObject;

            if (m_Cache.GetSuppressionOfXRefDataBaseSynchronizationForFailsafeBlockNeccessaryFor(blockSource))
                return;

            foreach (int structAccessIdentRefId in identManagerExtReferenceAccess.GetIdentRefIds_ForExternalObject(srcObject))
            {
                var ident = identManager.Get(structAccessIdentRefId);

                xrefDataSourceBulkHandler.AddXRefLocationsByIdent(blockSource, ident, XrefModelChangeSynchronizeTypes.Update);
            }
        }

        /// <summary>
        /// Follows the same parent walk as IsModifiedObjectCreated. Any other object structure
        /// returns null, which callers treat as nothing to do.
        /// </summary>
        private IIdentManager GetIdentManagerForBlock(ICoreObject identObject)
        {
            var identContainerOrParent = identObject;
            if (!identContainerOrParent.IsTypeOf(IdentContainerData.FullName))
                identContainerOrParent = identObject.GetParent();

            if (identContainerOrParent.IsTypeOf(IdentContainerData.FullName))
            {
                identContainerOrParent = identContainerOrParent.GetParent();
                if (identContainerOrParent.IsTypeOf(GeneralBlockSourceData.FullName))
                    return m_Cache.GetRegisteredIdentManagerFor(identContainerOrParent);
            }

            return null;
        }
    }
}
