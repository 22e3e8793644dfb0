/*
 * Tests the IECPL cross-reference data source and the services around it: writing, deleting and
 * rebuilding rows in the host's XRef store, the change counter of source blocks, nested
 * transactions, the database synchronization state, the XRef support factory and its supports,
 * filter values, instance-DB relations, persistent object ids and the ident-manager cache. Each
 * test builds a fresh DataSourceModel. The data-source tests call ConsiderObjects first, except
 * the one showing that nothing is written in the Initial state. Rows are checked either as the
 * model's Rows text or as whole PlainHierarchyObject values, and small helpers make FC1 source
 * descriptions at a network location and reference descriptions for blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.CommonObjectIdService;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Automation.XRef.ServiceContract;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Welrator.Lang.CrossReference.Services.IndexReference;
using Siemens.Welrator.Lang.CrossReference.Services.ResultMatching;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable;
using Siemens.Welrator.Lang.CrossReference.XRefSupport;
using Siemens.Welrator.Lang.CrossReference.XRefSupport.IndirectRelations;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.PlcLanguages.Crossreference;
using Siemens.Welrator.PlcLanguages.Utilities;
using Xunit;
using static Siemens.Welrator.Lang.CrossReference.Tests.DataSourceModel;

namespace Siemens.Welrator.Lang.CrossReference.Tests
{
    public class DataSourceTests
    {
        private readonly DataSourceModel m_Model = new DataSourceModel();

        /// <summary>
        /// The conversion lets tests and InlineData use SPLXRefObjectType where the APIs take
        /// XRefObjectType.
        /// </summary>
        private static XRefObjectType T(SPLXRefObjectType type) => type;

        /// <summary>
        /// FC1 as a Function source with a read location; only the network id and uid vary.
        /// </summary>
        private XrefSourceObjectDescription Fc1At(int netId, int uid) =>
            new XrefSourceObjectDescription(T(SPLXRefObjectType.Function), m_Model.Fc1, Location(XRefAccessKind.Read, netId, uid));

        /// <summary>
        /// The reference type comes from the block itself, for example DataBlock for DB1.
        /// </summary>
        private XrefObjectDescription Ref(ICoreObject block) => new XrefObjectDescription(block.GetSupportedXRefObjectType(), block);

        // Add, delete and delete-by-location links; the counter of the source follows notification-based writes.
        [Fact]
        public void DataSource_WritesLinksIntoTheStore()
        {
            var dataSource = m_Model.ConsiderObjects().DataSource;

            // A notification-based write counts once on FC1's change counter.
            dataSource.AddLocation(Fc1At(1, 5), Ref(m_Model.Db1), XRefRelationType.Plain, UsageKind.Read, XRefUpdateContext.NotificationBased);

            var row = Assert.Single(m_Model.Store.Rows);
            // The source's location encodes network 1, uid 5 and the reference type DataBlock, and
            // takes 10 bytes.
            Assert.Equal(new PlainHierarchyObject(T(SPLXRefObjectType.Function), m_Model.Plc, m_Model.Fc1, Binary.Empty, Binary.Empty,
                LocationConverter.ToBinaryNetUid(1, 5, T(SPLXRefObjectType.DataBlock)), Binary.Empty), row.Source);
            Assert.Equal(new PlainHierarchyObject(T(SPLXRefObjectType.DataBlock), m_Model.Plc, m_Model.Db1, Binary.Empty, Binary.Empty, Binary.Empty), row.Reference);
            Assert.Equal(new ReferenceInfo(XRefRelationType.Plain, UsageKind.Read, 0), row.ReferenceInfo);
            Assert.Equal(10, row.Source.GetLocation().Length);
            Assert.Equal(1, ChangeCounter(m_Model.Fc1));

            // Undo/redo writes leave the counter alone; DB1's read row is removed only because its
            // relation and usage match the added ones.
            dataSource.AddLocation(Fc1At(1, 5), Ref(m_Model.Fb1), XRefRelationType.Plain, UsageKind.Call, XRefUpdateContext.UndoRedo);
            dataSource.DeleteLocation(Fc1At(1, 5), Ref(m_Model.Db1), XRefRelationType.Plain, UsageKind.Read, XRefUpdateContext.UndoRedo);
            Assert.Equal(new[] { "Function FC1 -> FunctionBlock FB1 Plain/Call" }, m_Model.Rows());

            // Deleting FC1's entries at this location for the FunctionBlock type removes the FB1
            // call row, and, being notification-based, raises the counter to 2.
            dataSource.DeleteSourceEntryWithLocation(Fc1At(1, 5), T(SPLXRefObjectType.FunctionBlock), XRefUpdateContext.NotificationBased);
            Assert.Empty(m_Model.Store.Rows);
            Assert.Equal(2, ChangeCounter(m_Model.Fc1));
        }

        [Fact]
        public void DataSource_WritesNothingWhileTheDatabaseStateIsInitial()
        {
            var dataSource = m_Model.DataSource;

            // While the state is Initial neither AddLocation nor FillUsages writes, and the
            // counter stays 0.
            dataSource.AddLocation(Fc1At(1, 5), Ref(m_Model.Db1), XRefRelationType.Plain, UsageKind.Read, XRefUpdateContext.NotificationBased);
            dataSource.FillUsages(m_Model.Fc1, XrefModelChangeSynchronizeTypes.XRefDataCompilableUnit);

            Assert.Empty(m_Model.Store.Rows);
            Assert.Equal(0, ChangeCounter(m_Model.Fc1));
        }

        [Theory]
        [InlineData(XRefRelationType.Usage, false, 1)]
        [InlineData(XRefRelationType.Plain, true, 1)]
        public void DataSource_DeleteMatchesOnlyWhatWasAdded(XRefRelationType relation, bool otherReference, int rowsLeft)
        {
            var dataSource = m_Model.ConsiderObjects().DataSource;
            // Without an update context the counter does not move, as the final assert shows.
            dataSource.AddLocation(Fc1At(1, 5), Ref(m_Model.Db1), XRefRelationType.Plain, UsageKind.Read);

            // A delete with another relation (Usage) or another reference (FB1_DB) matches
            // nothing, so the one row stays.
            dataSource.DeleteLocation(Fc1At(1, 5), Ref(otherReference ? m_Model.Fb1Db : m_Model.Db1), relation, UsageKind.Read);

            Assert.Equal(rowsLeft, m_Model.Store.Rows.Count);
            Assert.Equal(0, ChangeCounter(m_Model.Fc1));
        }

        [Fact]
        public void DataSource_RemovesObjectsAndReferencesOfSources()
        {
            var dataSource = m_Model.ConsiderObjects().DataSource;
            // Every link here is at network 1, uid 1 and written as undo/redo, so only the
            // explicit removals change the counter.
            void Add(ICoreObject source, ICoreObject reference) => dataSource.AddLocation(
                new XrefSourceObjectDescription(source.GetSupportedXRefObjectType(), source, Location(XRefAccessKind.Read, 1, 1)),
                Ref(reference), XRefRelationType.Plain, UsageKind.Read, XRefUpdateContext.UndoRedo);
            Add(m_Model.Fc1, m_Model.Db1);
            Add(m_Model.Fc1, m_Model.Fb1);
            Add(m_Model.Fb1, m_Model.Db1);

            // Both FC1 rows go while the FB1 row stays, and FC1's counter rises to 1.
            dataSource.RemoveReferencesOfSourceObject(m_Model.Fc1, true);
            Assert.Equal(new[] { "FunctionBlock FB1 -> DataBlock DB1 Plain/Read" }, m_Model.Rows());
            Assert.Equal(1, ChangeCounter(m_Model.Fc1));

            // While DB1 is flagged IsTRef, removing it keeps its referencing row; once cleared,
            // the row goes.
            m_Model.Db1.IsTRef = true;
            dataSource.RemoveObject(m_Model.Db1);
            Assert.Single(m_Model.Store.Rows);
            m_Model.Db1.IsTRef = false;
            dataSource.RemoveObject(m_Model.Db1);
            Assert.Empty(m_Model.Store.Rows);

            Add(m_Model.Fc1, m_Model.Db1);
            // Removing by the reference's hierarchy object also removes the row.
            dataSource.RemoveObject(m_Model.Store.Rows[0].Reference);
            Assert.Empty(m_Model.Store.Rows);
        }

        [Fact]
        public void DataSource_TransactionsQueueAndCommitOnce()
        {
            var dataSource = m_Model.ConsiderObjects().DataSource;

            // Rows are queued until the outermost transaction ends; leaving the inner one writes
            // nothing yet.
            using (dataSource.GetXRefDataSourceTransaction())
            {
                using (dataSource.GetXRefDataSourceTransaction())
                {
                    dataSource.AddLocation(Fc1At(1, 5), Ref(m_Model.Db1), XRefRelationType.Plain, UsageKind.Read, XRefUpdateContext.UndoRedo);
                }

                dataSource.AddLocation(Fc1At(1, 6), Ref(m_Model.Db1), XRefRelationType.Plain, UsageKind.Write, XRefUpdateContext.UndoRedo);
                Assert.Empty(m_Model.Store.Rows);
            }

            Assert.Equal(2, m_Model.Store.Rows.Count);

            // Inside the transaction the three notification-based writes do not touch the counter;
            // on commit it rises by one per write, to 3.
            using (dataSource.GetTransaction())
            {
                for (int uid = 7; uid < 10; uid++)
                {
                    dataSource.AddLocation(Fc1At(1, uid), Ref(m_Model.Db1), XRefRelationType.Plain, UsageKind.Read, XRefUpdateContext.NotificationBased);
                }

                Assert.Equal(0, ChangeCounter(m_Model.Fc1));
            }

            Assert.Equal(3, ChangeCounter(m_Model.Fc1));
        }

        [Theory]
        [InlineData(XRefUpdateContext.NotificationBased, false, 1)]
        [InlineData(XRefUpdateContext.UndoRedo, false, 0)]
        [InlineData(XRefUpdateContext.NotificationBased, true, 0)]
        public void DataSource_IncrementsTheChangeCounterOfLiveObjectsOnNotifications(XRefUpdateContext context, bool deleting, int expected)
        {
            // A block being deleted gets no increment even for notifications.
            m_Model.Fc1.IsDeleting = deleting;
            var dataSource = (IECPL_XRefDataSource)m_Model.ConsiderObjects().DataSource;

            // Only the NotificationBased context on a live block raises the counter, to 1.
            dataSource.IncrementChangeCounter(m_Model.Fc1, context);

            Assert.Equal(expected, ChangeCounter(m_Model.Fc1));
        }

        [Fact]
        public void DataSource_GivesTheSourceObjectOfAnInterfaceLocation()
        {
            var client = (IIECPL_XRefClientSupport)m_Model.ConsiderObjects().DataSource;
            // An FC1 interface member at id path [3, 7].
            var member = new Siemens.Welrator.PlcLanguages.BlockInterface.Browsable.UnifiedBrowsable(
                new Siemens.Welrator.PlcLanguages.BlockInterface.Browsable.UnifiedMember(m_Model.Fc1, new uint[] { 3, 7 }));

            var source = client.GetXRefHierarchyObjectForSourceObjectWithInterfaceLocation(m_Model.Fc1, member);

            Assert.Equal(T(SPLXRefObjectType.Function), source.GetXRefObjectType());
            // The location holds network 0, uid 0 and the id path: 19 bytes against 10 for a
            // network/uid-only location.
            Assert.Equal(LocationConverter.ToBinaryNetIdUidAndMemberIdPath(0, 0, new ArrayOfUInt(new uint[] { 3, 7 })), source.GetLocation());
            Assert.Equal(19, source.GetLocation().Length);
            Assert.True(LocationConverter.HasIdPathEncoded(source.GetLocation()));
        }

        [Fact]
        public void DataBaseSynchronization_CountsIdentAdaptions()
        {
            var synchronization = m_Model.Context.DlcManager.LoadByDlcId<IXRefDataBaseSynchronization>(DlcIds.Iecpl.CrossRef.XRefDataBaseSynchronization);
            Assert.Equal(XRefDataBaseSynchronizationState.Initial, synchronization.GetSynchronizationState());

            // Each enable returns its own handle; disposing the first twice still leaves the
            // handler active, so a repeated dispose does not count again and only the second
            // handle's dispose turns it off.
            var first = synchronization.EnableXRefSynchronisationOnIdentAdaption();
            var second = synchronization.EnableXRefSynchronisationOnIdentAdaption();
            first.Dispose();
            first.Dispose();
            Assert.True(synchronization.IsIdentChangedHandlerActive());
            second.Dispose();
            Assert.False(synchronization.IsIdentChangedHandlerActive());
        }

        // The rebuild of a block writes one link per location of its idents, and the links of its interface.
        [Fact]
        public void FillUsages_WritesTheLinksOfTheBlockIdentsAndInterface()
        {
            var dataSource = m_Model.ConsiderObjects().DataSource;

            // FC1 gives one row per located ident in the model's order; FB1 gives the rows of its
            // interface member typed by MotorData.
            dataSource.FillUsages(m_Model.Fc1, XrefModelChangeSynchronizeTypes.XRefDataCompilableUnit);
            dataSource.FillUsages(m_Model.Fb1, XrefModelChangeSynchronizeTypes.InitializeAllDependencies);

            Assert.Equal(new[]
            {
                "Function FC1 -> Tag Start Plain/Read",
                "Function FC1 -> DataBlockMember DB1 Plain/Write",
                "Function FC1 -> DataBlockMember DB1 Plain/Read",
                "Function FC1 -> TagMember Motor Plain/Read",
                "Function FC1 -> FunctionBlock FB1 Plain/Call",
                "Function FC1 -> DataBlock FB1_DB Plain/InstanceDB",
                "CodeBlockMember FB1 -> UserDataType MotorData TypeReference/Definition",
                "FunctionBlock FB1 -> UserDataType MotorData Plain/Definition",
            }, m_Model.Rows());
            // Row 2 is FC1's read of "DB1".values[3]: the sub-object is the values id and the
            // filter data holds index 3.
            var indexed = m_Model.Store.Rows[2].Reference;
            Assert.Equal(LocationConverter.ToBinaryMemberIdPath(new ArrayOfUInt(new[] { ValuesId })), indexed.GetSubObject());
            Assert.Equal(new[] { 3 }, IndexReferenceConverter.ToArray(indexed.GetFilterData(), 1).GetIndices()[0]);
            // Rebuilding does not raise FC1's change counter.
            Assert.Equal(0, ChangeCounter(m_Model.Fc1));
        }

        [Fact]
        public void FillUsages_ActsOnlyOnFullyGeneratedOfflineObjects()
        {
            var dataSource = m_Model.ConsiderObjects().DataSource;

            // None of the three calls writes: the Update type, an online environment and a block
            // that suppresses synchronization each stop it.
            dataSource.FillUsages(m_Model.Fc1, XrefModelChangeSynchronizeTypes.Update);
            m_Model.Context.EnvironmentType = EnvironmentType.Online;
            dataSource.FillUsages(m_Model.Fc1, XrefModelChangeSynchronizeTypes.XRefDataCompilableUnit);
            m_Model.Context.EnvironmentType = EnvironmentType.Offline;
            ((Block)IecplUtilities.GetBusinessLogicBlock(m_Model.Fc1)).SuppressXRefSynchronization = true;
            dataSource.FillUsages(m_Model.Fc1, XrefModelChangeSynchronizeTypes.XRefDataCompilableUnit);

            Assert.Empty(m_Model.Store.Rows);
        }

        private IXRefSupportFactory LoadFactory()
        {
            // The supports need a location-text service, so it is registered before the factory is
            // loaded.
            m_Model.Context.Register(DlcIds.Iecpl.CrossRef.LocationTextService, new BlockNameLocationText());
            var dlcManager = m_Model.Context.DlcManager;
            // Exactly one DLC must offer the factory interface.
            var meta = Assert.Single(dlcManager.FindDlcMetaInfos(new DlcLoadFilter { InterfaceIds = new[] { nameof(IXRefSupportFactory) } }));
            return (IXRefSupportFactory)dlcManager.Load(meta.ServiceId);
        }

        // The factory finds the support of a browsable or an object type; the supports make hierarchy objects.
        [Fact]
        public void SupportFactory_FindsTheSupportsAndTheirHierarchyObjects()
        {
            var factory = LoadFactory();
            var plc = m_Model.Plc;
            // A label browsable of FC1 with ref id 42.
            var label = new LabelXRefBrowsable(m_Model.Fc1, 42);
            // Member [1, 2] of DB1 with no index on the first level and index 3 on the second.
            var member = UnifiedMemberAccessXRefBrowsable.CreateXRefBrowsable(m_Model.Db1, new ArrayOfUInt(new uint[] { 1, 2 }), new XRefIndexInformation(new[] { null, new[] { 3 } }));
            var tagMember = new VariableTagMemberAccessXRefBrowsable(m_Model.Motor, new ArrayOfUInt(new uint[] { 4, 5 }), new XRefIndexInformation(new[] { null, new[] { 2 } }));

            Assert.Equal(11, factory.CreateXRefSupports().Count());
            Assert.IsType<LabelXRefSupport>(factory.GetHandlingXRefSupport(label));
            Assert.IsType<LabelXRefSupport>(factory.GetHandlingXRefSupport(T(SPLXRefObjectType.IecplLabel)));
            Assert.IsType<InterfaceXRefSupport>(factory.GetHandlingXRefSupport(T(SPLXRefObjectType.iecpl_s7_db_member)));
            Assert.IsType<PlcTagXRefSupport>(factory.GetHandlingXRefSupport(T(SPLXRefObjectType.BlockVariableReferenceAccess)));
            Assert.IsType<CodeBlockXRefSupport>(factory.GetHandlingXRefSupport(m_Model.Fc1));

            Assert.Equal(new PlainHierarchyObject(T(SPLXRefObjectType.DataBlock), plc, m_Model.Db1, Binary.Empty, Binary.Empty, Binary.Empty),
                factory.GetHandlingXRefSupport(m_Model.Db1).GetXRefHierarchyObject(m_Model.Db1));
            // The label's ref id becomes the sub-object as four bytes, 42 first.
            Assert.Equal(new PlainHierarchyObject(T(SPLXRefObjectType.iecpl_s7_label), plc, m_Model.Fc1, new Binary(new byte[] { 42, 0, 0, 0 }), Binary.Empty, Binary.Empty),
                factory.GetHandlingXRefSupport(label).GetXRefHierarchyObject(label));
            var memberPath = LocationConverter.ToBinaryMemberIdPath(new ArrayOfUInt(new uint[] { 1, 2 }));
            var indices = IndexReferenceConverter.ToBinary(new[] { null, new[] { 3 } }, new List<IecplXRefSupportUtil.RefSign>());
            Assert.Equal(new PlainHierarchyObject(T(SPLXRefObjectType.iecpl_s7_db_member), plc, m_Model.Db1, memberPath, Binary.Empty, Binary.Empty, indices),
                factory.GetHandlingXRefSupport(member).GetXRefHierarchyObject(member));
            var tagHierarchyObject = factory.GetHandlingXRefSupport(tagMember).GetXRefHierarchyObject(tagMember);
            // For a tag member only type, tag and member path are compared; the filter data is
            // just checked to be non-empty.
            Assert.Equal((T(SPLXRefObjectType.IecplPlcTagMember), m_Model.Motor, LocationConverter.ToBinaryMemberIdPath(new ArrayOfUInt(new uint[] { 4, 5 }))),
                (tagHierarchyObject.GetXRefObjectType(), tagHierarchyObject.GetPrimaryObject(), tagHierarchyObject.GetSubObject()));
            Assert.False(tagHierarchyObject.GetFilterData().IsEmpty);
        }

        [Fact]
        public void SupportFactory_UnknownTypesThrow()
        {
            var factory = LoadFactory();

            // An unknown core-object type, the Unspecified type and ArrayDB each throw
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => factory.GetHandlingXRefSupport(new CoreObject("Some.Other.Type", "x")));
            Assert.Throws<ArgumentException>(() => factory.GetHandlingXRefSupport(XRefObjectType.Unspecified));
            Assert.Throws<ArgumentException>(() => factory.GetHandlingXRefSupport(T(SPLXRefObjectType.ArrayDB)));
        }

        [Fact]
        public void Supports_CheckTypesAndGiveTheirServices()
        {
            var supports = LoadFactory().CreateXRefSupports().ToList();
            var dataBlockSupport = (IXRefSupportChecker)supports.OfType<DataBlockXRefSupport>().Single();
            var interfaceSupport = (IServiceProvider)supports.OfType<InterfaceXRefSupport>().Single();
            var codeBlockSupport = (IServiceProvider)supports.OfType<CodeBlockXRefSupport>().Single();

            // The data-block support accepts DB1 but not the tag table.
            Assert.True(dataBlockSupport.IsTypeSupported(m_Model.Db1));
            Assert.False(dataBlockSupport.IsTypeSupported(m_Model.TagTable));
            // Only the interface support offers related instance-DB members and array-index
            // matching; the code-block support has no indirect-objects provider.
            Assert.IsType<RelatedInstanceDBMembers>(interfaceSupport.GetService(typeof(IIndirectedObjectsProvider)));
            Assert.IsType<XRefArrayIndexMatching>(interfaceSupport.GetService(typeof(IXRefArrayIndexMatching)));
            Assert.NotNull(codeBlockSupport.GetService(typeof(IXRefResultMatching)));
            Assert.Null(codeBlockSupport.GetService(typeof(IIndirectedObjectsProvider)));
        }

        // The filter attributes of a row and the values the filter offers.
        [Fact]
        public void Filtering_GivesObjectTypeAccessTypeAndDefaults()
        {
            var supports = LoadFactory().CreateXRefSupports().ToList();
            var support = supports.OfType<DataBlockXRefSupport>().Single();
            var filtering = (IXRefFilteringSupport)((IServiceProvider)support).GetService(typeof(IXRefFilteringSupport));
            var db1 = support.GetXRefHierarchyObject(m_Model.Db1);
            // A DataBlock source at network 1, uid 2, used for the access-type lookups.
            var source = new PlainHierarchyObject(T(SPLXRefObjectType.DataBlock), m_Model.Plc, m_Model.Db1, Binary.Empty, Binary.Empty,
                LocationConverter.ToBinaryNetUid(1, 2, XRefObjectType.Unspecified));
            // Reads the access type the filter shows for a row with the given relation and usage.
            UsageKind Access(XRefRelationType relation, UsageKind usage)
            {
                Assert.True(filtering.TryGetFilteringAttribute(FilterableAttribute.ReferenceAccessType, XRefRuleApplicationPoint.FilterableObject,
                    support.GetDisplayInformation(source, new ReferenceInfo(relation, usage, 0)), out UsageKind value));
                return value;
            }

            Assert.True(filtering.TryGetFilteringAttribute(FilterableAttribute.ReferenceType, XRefRuleApplicationPoint.FilterableObject,
                support.GetDisplayInformation(db1), out XRefObjectType objectType));
            Assert.Equal(T(SPLXRefObjectType.DataBlock), objectType);
            // A Plain return is filtered as Output, and a HardConstraint system-constant operation
            // has no access value.
            Assert.Equal(UsageKind.Output, Access(XRefRelationType.Plain, UsageKind.Return));
            Assert.Equal(UsageKind.Read, Access(XRefRelationType.Plain, UsageKind.Read));
            Assert.Equal(UsageKind.NoValue, Access(XRefRelationType.HardConstraint, UsageKind.SystemConstantOperation));

            Assert.True(filtering.TryGetDefaultValues(FilterableAttribute.ReferenceAccessType, m_Model.Fc1, out IReadOnlyList<DefaultValue<UsageKind>> usages));
            // 16 access-type defaults starting with AddressComment, and 14 reference-type defaults
            // from OrganizationBlock to TagMember.
            Assert.Equal((16, UsageKind.AddressComment), (usages.Count, usages[0].Value));
            Assert.True(filtering.TryGetDefaultValues(FilterableAttribute.ReferenceType, m_Model.Fc1, out IReadOnlyList<DefaultValue<XRefObjectType>> types));
            Assert.Equal((14, T(SPLXRefObjectType.OrganizationBlock), T(SPLXRefObjectType.TagMember)), (types.Count, types[0].Value, types[13].Value));
            Assert.Equal("Tag member", types[13].DisplayText.ToString());

            var udtVersionFiltering = (IXRefFilteringSupport)supports.OfType<UdtVersionXRefSupport>().Single().GetService(typeof(IXRefFilteringSupport));
            // The UDT-version support offers no access-type defaults.
            Assert.False(udtVersionFiltering.TryGetDefaultValues(FilterableAttribute.ReferenceAccessType, m_Model.Fc1, out usages));
        }

        // FBs and UDTs lead to their instance DBs, instance DBs to their FB.
        [Theory]
        [InlineData("FB1", SPLXRefObjectType.iecpl_s7_db_member, "FB1_DB")]
        [InlineData("FB1_DB", SPLXRefObjectType.iecpl_s7_fb_member, "FB1")]
        [InlineData("DB1", SPLXRefObjectType.Unspecified, null)]
        public void RelatedInstanceDBMembers_FollowTheInstanceRelations(string block, SPLXRefObjectType expectedType, string expectedBlock)
        {
            // The FB-member support supplies the provider that follows instance relations.
            var support = LoadFactory().GetHandlingXRefSupport(T(SPLXRefObjectType.iecpl_s7_fb_member));
            var provider = (IIndirectedObjectsProvider)((IServiceProvider)support).GetService(typeof(IIndirectedObjectsProvider));
            var blockObject = new[] { m_Model.Fb1, m_Model.Fb1Db, m_Model.Db1 }.Single(b => b.Name == block);
            var sub = LocationConverter.ToBinaryMemberIdPath(new ArrayOfUInt(new uint[] { 1 }));
            // The sub-object and filter data are carried over unchanged into every related object.
            var filter = new Binary(new byte[] { 2, 1 });

            var related = provider.GetIndirectedObjects(new PlainHierarchyObject(T(SPLXRefObjectType.iecpl_s7_fb_member), m_Model.Plc, blockObject, sub,
                Binary.Empty, Binary.Empty, filter)).ToList();

            // FB1 leads to FB1_DB as a DB member, FB1_DB back to FB1 as an FB member, and a global
            // DB leads nowhere.
            Assert.Equal(expectedBlock == null ? new string[0] : new[] { expectedBlock }, related.Select(r => r.GetPrimaryObject().Name));
            Assert.All(related, r => Assert.Equal((T(expectedType), sub, filter), (r.GetXRefObjectType(), r.GetSubObject(), r.GetFilterData())));
        }

        // The persistent ids of label and member-access browsables are written and resolved back.
        [Fact]
        public void CommonObjectIds_RoundTripThroughTheSupportAndResolverDlcs()
        {
            var idPath = new ArrayOfUInt(new uint[] { 1, 2 });
            var indices = new XRefIndexInformation(new[] { null, new[] { 3 } });

            var label = (LabelXRefBrowsable)RoundTrip(new LabelXRefBrowsable(m_Model.Fc1, 42), m_Model.Fc1);
            var tagMember = (VariableTagMemberAccessXRefBrowsable)RoundTrip(new VariableTagMemberAccessXRefBrowsable(m_Model.Motor, idPath, indices), m_Model.Motor);
            var member = (UnifiedMemberAccessXRefBrowsable)RoundTrip(UnifiedMemberAccessXRefBrowsable.CreateXRefBrowsable(m_Model.Db1, idPath, indices), m_Model.Db1);

            Assert.Equal((m_Model.Fc1, 42), (label.RootObject, label.RefId));
            Assert.Equal(idPath, tagMember.IdPath);
            Assert.Equal(3, tagMember.GetIndexInformation().GetIndices()[1][0]);
            Assert.Equal(idPath, member.IdPath);
            Assert.Equal(3, member.GetIndexInformation().GetIndices()[1][0]);
            // A member-access browsable with empty index information does not resolve back: the
            // result is null.
            Assert.Null(RoundTrip(UnifiedMemberAccessXRefBrowsable.CreateXRefBrowsable(m_Model.Db1, idPath, new XRefIndexInformation()), m_Model.Db1));
        }

        private object RoundTrip(IBrowsable browsable, ICoreObject expectedParent)
        {
            var support = (ICommonObjectIdSupport)browsable.GetService(typeof(ICommonObjectIdSupport));
            var stream = new CommonObjectIdStream();
            // WriteId fills the stream and returns the parent the id is relative to, which must be
            // the browsable's root object.
            var parent = support.WriteId(browsable, CommonObjectIdFormat.Persistent, stream);
            Assert.Same(expectedParent, parent);
            // The resolver is loaded from the DLC id the support names and reads the stream back
            // against that parent.
            var resolver = (ICommonObjectIdResolver)m_Model.Context.DlcManager.Load(support.ResolverDlcId);
            return resolver.Resolve(CommonObjectIdFormat.Persistent, stream, parent);
        }

        // One registered ident manager per object while a command runs; the failsafe check is cached.
        [Fact]
        public void Cache_KeepsIdentManagersPerCommandAndCachesTheFailsafeCheck()
        {
            var cache = new IecplXRefCache();
            var processor = m_Model.Context.DlcManager.LoadByDlcId<ICommandProcessor>(DlcIds.Platform.CommonServices.CommandProcessor);
            var identManager = (BlockIdentManager)IdentManagerUtilities.GetIdentManagerFor(m_Model.Fc1);
            cache.RegisterToCommandEvent(m_Model.Context);
            // Within the running command both lookups must give the same registered ident manager.
            var command = new Command("Application.MU.Update")
            {
                Handler = c => Assert.Same(cache.GetRegisteredIdentManagerFor(m_Model.Fc1), cache.GetRegisteredIdentManagerFor(m_Model.Fc1))
            };

            processor.Execute(command);

            Assert.True(cache.IsRegisteredForExecuteEvent);
            // The command left one cookie, in container-register mode and disposed when the
            // command ended.
            var cookie = Assert.Single(identManager.Cookies);
            Assert.Equal((IdentManagerRegisterMode.InitializeContainerRegister, true), (cookie.Mode, cookie.IsDisposed));
            // Outside a command each lookup registers again, adding a second cookie.
            cache.GetRegisteredIdentManagerFor(m_Model.Fc1);
            Assert.Equal(2, identManager.Cookies.Count);

            var block = (Block)IecplUtilities.GetBusinessLogicBlock(m_Model.Fc1);
            block.SuppressXRefSynchronization = true;
            // The failsafe check asks the block once; the second call is answered from the cache,
            // so the block counts a single query.
            Assert.True(cache.GetSuppressionOfXRefDataBaseSynchronizationForFailsafeBlockNeccessaryFor(m_Model.Fc1));
            Assert.True(cache.GetSuppressionOfXRefDataBaseSynchronizationForFailsafeBlockNeccessaryFor(m_Model.Fc1));
            Assert.Equal(1, block.SuppressionQueries);
        }

        /// <summary>Location texts for the supports: the block name and the network.</summary>
        private sealed class BlockNameLocationText : ILocationTextService
        {
            public MultilingualText GetXRefLocationUIText(ICoreObject coreBlock, int netid, int uid) =>
                "@" + coreBlock.GetCoreAttributes().Name + (netid > 0 ? " NW" + netid : string.Empty);
        }
    }
}
