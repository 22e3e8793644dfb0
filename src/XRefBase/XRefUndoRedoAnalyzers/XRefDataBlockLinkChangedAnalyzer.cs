/*
 * Keeps cross-reference usage entries between data blocks and the code blocks or user types they
 * are generated from in step with link changes in the object model. The constructor registers four
 * link relations in the inherited m_HandableLinkRelations, one for each direction of code block to
 * data block and user type to data block, and each routes to HandleLinkToDatablock with the data
 * block always passed first. An added link deletes and then re-adds the entry, and a removed link
 * only deletes it. CreateData runs the same link processing for data blocks.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract;
using Siemens.Automation.XRef.ExtensionContract.DataSource;
using Siemens.Welrator.Lang.CrossReference.Services.Transaction;
using Siemens.Welrator.Lang.CrossReference.XRefUndoRedo;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

namespace Siemens.Welrator.Lang.CrossReference.Services
{
    /// <summary>
    /// This class analyzes all new created or deleted LinkChangeNotifications.
    /// </summary>
    internal class
        XRefDataBlockLinkChangedAnalyzer : LinkChangeModelAnalyzerBase
    {
        /// <summary>
        /// Consulted before an entry is added; a data block for which it reports suppressed
        /// synchronization gets no new entry.
        /// </summary>
        private readonly IecplXRefCache m_Cache;

        public override IEnumerable<string> RelevantTypes
        {
            get
            {
                // A new list is built on every read, so callers never share or alter one instance.
                return new List<string>
                {
                    CodeBlockData.FullName,
                    DataBlockData.FullName,
                    UserTypeData.FullName,
                    TechnologicalDataBlockData.FullName
                };
            }
        }

        protected override bool IsModifiedObjectCreated(ICoreObject modifiedObject, IModelChanges modelChanges)
        {
            // Reports every object as not created, whatever the model changes contain.
            return false;
        }

        protected override void CreateData(ICoreObject modifiedObject, IXRefDataCollector dataCollector)
        {
            // Only data blocks are processed here; for code blocks, user types and technological
            // data blocks this method does nothing.
            if (modifiedObject.IsTypeOf(DataBlockData.FullName))
            {
                IObjectChanges dataBlockChanges = new CreateObjectChanges();
                // Passes a new CreateObjectChanges and null to the base processing, together with
                // the relations registered in the constructor.
                ProcessLinkChanges(modifiedObject, dataBlockChanges, m_HandableLinkRelations, null);
            }
        }

        public XRefDataBlockLinkChangedAnalyzer(IecplXRefCache cache)
        {
            // The cache is required, because AddDatablockXRefRelation reads it on every call.
            if (cache == null)
            {
                throw new ArgumentNullException("cache");
            }

            this.m_Cache = cache;

            // Small helper that wraps each relation in an ObjectFrameLinkRelation and stores it
            // for the base class.
            Action<Type, Type, RelationId, HandleLinkChange> addRelation =
                (destinationObjectType, referencedObjectType, relationName, handleLinkChangeMethod) =>
                {
                    m_HandableLinkRelations.Add(new ObjectFrameLinkRelation(destinationObjectType, referencedObjectType,
                        relationName, handleLinkChangeMethod));
                };

            // Seen from the code block, the link destination is the data block, so it goes first
            // and the modified code block second.
            addRelation(typeof(CodeBlockData), typeof(DataBlockData), 
                FunctionalObjectData.GeneratedByThis,
                (modified, linkchange) =>
                    HandleLinkToDatablock(linkchange.LinkDestination, modified, 
                        linkchange, UsageKind.CallFbGeneratedInstanceDb)
            );
            // Seen from the data block, the modified object is itself the data block, so the
            // argument order is swapped to keep the data block first.
            addRelation(typeof(DataBlockData), typeof(CodeBlockData),
                DataBlockData.IsGeneratedFrom,
                (modified, linkchange) =>
                    HandleLinkToDatablock(modified, linkchange.LinkDestination, 
                        linkchange, UsageKind.CallFbGeneratedInstanceDb)
            );
            // Same pattern as the code block relations, but for user types, recorded with
            // UtGeneratedInstanceDb.
            addRelation(
                typeof(UserTypeData), 
                typeof(DataBlockData),
                DataTypeData.GeneratedByThis,
                (modified, linkchange) =>
                    HandleLinkToDatablock(linkchange.LinkDestination, modified, 
                        linkchange, UsageKind.UtGeneratedInstanceDb)
            );
            addRelation(typeof(DataBlockData), typeof(UserTypeData), 
                DataTypeData.InRelations.GeneratedFromMaster,
                (modified, linkchange) =>
                    HandleLinkToDatablock(modified, linkchange.LinkDestination, 
                        linkchange, UsageKind.UtGeneratedInstanceDb)
            );
        }

        /// <summary>
        /// Routine to read updates in the DataBlockLink-model and update xref respectively.
        /// </summary>
        /// <param name="datablock">The DataBlock with modified link.</param>
        /// <param name="referencedObject">The CodeBlock/UserType which is connected to datablock.</param>
        /// <param name="linkchange">The change with description.</param>
        /// <param name="usageKind">xref usage kind</param>
        /// <returns>True if oustide routine is no need to do anything.</returns>
        private bool HandleLinkToDatablock(ICoreObject datablock, ICoreObject referencedObject, ILinkChange linkchange, UsageKind usageKind)
        {
            if (linkchange.IsAdded)
            {
                // Deleting before adding means an added link always ends with the entry written by
                // AddDatablockXRefRelation, whatever was stored before.
                RemoveDatablockXRefRelation(datablock, referencedObject, usageKind);
                AddDatablockXRefRelation(datablock, referencedObject, usageKind);
                return true;
            }
            if (linkchange.IsRemoved)
            {
                RemoveDatablockXRefRelation(datablock, referencedObject, usageKind);
                return true;
            }
            // A change that is neither added nor removed leaves the cross-reference data
            // unchanged.
            return false;
        }
        
        /// <summary>
        /// Adds xref relation between datablock and given target.
        /// </summary>
        /// <param name="dataBlock">Source</param>
        /// <param name="refBlock">Target</param>
        /// <param name="usageKind">xref usage kind</param>
        internal int AddDatablockXRefRelation(ICoreObject dataBlock, ICoreObject refBlock, UsageKind usageKind)
        {
            // Returns 0 without adding anything when suppressed; otherwise returns 1 for the one
            // entry added.
            if (m_Cache.GetSuppressionOfXRefDataBaseSynchronizationForFailsafeBlockNeccessaryFor(dataBlock))
            {
                return 0;
            }

            // Technological data blocks get their own object type; every other data block is
            // described as DataBlock.
            var xrefRefObject = new XrefSourceObjectDescription(dataBlock.IsTypeOf(TechnologicalDataBlockData.FullName) ? SPLXRefObjectType.TechnologicalDataBlock : SPLXRefObjectType.DataBlock, dataBlock);
            // If refBlock is not IBrowsable, null is passed when determining its object type.
            var xrefLocationObject = new XrefObjectDescription(IecplXRefSupportUtil.GetSupportedXRefObjectType(refBlock as IBrowsable, null), refBlock);

            XRefDataSourceServiceCoordinator.AddLocation(xrefRefObject, xrefLocationObject,
                XRefRelationType.Usage, usageKind, IecplXRefConstants.XRefUpdateContext_KeepIncomings);

            return 1;
        }
        
        /// <summary>
        /// Removes the xref relationship between dataBlock and ref block.
        /// </summary>
        internal void RemoveDatablockXRefRelation(ICoreObject dataBlock, ICoreObject refBlock, UsageKind usageKind)
        {
            // Uses the referenced block's target unless that block is deleted; for example, after
            // the code block is deleted, the data block's target is used.
            var target = !refBlock.IsDeleted ? refBlock.GetTarget() : dataBlock.GetTarget();
            if (target == null)
            {
                // Without a target there is no data source to delete from, so nothing happens.
                return;
            }

            var dataBlockTarget = new XrefSourceObjectDescription(dataBlock.IsTypeOf(TechnologicalDataBlockData.FullName) ? SPLXRefObjectType.TechnologicalDataBlock : SPLXRefObjectType.DataBlock, target, dataBlock);
            var xrefObjectTarget = new XrefObjectDescription(IecplXRefSupportUtil.GetSupportedXRefObjectType(refBlock as IBrowsable, null), target, refBlock);

            // Deletes using the same relation type, usage kind and update context that
            // AddDatablockXRefRelation uses when adding.
            IecplXRefSupportUtil.LoadXRefDataSourceService(target)
                .DeleteLocation(dataBlockTarget, xrefObjectTarget, XRefRelationType.Usage, usageKind,
                    IecplXRefConstants.XRefUpdateContext_KeepIncomings);
        }
    }
}
