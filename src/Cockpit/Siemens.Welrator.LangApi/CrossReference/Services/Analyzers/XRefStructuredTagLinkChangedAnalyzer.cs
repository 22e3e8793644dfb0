/*
 * Keeps the cross-reference location between a structured tag (EAMTZTagData) and its user data
 * type in step with the link between them. The constructor registers one link relation for each
 * direction. Both relations funnel into HandleTagToUdtLinkAction, which receives the pair in
 * tag-then-type order. An added link deletes any existing location and writes a new one, and a
 * removed link only deletes it. For a modified tag, CreateData passes the tag's links through
 * ProcessLinkChanges with the same relations.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.XRef.ExtensionContract;
using Siemens.Automation.XRef.ExtensionContract.DataSource;
using Siemens.Welrator.Lang.CrossReference.XRefUndoRedo;
using Siemens.Welrator.Lang.DomainModelExtension;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.PlcLanguages.CrossReference.Services;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Automation.DomainModel;
using Siemens.Automation.XRef.Data;

namespace Siemens.Welrator.Lang.CrossReference.Services
{
    /// <summary>
    /// This class listens to changes between UDT and Structured Tag if the connection is established or removed
    /// </summary>
    internal class XRefStructuredTagLinkChangedAnalyzer : LinkChangeModelAnalyzerBase
    {
        public override IEnumerable<string> RelevantTypes { get { return new List<string>() { UserTypeData.FullName, EAMTZTagData.FullName }; } }

        /// <summary>
        /// Returns false for every object, whatever the model changes contain.
        /// </summary>
        protected override bool IsModifiedObjectCreated(ICoreObject modifiedObject, IModelChanges modelChanges)
        {
            return false;
        }

        /// <summary>
        /// Only tag objects are handled here. A fresh CreateObjectChanges and a null last argument
        /// are passed with the registered relations.
        /// </summary>
        protected override void CreateData(ICoreObject modifiedObject, IXRefDataCollector dataCollector)
        {
            if (modifiedObject.IsTypeOf(EAMTZTagData.FullName))
            {
                var objectChanges = new CreateObjectChanges();
                this.ProcessLinkChanges(modifiedObject, objectChanges, m_HandableLinkRelations, null);
            }
        }

        public XRefStructuredTagLinkChangedAnalyzer()
        {
            // From the tag side, the modified object is the tag and the link destination is the
            // user type.
            m_HandableLinkRelations.Add(new ObjectFrameLinkRelation(
                typeof(EAMTZTagData), typeof(UserTypeData),
                (RelationId)EAMTZTagData.DataTypeRef.Id,
                (modified, linkchange) => { return HandleTagToUdtLinkAction(linkchange, modified, linkchange.LinkDestination); }));

            // From the user type side via the inverse relation, the destination is the tag, so the
            // arguments are swapped to keep the tag-then-type order.
            m_HandableLinkRelations.Add(new ObjectFrameLinkRelation(
                typeof(UserTypeData), typeof(EAMTZTagData),
                (RelationId)BasicDataTypeData.DataTypeRefInverse.Id,
                (modified, linkchange) => { return HandleTagToUdtLinkAction(linkchange, linkchange.LinkDestination, modified); }));
        }

        /// <summary>
        /// On an added link, deleting before adding keeps a re-established link from leaving two
        /// identical locations. Changes that are neither added nor removed return false.
        /// </summary>
        protected bool HandleTagToUdtLinkAction(ILinkChange changedLink, ICoreObject structuredTag, ICoreObject udt)
        {
            if (changedLink == null) throw new ArgumentNullException(nameof(changedLink));

            if (changedLink.IsAdded)
            {
                RemoveStructuredTagToUdtRelation(structuredTag, udt);
                AddStructuredTagToUdtRelation(structuredTag, udt);

                return true;
            }
            else if (changedLink.IsRemoved)
            {
                RemoveStructuredTagToUdtRelation(structuredTag, udt);

                return true;
            }

            return false;
        }

        /// <summary>
        /// The location has the tag as an UdtInstance source and the user type as target, typed by
        /// GetSupportedXRefObjectType. It uses the Reference relation with SpecificType usage,
        /// which matches what the remove step deletes.
        /// </summary>
        private static void AddStructuredTagToUdtRelation(ICoreObject structuredTag, ICoreObject udt)
        {
            var source = new XrefSourceObjectDescription(SPLXRefObjectType.UdtInstance, structuredTag);
            var target = new XrefObjectDescription(IecplXRefSupportUtil.GetSupportedXRefObjectType(udt), udt);
            XRefDataSourceServiceCoordinator.AddLocation(source, target, XRefRelationType.Reference, (UsageKind)SPLUsageKind.SpecificType);
        }

        /// <summary>
        /// When the tag is already deleted, the target is taken from the user type instead. If no
        /// target results, nothing is deleted.
        /// </summary>
        private static void RemoveStructuredTagToUdtRelation(ICoreObject structuredTag, ICoreObject udt)
        {
            var target = (structuredTag.IsDeleted ? udt.GetTarget() : structuredTag.GetTarget());
            if (target == null)
                return;

            var structuredTagSource = new XrefSourceObjectDescription(SPLXRefObjectType.UdtInstance, target, structuredTag);
            var udtTarget = new XrefObjectDescription(IecplXRefSupportUtil.GetSupportedXRefObjectType(udt), target, udt);
            IecplXRefSupportUtil.LoadXRefDataSourceService(target).DeleteLocation(structuredTagSource, udtTarget, XRefRelationType.Reference, (UsageKind)SPLUsageKind.SpecificType);
        }
    }
}
