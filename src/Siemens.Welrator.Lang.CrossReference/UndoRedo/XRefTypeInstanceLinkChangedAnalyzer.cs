/*
 * Responds to links being added or removed between user-type or code-block data and an
 * InterfaceVersionRootData, so that usage data of the blocks using that interface version are
 * rebuilt. The constructor registers four link relations that all route to
 * HandleMultiFBUdtLinkChange. AnalyzeModification stores the data collector in a field and hands
 * the changes to the base class's ProcessLinkChanges, which calls back into the handler. On an
 * added link, the handler refills usages for blocks using a version of the linked interface. On a
 * removed link, it removes the modified object's source references when that object is itself one
 * of those blocks.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.XRef.ExtensionContract.DataSource;
using Siemens.Welrator.Lang.CrossReference.UsageHandling;
using Siemens.Welrator.Lang.CrossReference.XRefUndoRedo;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;

namespace Siemens.Welrator.Lang.CrossReference.Services
{
    /// <summary>
    /// Change analyzer to react on changed links between type instances and block interfaces and recreate the block for UsedBy update.
    /// Used to react on links where the CTypeDescription is moved from the shared file to the multi attribute part.
    /// </summary>
    internal class XRefTypeInstanceLinkChangedAnalyzer : LinkChangeModelAnalyzerBase
    {
        /// <summary>
        /// Set on each AnalyzeModification call and read by the handler for RecreateInProgress, so
        /// the handler relies on AnalyzeModification having stored it first.
        /// </summary>
        private IXRefDataCollector m_DataCollector;

        /// <summary>
        /// Return list of all classes to be checked.
        /// </summary>
        public override IEnumerable<string> RelevantTypes
        {
            get
            {
                // A new list of the same four type names is built on every read.
                return new List<string>(new[]
                    {
                        CodeBlockData.FullName,
                        DataBlockData.FullName,
                        UserTypeData.FullName,
                        InterfaceVersionRootData.FullName
                    });
            }
        }

        /// <summary>
        /// Returns false for every object; neither the object nor the changes are inspected.
        /// </summary>
        protected override bool IsModifiedObjectCreated(ICoreObject modifiedObject, IModelChanges modelChanges)
        {
            return false;
        }

        /// <summary>
        /// Registers two source types times two relations (BlockToVersionElements and
        /// CurrentLibraryInterface), all pointing to InterfaceVersionRootData and all using the
        /// same handler. Each lambda passes the link destination as udtIvrd and the modified object
        /// as udt, so for a CodeBlockData source the udt parameter holds the code block.
        /// </summary>
        public XRefTypeInstanceLinkChangedAnalyzer()
        {
            this.m_HandableLinkRelations.Add(new ObjectFrameLinkRelation(typeof(UserTypeData),
                typeof(InterfaceVersionRootData), BlockInterfaceBaseData.BlockToVersionElements,
                (modified, linkchange) => this.HandleMultiFBUdtLinkChange(linkchange.LinkDestination, modified, linkchange)));

            this.m_HandableLinkRelations.Add(new ObjectFrameLinkRelation(typeof(CodeBlockData),
                typeof(InterfaceVersionRootData), BlockInterfaceBaseData.BlockToVersionElements,
                (modified, linkchange) => this.HandleMultiFBUdtLinkChange(linkchange.LinkDestination, modified, linkchange)));

            this.m_HandableLinkRelations.Add(new ObjectFrameLinkRelation(typeof(UserTypeData),
                typeof(InterfaceVersionRootData), BlockInterfaceBaseData.CurrentLibraryInterface,
                (modified, linkchange) => this.HandleMultiFBUdtLinkChange(linkchange.LinkDestination, modified, linkchange)));

            this.m_HandableLinkRelations.Add(new ObjectFrameLinkRelation(typeof(CodeBlockData), typeof(InterfaceVersionRootData), BlockInterfaceBaseData.CurrentLibraryInterface,
                (modified, linkchange) => this.HandleMultiFBUdtLinkChange(linkchange.LinkDestination, modified, linkchange)));
        }

        protected override void AnalyzeModification(ICoreObject modifiedObject, IObjectChanges changes,
            IXRefDataCollector dataCollector, IModelChanges modelChanges)
        {
            // Stored before ProcessLinkChanges because the handlers invoked from it read this
            // field.
            this.m_DataCollector = dataCollector;
            this.ProcessLinkChanges(modifiedObject, changes, this.m_HandableLinkRelations, modelChanges);
        }

        /// <summary>
        /// Returns true once an added or removed link has been processed. Returns false when the
        /// modified object is already deleted or the change is neither added nor removed.
        /// </summary>
        private bool HandleMultiFBUdtLinkChange(ICoreObject udtIvrd, ICoreObject udt, ILinkChange linkchange)
        {
            if (linkchange.IsAdded)
            {
                foreach (var multiIvrd in udtIvrd.GetLinkedObjects(InterfaceVersionRootData.UsedByVersions))
                {
                    ICoreObject[] blocks;
                    var blockOfMultiIvrd = multiIvrd.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
                    // Chooses the blocks per version: its UsedByBlock if set, otherwise all of its
                    // UsedByLibraryBlocks; a version with neither is skipped. For example, no
                    // UsedByBlock and two library blocks gives two usage refills.
                    if (blockOfMultiIvrd == null)
                    {
                        var blocksOfUnlockedMultiIvrd = multiIvrd.GetLinkedObjects(InterfaceVersionRootData.UsedByLibraryBlocks);
                        if (blocksOfUnlockedMultiIvrd == null || blocksOfUnlockedMultiIvrd.Count == 0)
                        {
                            continue;
                        }

                        blocks = blocksOfUnlockedMultiIvrd.ToArray();
                    }
                    else
                    {
                        blocks = new[] { blockOfMultiIvrd };
                    }

                    foreach (var block in blocks)
                    {
                        // Blocks inside the library environment get no usage refill.
                        if (IecplUtilities.IsInsideLibaryEnvironment(block))
                        {
                            continue;
                        }

                        var bulkHandler = new XRefUndoRedoBulkHandler();
                        // A running project recreate uses RecreateProject mode; any other change
                        // is synchronized as SingleChange.
                        var syncMode = m_DataCollector.RecreateInProgress ? XrefModelChangeSynchronizeTypes.RecreateProject : XrefModelChangeSynchronizeTypes.SingleChange;
                        bulkHandler.FillUsagesByInterface(block, syncMode, udt);
                    }
                }

                return true;
            }

            if (linkchange.IsRemoved)
            {
                if (udt.IsDeleted)
                {
                    return false;
                }

                foreach (var multiIvrd in udtIvrd.GetLinkedObjects(InterfaceVersionRootData.UsedByVersions))
                {
                    ICoreObject[] blocks;
                    var blockOfMultiIvrd = multiIvrd.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
                    if (blockOfMultiIvrd == null)
                    {
                        var blocksOfUnlockedMultiIvrd = multiIvrd.GetLinkedObjects(InterfaceVersionRootData.UsedByLibraryBlocks);
                        if (blocksOfUnlockedMultiIvrd == null || blocksOfUnlockedMultiIvrd.Count == 0)
                        {
                            continue;
                        }

                        blocks = blocksOfUnlockedMultiIvrd.ToArray();
                    }
                    else
                    {
                        blocks = new[] { blockOfMultiIvrd };
                    }

                    foreach (var block in blocks)
                    {
                        // Null entries in the block list are skipped.
                        if (block == null)
                        {
                            continue;
                        }

                        // References are removed only when the version's block is the modified
                        // object itself, compared by Id; other blocks using the version are left
                        // unchanged. The data source service is loaded anew for each match.
                        if (block.Id.Equals(udt.Id))
                        {
                            var xRefDataSourceService = IecplXRefSupportUtil.LoadXRefDataSourceService(udt);
                            xRefDataSourceService.RemoveReferencesOfSourceObject(udt);
                        }
                    }
                }

                return true;
            }
            return false;
        }
    }
}
