/*
 * Runs the cross-reference model analyzers end to end on a small PLC model. The analyzer factory
 * is found through the DLC manager by its interface id. Its analyzers are fed object changes or
 * ident notifications, and the tests check the rows and bit ranges that end up in the model's
 * store. xUnit creates a new class instance for every test, so each test starts with its own
 * model, store and ident managers. Several tests pick analyzers by their position in the factory's
 * list, so they depend on the order the first test pins down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.DataSource;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable;
using Siemens.Welrator.Lang.CrossReference.XRefUndoRedo.PlcTagAddress;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.PlcLanguages.Crossreference;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Xunit;
using static Siemens.Welrator.Lang.CrossReference.Tests.DataSourceModel;

namespace Siemens.Welrator.Lang.CrossReference.Tests
{
    /// <summary>The model analyzers as the host's XRef infrastructure runs them, on the small PLC of <see cref="DataSourceModel"/>.</summary>
    public class AnalyzerTests
    {
        /// <summary>
        /// DLC id of the global ident notification service; Notifications loads it under this id
        /// and casts it to the concrete type so tests can fire notifications and count
        /// subscriptions.
        /// </summary>
        private const string GlobalNotificationService = "PlcLanguages.IdentManager.GlobalNotificationService";
        /// <summary>
        /// The model returned by ConsiderObjects is the one every member below reads from.
        /// </summary>
        private readonly DataSourceModel m_Model = new DataSourceModel().ConsiderObjects();

        /// <summary>
        /// The full set of FC1 rows in the order the store reports them. Tests compare prefixes and
        /// suffixes of this list: for example, deleting the Start tag must leave exactly Skip(1),
        /// and two ident writes must leave Take(2). Any change to the order breaks those tests.
        /// </summary>
        private static readonly string[] s_Fc1Rows =
        {
            "Function FC1 -> Tag Start Plain/Read",
            "Function FC1 -> DataBlockMember DB1 Plain/Write",
            "Function FC1 -> DataBlockMember DB1 Plain/Read",
            "Function FC1 -> TagMember Motor Plain/Read",
            "Function FC1 -> FunctionBlock FB1 Plain/Call",
            "Function FC1 -> DataBlock FB1_DB Plain/InstanceDB",
        };

        /// <summary>The analyzer factory, found and loaded through the DLC manager as the XRef infrastructure does.</summary>
        private IAnalyzerFactory Factory()
        {
            var dlcManager = m_Model.Context.DlcManager;
            // Assert.Single fails the test unless exactly one DLC is registered for the interface
            // id "IAnalyzerFactory".
            var meta = Assert.Single(dlcManager.FindDlcMetaInfos(new DlcLoadFilter { InterfaceIds = new[] { nameof(IAnalyzerFactory) } }));
            // The factory is loaded by the service id from that meta info, not by a fixed DLC id.
            return (IAnalyzerFactory)dlcManager.Load(meta.ServiceId);
        }

        /// <summary>
        /// Each call creates a new list. Indices used below: 0 and 1 are the create/delete
        /// analyzers (undo/redo first), 2 and 3 the change counter analyzers, 4 to 7 the link
        /// analyzers in factory order, 8 PlcTagAnalyzer and 9 the instruction proxy link analyzer.
        /// </summary>
        private List<IModelAnalyzer> Analyzers() => Factory().CreateAnalyzers().ToList();

        /// <summary>
        /// Single throws when the factory yields no analyzer of type T or more than one.
        /// </summary>
        private T Analyzer<T>() => Analyzers().OfType<T>().Single();

        /// <summary>
        /// A new context on every read, but always over the same model store, so consecutive feeds
        /// add to the same rows.
        /// </summary>
        private IDataCollectionContext Collection => new DataCollectionContext(m_Model.Store);

        /// <summary>
        /// Builds a change set holding only the modified object, and passes that same object as the
        /// only modified object.
        /// </summary>
        private void Feed(IModelAnalyzer analyzer, ICoreObject modified, IObjectChanges changes) =>
            analyzer.AnalyzeModifications(new[] { modified }, new ModelChanges().Add(modified, changes), Collection);

        /// <summary>
        /// With isAdded false the change describes a removed link; the link tests use this to undo
        /// an added one.
        /// </summary>
        private void FeedLink(IModelAnalyzer analyzer, ICoreObject modified, bool isAdded, RelationId relation, ICoreObject destination) =>
            Feed(analyzer, modified, ObjectChanges.Linked(isAdded, relation, destination));

        private GlobalIdentNotificationService Notifications =>
            (GlobalIdentNotificationService)m_Model.Context.DlcManager.Load(GlobalNotificationService);

        /// <summary>
        /// FC1's ident manager as the concrete BlockIdentManager, whose Add, Idents and
        /// ContextProviderGuid the tests use.
        /// </summary>
        private BlockIdentManager Fc1Idents => (BlockIdentManager)IdentManagerUtilities.GetIdentManagerFor(m_Model.Fc1);

        // The factory makes the analyzers; its ident analyzer keeps the store in step with the ident changes of a block.
        [Fact]
        public void Factory_CreatesTheAnalyzersAndFollowsIdentChanges()
        {
            var factory = Factory();

            // This order is what the index-based tests rely on.
            Assert.Equal(new[]
            {
                "XRefCreateAndDeleteForUndoRedoAnalyzer", "XRefCreateAndDeleteAnalyzer", "XRefChangeCounterForUndoRedoAnalyzer",
                "XRefChangeCounterAnalyzer", "XRefStructuredTagLinkChangedAnalyzer", "XRefTypeInstanceLinkChangedAnalyzer",
                "XRefDataBlockLinkChangedAnalyzer", "XRefObjectToIdentLinkChangedAnalyzer", "PlcTagAnalyzer", "XRefInstructionProxyLinkChangedAnalyzer"
            }, factory.CreateAnalyzers().Select(a => a.GetType().Name));
            // The same factory object also acts as a structure analyzer factory and yields exactly
            // one analyzer.
            Assert.IsType<PlcTagStructureAnalyzer>(Assert.Single(((IStructureAnalyzerFactory)factory).CreateAnalyzers()));
            // At this point the notification service holds exactly two subscriptions.
            Assert.Equal(2, Notifications.SubscriptionCount);

            // Without the ident changed handler: the write bumps the change counter, the next read writes the links.
            Notifications.Fire(NotificationType.AfterWrite, Fc1Idents, 1);
            // The AfterWrite for ref id 1 raised FC1's change counter from 0 to 1 but wrote no row
            // yet.
            Assert.Equal(1, ChangeCounter(m_Model.Fc1));
            Assert.Empty(m_Model.Rows());
            // The AfterRead for the same ref id is what writes its single row.
            Notifications.Fire(NotificationType.AfterRead, Fc1Idents, 1);
            Assert.Equal(new[] { "Function FC1 -> Tag Start Plain/Read" }, m_Model.Rows());

            // With it: the write itself writes them.
            var synchronization = m_Model.Context.DlcManager.LoadByDlcId<IXRefDataBaseSynchronization>(DlcIds.Iecpl.CrossRef.XRefDataBaseSynchronization);
            // The second write is fired inside the using block, while the disposable that enabled
            // synchronization is still undisposed.
            using (synchronization.EnableXRefSynchronisationOnIdentAdaption())
                Notifications.Fire(NotificationType.AfterWrite, Fc1Idents, 2);
            // The counter moves to 2. The row from the earlier read stays, and the write of ref id
            // 2 adds the DB1 write row, giving the first two rows of s_Fc1Rows.
            Assert.Equal(2, ChangeCounter(m_Model.Fc1));
            Assert.Equal(s_Fc1Rows.Take(2), m_Model.Rows());
        }

        // Each row the rebuild writes for an ident is shown by the support of its type, and goes with the ident.
        [Fact]
        public void IdentRows_AreShownByTheSupportOfTheirTypeAndRemovedWithTheirIdent()
        {
            // Only loads the factory; the returned factory itself is not used.
            Factory();
            // A constant of FC1's interface with member id 40; Members comes from the statically
            // imported model class.
            var constant = Members(m_Model.Fc1).Add(new Member("max", 40, "Int", Section.Constant));
            // Each new ident gets its own location, so every one of them yields its own row.
            Fc1Idents.Add(new LocalConstantIdent(constant)).At(Location(XRefAccessKind.Read, 3, 8));
            var proxy = new CoreObject(IECPLInstructionProxyData.FullName, "TON", m_Model.Plc);
            // Registers the proxy as instruction TON version 1.0 in the library reached through
            // the PLC's IPLCInfo service, so the instruction ident can be resolved.
            m_Model.Plc.AddService<IPLCInfo>(new PLCInfo(new Lang.PlcLibrary.DOLExternal.PlcLibrary { Instructions = { [proxy] = new Lang.PlcLibrary.DOLExternal.PlcLibInstruction("TON", new Version(1, 0), "") } }));
            Fc1Idents.Add(new InstructionIdent(proxy)).At(Location(XRefAccessKind.Call, 3, 9));
            // Ref id 30 ties this label to the browsable built below with the same id.
            Fc1Idents.Add(new LabelIdent("Retry") { RefId = 30 }).At(Location(XRefAccessKind.Read, 3, 10));
            // Rebuilds all of FC1's usages as a compilable unit, writing the rows of the old and
            // the new idents.
            m_Model.DataSource.FillUsages(m_Model.Fc1, XrefModelChangeSynchronizeTypes.XRefDataCompilableUnit);
            var supports = m_Model.Supports();

            Assert.Equal(9, m_Model.Store.Rows.Count);
            // Every row, whatever its object type, must have a support that gives it display
            // information; a null for any row fails the test.
            foreach (var row in m_Model.Store.Rows)
                Assert.NotNull(supports.GetHandlingXRefSupport(row.Reference.GetXRefObjectType()).GetDisplayInformation(row.Reference));
            var label = new LabelXRefBrowsable(m_Model.Fc1, 30);
            // The label browsable for FC1 and ref id 30 must map to the reference of one of the
            // written rows.
            Assert.Contains(supports.GetHandlingXRefSupport(label).GetXRefHierarchyObject(label), m_Model.Store.Rows.Select(r => r.Reference));

            // Every ident is marked deleted before the notification carries all their ref ids at
            // once.
            foreach (IdentBase ident in Fc1Idents.Idents)
                ident.IsDeleted = true;
            using (m_Model.Context.DlcManager.LoadByDlcId<IXRefDataBaseSynchronization>(DlcIds.Iecpl.CrossRef.XRefDataBaseSynchronization).EnableXRefSynchronisationOnIdentAdaption())
                Notifications.Fire(NotificationType.AfterWrite, Fc1Idents, Fc1Idents.Idents.Select(i => i.RefId).ToArray());
            // With synchronization enabled, that one write must remove every row, including those
            // of the three added idents.
            Assert.Empty(m_Model.Store.Rows);
        }

        [Fact]
        public void Factory_ThrowsWhenTheCacheCouldNotRegisterForCommands()
        {
            // Puts null in place of the command processor, so creating the analyzers must fail.
            m_Model.Context.Register(DlcIds.Platform.CommonServices.CommandProcessor, (object)null);

            var error = Assert.Throws<Exception>(() => Analyzers());

            // Only the start of the message is checked, so text appended after it does not matter.
            Assert.StartsWith("IdentManagerCache was not initialized!", error.Message);
        }

        /// <summary>
        /// counter and rows are FC1's change counter and row count expected after one write and one
        /// read of ref id 1.
        /// </summary>
        [Theory]
        [InlineData("256E1960-4E24-4683-B45C-42199F207B31", false, 1, 1)] // the block's own ident manager
        [InlineData("00000000-0000-0000-0000-000000000001", false, 0, 0)] // another provider's: no work
        [InlineData("256E1960-4E24-4683-B45C-42199F207B31", true, 0, 0)] // a block being deleted
        public void IdentChanges_AreTakenOnlyFromTheInternalManagerOfLiveBlocks(string provider, bool deleting, int counter, int rows)
        {
            Factory();
            // Both properties are set before any notification fires, so the handlers see them from
            // the first call.
            Fc1Idents.ContextProviderGuid = provider;
            m_Model.Fc1.IsDeleting = deleting;

            Notifications.Fire(NotificationType.AfterWrite, Fc1Idents, 1);
            Notifications.Fire(NotificationType.AfterRead, Fc1Idents, 1);

            // Comparing a tuple reports both values in one failure.
            Assert.Equal((counter, rows), (ChangeCounter(m_Model.Fc1), m_Model.Rows().Length));
        }

        // A replayed change counter (undo/redo) rebuilds the block; created blocks are filled, deleted objects removed.
        [Theory]
        [InlineData(true, 6)]
        [InlineData(false, 1)]
        public void ChangeCounter_RebuildsTheBlockWhenBothNotificationsOfAnUndoCame(bool beforeRead, int rows)
        {
            // Seeds the store with one undo/redo row, FC1 writing Start, so a rebuild can be told
            // apart from no rebuild.
            m_Model.DataSource.AddLocation(new XrefSourceObjectDescription((XRefObjectType)SPLXRefObjectType.Function, m_Model.Fc1, Location(XRefAccessKind.Read, 9, 9)),
                new XrefObjectDescription((XRefObjectType)SPLXRefObjectType.Tag, m_Model.Start), XRefRelationType.Plain, UsageKind.Write, XRefUpdateContext.UndoRedo);
            var analyzers = Analyzers();
            // An attribute change of XRefChangeCounter on IGeneralBlockSourceData, as a replayed
            // undo produces it.
            var changes = ObjectChanges.Attribute("IGeneralBlockSourceData", "XRefChangeCounter");

            // With beforeRead true, analyzer 2 sees the change before analyzer 3. The seeded row
            // is then replaced by the six rows of s_Fc1Rows; without it the one seeded row stays.
            if (beforeRead)
                Feed(analyzers[2], m_Model.Fc1, changes);
            Feed(analyzers[3], m_Model.Fc1, changes);

            Assert.Equal(rows, m_Model.Rows().Length);
            Assert.Equal(beforeRead, m_Model.Rows().SequenceEqual(s_Fc1Rows));
        }

        [Fact]
        public void CreateAndDelete_FillsCreatedBlocksAndRemovesDeletedObjects()
        {
            var analyzers = Analyzers();

            // The undo/redo create analyzer alone writes nothing for the creation.
            Feed(analyzers[0], m_Model.Fc1, ObjectChanges.Created());
            Assert.Empty(m_Model.Rows());
            // The plain create analyzer fills the created block with all six rows.
            Feed(analyzers[1], m_Model.Fc1, ObjectChanges.Created());
            Assert.Equal(s_Fc1Rows, m_Model.Rows());

            // Deleting the Start tag removes only the row that targets it.
            Feed(analyzers[1], m_Model.Start, ObjectChanges.Deleted());
            Assert.Equal(s_Fc1Rows.Skip(1), m_Model.Rows());
            Feed(analyzers[1], m_Model.Fc1, ObjectChanges.Deleted());
            Assert.Empty(m_Model.Rows());

            // CreateData on FC1, FB1 and Start together must yield 8 rows.
            analyzers[1].CreateData(new ICoreObject[] { m_Model.Fc1, m_Model.Fb1, m_Model.Start }, Collection);
            Assert.Equal(8, m_Model.Rows().Length);
        }

        // Added links between objects become XRef rows.
        [Fact]
        public void LinkAnalyzers_WriteTheRowsOfAddedLinks()
        {
            var analyzers = Analyzers();
            // Proxy object below the program blocks, target of the instruction proxy link fed
            // below.
            var proxy = new CoreObject(IECPLInstructionProxyData.FullName, "GEN_PROXY", m_Model.ProgramBlocks);
            var udtVersion = new CoreObject(InterfaceVersionRootData.FullName, "MotorData V1", m_Model.Udt);
            var fbVersion = new CoreObject(InterfaceVersionRootData.FullName, "FB1 V1", m_Model.Fb1);
            // Version chain: the UDT's version is used by FB1's version, which is used by FB1. The
            // type-instance analyzer follows it to write the last two expected rows.
            udtVersion.Link(InterfaceVersionRootData.UsedByVersions, fbVersion);
            fbVersion.Link(InterfaceVersionRootData.UsedByBlock, m_Model.Fb1);

            // Expected rows follow the order of these feeds; the UDT's version link yields two
            // rows.
            FeedLink(analyzers[6], m_Model.Fb1Db, true, DataBlockData.IsGeneratedFrom, m_Model.Fb1);
            FeedLink(analyzers[4], m_Model.Motor, true, EAMTZTagData.DataTypeRef.Id, m_Model.Udt);
            FeedLink(analyzers[9], proxy, true, IECPLInstructionProxyData.DerivesTo, m_Model.Fb1);
            FeedLink(analyzers[5], m_Model.Udt, true, BlockInterfaceBaseData.BlockToVersionElements, udtVersion);

            Assert.Equal(new[]
            {
                "DataBlock FB1_DB -> FunctionBlock FB1 Usage/CallFbGeneratedInstanceDb",
                "Tag Motor -> UserDataType MotorData Reference/" + (UsageKind)SPLUsageKind.SpecificType,
                "FunctionBlock FB1 -> BlockInstruction GEN_PROXY WriteAccess/Extended",
                "CodeBlockMember FB1 -> UserDataType MotorData TypeReference/Definition",
                "FunctionBlock FB1 -> UserDataType MotorData Plain/Definition",
            }, m_Model.Rows());
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ObjectToIdentLinks_RewriteTheIdentsOfTheLinkedObject(bool sourceCreated)
        {
            var source = new CoreObject(GeneralBlockSourceData.FullName, "FC1 source", m_Model.Fc1);
            var container = new CoreObject(IdentContainerData.FullName, "Idents", source);
            // The container gets a link to Start; the source is either created or carries no
            // changes.
            var changes = new ModelChanges()
                .Add(container, ObjectChanges.Linked(true, IdentContainerData.SimpleAccessDataToTagData, m_Model.Start))
                .Add(source, sourceCreated ? ObjectChanges.Created() : new ObjectChanges());

            // Analyzers() creates two separate lists here; both calls feed analyzer 7, the
            // object-to-ident link analyzer.
            Analyzers()[7].AnalyzeModifications(new[] { container }, changes, Collection);
            FeedLink(Analyzers()[7], container, true, IdentContainerData.TypeOperandToProgramObj, m_Model.Db1);

            // When the source is not created, the first three FC1 rows appear; when it is, the Tag
            // Start row is missing and only rows two and three remain.
            Assert.Equal(sourceCreated ? s_Fc1Rows.Skip(1).Take(2) : s_Fc1Rows.Take(3), m_Model.Rows());
        }

        // Linking writes one row, unlinking removes it, from either end of the link; for the DB of a technology object too.
        [Theory]
        [InlineData(6, false, false)]
        [InlineData(6, true, false)]
        [InlineData(6, true, true)]
        [InlineData(4, false, false)]
        [InlineData(4, true, false)]
        public void LinkAnalyzers_WriteOneRowPerLinkAndRemoveItWithTheLink(int analyzer, bool fromOtherEnd, bool technologyObject)
        {
            var link = Analyzers()[analyzer];
            // The technology case uses a new instance DB numbered 3, built like a technological
            // data block.
            var dataBlock = technologyObject
                ? m_Model.CreateBlock(TechnologicalDataBlockData.FullName, "Axis_1_DB", "DB", BlockType.DB, 3, BlockClass.DataBlock, DatablockType.InstanceDB)
                : m_Model.Fb1Db;
            // fromOtherEnd feeds the inverse relation from the other object; either way, the same
            // single row must follow.
            var (source, relation, destination) = analyzer == 6
                ? (fromOtherEnd ? (m_Model.Fb1, (RelationId)CodeBlockData.GeneratedByThis, dataBlock) : (dataBlock, DataBlockData.IsGeneratedFrom, m_Model.Fb1))
                : (fromOtherEnd ? (m_Model.Udt, BasicDataTypeData.DataTypeRefInverse.Id, m_Model.Motor) : (m_Model.Motor, EAMTZTagData.DataTypeRef.Id, m_Model.Udt));

            FeedLink(link, source, true, relation, destination);
            // Store.Rows is checked directly, so exactly one row must exist, not merely one
            // formatted line.
            Assert.Single(m_Model.Store.Rows);

            FeedLink(link, source, false, relation, destination);
            Assert.Empty(m_Model.Rows());
        }

        [Fact]
        public void LinkAnalyzers_CreateDataSimulatesTheLinksOfExistingObjects()
        {
            // The link exists before any analyzer is created, so only CreateData can find it.
            m_Model.Motor.Link(EAMTZTagData.DataTypeRef.Id, m_Model.Udt);
            var analyzers = Analyzers();

            // Each of the three link analyzers gets both objects, and only the analyzers that
            // handle a link write a row.
            foreach (var analyzer in new[] { analyzers[4], analyzers[6], analyzers[9] })
                analyzer.CreateData(new ICoreObject[] { m_Model.Fb1Db, m_Model.Motor }, Collection);

            // Sorted, because the order across analyzers is not asserted.
            Assert.Equal(new[]
            {
                "DataBlock FB1_DB -> FunctionBlock FB1 Usage/CallFbGeneratedInstanceDb",
                "Tag Motor -> UserDataType MotorData Reference/" + (UsageKind)SPLUsageKind.SpecificType,
            }, m_Model.Rows().OrderBy(r => r));
        }

        // The addresses of a PLC tag and of its members, as bit ranges.
        [Theory]
        [InlineData("Int", "2:80-95")]
        [InlineData("Struct", "2:160-175 2:163-163 2:168-175")]
        [InlineData("Array", "2:240-255 2:240-247 2:248-255")]
        [InlineData("Timer", "4:40-40")]
        public void PlcTagAnalyzer_WritesTheBitRangesOfTagsAndMembers(string kind, string expected)
        {
            var (tag, items) = AddressedTag(kind);
            var analyzer = Analyzer<PlcTagAnalyzer>();

            Feed(analyzer, tag, ObjectChanges.Created());
            Assert.Equal(expected, Addresses(tag, items));

            // After the store's addresses are cleared, the structure analyzer must restore the
            // same ranges on its own.
            m_Model.Store.RemoveAllAddresses(tag);
            var structureAnalyzer = (PlcTagStructureAnalyzer)Assert.Single(((IStructureAnalyzerFactory)Factory()).CreateAnalyzers());
            // The structure analyzer considers the creation of a tag but not of a code block.
            Assert.True(structureAnalyzer.ShouldConsiderModification(tag, ItemChanges.Creation));
            Assert.False(structureAnalyzer.ShouldConsiderModification(m_Model.Fc1, ItemChanges.Creation));
            // Reindexing the last item must rewrite every range of the tag, not only that item's.
            structureAnalyzer.AnalyzeModification(items.Last(), ItemChanges.Indexing, m_Model.Store);
            Assert.Equal(expected, Addresses(tag, items));
        }

        [Fact]
        public void PlcTagAnalyzer_FillsOnlyCreatedTagsWithValidAddresses()
        {
            var (tag, items) = AddressedTag("Int");
            var (optimized, _) = AddressedTag("Optimized");
            var analyzer = Analyzer<PlcTagAnalyzer>();

            // Changes without a creation write no address.
            Feed(analyzer, tag, new ObjectChanges());
            // CreateData writes no address for a tag that has a data type but no absolute address.
            analyzer.CreateData(new[] { optimized }, Collection);
            Assert.Empty(m_Model.Store.Addresses);

            var (ipiTag, ipiItems) = AddressedTag("Timer");
            // A tag linked to an IPI controller target gets no address, while the plain tag in the
            // same call still gets 2:80-95.
            ipiTag.Link("Target", new CoreObject("Siemens.Welrator.HwConfiguration.IPI.Core.Model.IPIControllerTargetData", "IPI_1"));
            analyzer.CreateData(new[] { ipiTag, tag }, Collection);
            Assert.Equal("2:80-95", Addresses(tag, items));
            Assert.Empty(Addresses(ipiTag, ipiItems));
        }

        /// <summary>
        /// Looks up each item's browsable in the store's addresses and formats each entry as
        /// "range:start-end". Items without entries contribute nothing, and the output keeps item
        /// order.
        /// </summary>
        private string Addresses(ICoreObject tag, IEnumerable<StructureItem> items) =>
            string.Join(" ", items.Select(i => i.GetService<IBrowsable>())
                .SelectMany(b => m_Model.Store.Addresses.TryGetValue(b, out var a) ? a : new AddressData[0])
                .Select(a => a.OperandRange + ":" + a.StartBit + "-" + a.EndBit));

        /// <summary>A tag of the tag table with its structure: root item and members, each with its address and data type.</summary>
        private (CoreObject Tag, List<StructureItem> Items) AddressedTag(string kind)
        {
            var tag = new CoreObject(EAMTZTagData.FullName, kind + "Tag", m_Model.TagTable);
            // Root item of the tag. The tag is the root's browsable, and the root is both the
            // tag's structure item and structure root, so lookups work in both directions.
            var root = new StructureRoot(tag.Name);
            var items = new List<StructureItem> { root };
            root.AddService<IBrowsable>(tag);
            tag.AddService<IStructureItem>(root).AddService<IStructureRoot>(root);
            switch (kind)
            {
                case "Int": Address(root, 2, 10, -1, new DataType("Int", 16)); break;
                case "Timer": Address(root, 4, 5, -1, new DataType("Timer", 16)); break;
                case "Optimized": root.DataType = new DataType("Int", 16); break;
                case "Struct":
                    Address(root, 2, 20, 0, new DataType("Struct", 16, isStruct: true));
                    // A child with neither an address nor a browsable, and it is not added to
                    // items, so it must not produce a range.
                    new StructureItem("spare", root);
                    // Bit 3 of byte 20 gives the one-bit range 163-163.
                    items.Add(Address(Member(tag, root, "on"), 2, 20, 3, new DataType("Bool", 1)));
                    items.Add(Address(Member(tag, root, "level"), 2, 21, -1, new DataType("Byte", 8)));
                    break;
                case "Array":
                    Address(root, 2, 30, -1, new DataType("Array[0..1] of Byte", 16, isArray: true));
                    items.Add(Address(Member(tag, root, "[0]"), 2, 30, -1, new DataType("Byte", 8)));
                    items.Add(Address(Member(tag, root, "[1]"), 2, 31, -1, new DataType("Byte", 8)));
                    break;
            }
            return (tag, items);
        }

        private static StructureItem Member(CoreObject tag, StructureRoot root, string name)
        {
            var item = new StructureItem(name, root);
            // Each member item's browsable is a TagMember object named "tag.member" below the tag,
            // pointing back to the item.
            item.AddService<IBrowsable>(new CoreObject("Siemens.Automation.DomainModel.TagMember", tag.Name + "." + name, tag).AddService<IStructureItem>(item));
            return item;
        }

        private static StructureItem Address(StructureItem item, int operandRange, int address, int bit, DataType dataType)
        {
            // Bit -1 stands for a byte-aligned address, as in the Int, Timer, Byte and Array
            // cases.
            item.AbsoluteAddress = new AbsoluteAddress(operandRange, address, bit);
            item.DataType = dataType;
            // Returns the item so calls can be nested and added to items in one expression.
            return item;
        }
    }
}
