/*
 * Keeps cross-reference locations in step with the DerivesTo link from an instruction proxy to a
 * code block. The constructor registers one relation handler for that link. When the link is added
 * or removed, the handler adds or deletes a location that records the proxy as used by the
 * implementing block. CreateData replays the links of a proxy through the same handler, so a proxy
 * that is loaded or recreated gets its location as well.
 */
#region

using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.XRef.ExtensionContract.DataSource;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.Signals;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

#endregion

namespace Siemens.Welrator.Lang.CrossReference.XRefUndoRedo
{
    /// <summary>
    /// map the IECPLInstructionProxyData->IECPLInstructionImplementation instead of  IecplExtendedInstructionUsage->IECPLInstructionImplementation
    /// </summary>
    internal class XRefInstructionProxyLinkChangedAnalyzer : LinkChangeModelAnalyzerBase
    {
        public XRefInstructionProxyLinkChangedAnalyzer()
        {
            // The lambda passes the changed proxy as the modified object and the link destination,
            // the implementing code block, to the handler.
            m_HandableLinkRelations.Add(
                new ObjectFrameLinkRelation(
                    typeof (IECPLInstructionProxyData),
                    typeof (CodeBlockData),
                    IECPLInstructionProxyData.DerivesTo,
                    (modified, linkchange) =>
                        HandleLinkToInstructionImplementation(modified, linkchange.LinkDestination, linkchange)));
        }

        private bool HandleLinkToInstructionImplementation(ICoreObject instructionProxy, ICoreObject implementationObject, ILinkChange linkchange)
        {
            if (linkchange.IsAdded)
            {
                // Any existing location for this block and proxy pair is deleted before the add,
                // so the add starts from no entry for the pair.
                RemoveMapping(implementationObject, instructionProxy);
                AddMapping(implementationObject, instructionProxy);
                return true;
            }

            if (linkchange.IsRemoved)
            {
                RemoveMapping(implementationObject, instructionProxy);
                return true;
            }

            // A change that is neither an addition nor a removal returns false and leaves the
            // cross-reference data as it is.
            return false;
        }

        public override IEnumerable<string> RelevantTypes
        {
            // Only proxy objects reach this analyzer, which matches the source type of the single
            // registered relation.
            get { return new List<string> {IECPLInstructionProxyData.FullName}; }
        }

        protected override bool IsModifiedObjectCreated(ICoreObject modifiedObject, IModelChanges modelChanges)
        {
            // Returning false means no proxy change is treated as an object creation here.
            return false;
        }

        protected override void CreateData(ICoreObject modifiedObject, IXRefDataCollector dataCollector)
        {
            if (modifiedObject.IsTypeOf(IECPLInstructionProxyData.FullName))
            {
                IObjectChanges createdObjectChanges = new CreateObjectChanges();
                // A new CreateObjectChanges is passed, so the proxy's links go through the
                // registered handler as if the proxy had just been created.
                ProcessLinkChanges(modifiedObject, createdObjectChanges, m_HandableLinkRelations, null);
            }
        }

        private void RemoveMapping(ICoreObject implementingBlock, ICoreObject instructionProxy)
        {
            var instructionImplementationDescription =
                new XrefSourceObjectDescription(
                    IecplXRefSupportUtil.GetSupportedXRefObjectType(implementingBlock as Automation.Basics.Browsing.IBrowsable), implementingBlock.GetTarget(), implementingBlock);
            var proxyDescription = new XrefObjectDescription(
                IecplXRefSupportUtil.GetSupportedXRefObjectType(instructionProxy as Automation.Basics.Browsing.IBrowsable), instructionProxy.GetTarget(), instructionProxy);

            // The block is the source and the proxy is the location, with WriteAccess and Extended
            // usage. AddMapping builds the same two descriptions, so the delete targets exactly
            // the entry that the add creates.
            XRefDataSourceServiceCoordinator.DeleteLocation(instructionImplementationDescription, proxyDescription, Automation.XRef.Data.XRefRelationType.WriteAccess, Automation.XRef.Data.UsageKind.Extended);
        }

        private void AddMapping(ICoreObject implementingBlock, ICoreObject instructionProxy)
        {
            var instructionImplementationDescription =
                new XrefSourceObjectDescription(
                    IecplXRefSupportUtil.GetSupportedXRefObjectType(implementingBlock as Automation.Basics.Browsing.IBrowsable), implementingBlock.GetTarget(), implementingBlock);
            var proxyDescription = new XrefObjectDescription(
                IecplXRefSupportUtil.GetSupportedXRefObjectType(instructionProxy as Automation.Basics.Browsing.IBrowsable), instructionProxy.GetTarget(), instructionProxy);

            XRefDataSourceServiceCoordinator.AddLocation(instructionImplementationDescription, proxyDescription, Automation.XRef.Data.XRefRelationType.WriteAccess, Automation.XRef.Data.UsageKind.Extended);
        }
    }
}
