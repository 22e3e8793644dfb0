/*
 * Uses xUnit to check what the cross-reference view shows and does for the DisplayModel fixture.
 * This covers row texts per object kind, usage texts and access per source kind, location and
 * detail texts, navigation commands, and the browsables built for idents, labels, member accesses
 * and tag members. Most assertions compare one pipe-joined string from Shown or Usage, so one
 * check covers several displayed fields. xUnit creates a new class instance per test, so the field
 * m gives each test a fresh model and an empty command log; that is why tests can call Single() on
 * ExecutedCommands. Small stub classes at the end are registered into the context to plug in
 * detail, text and navigator providers.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation.DetailInformationService;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation.LocationNavigatorService;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation._LocationNavigator;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable.util;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Constants;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.Crossreference;
using Siemens.Welrator.PlcLanguages.TechnologicalService;
using Siemens.Welrator.PlcLanguages.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities;
using Xunit;
using static Siemens.Welrator.Lang.CrossReference.Tests.Display.DisplayModel;
using static Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using InstructionLibrary = Siemens.Welrator.Lang.PlcLibrary.DOLExternal.PlcLibrary;

namespace Siemens.Welrator.Lang.CrossReference.Tests.Display
{
    public class DisplayTests
    {
        /// <summary>
        /// The last argument comes back as the third Usage field. For example, 17 in the data-block
        /// usage shows "17", while 0 here leaves that field empty.
        /// </summary>
        private static readonly ReferenceInfo Read = new ReferenceInfo(XRefRelationType.Plain, UsageKind.Read, 0);
        private static readonly ReferenceInfo Declaration = new ReferenceInfo(XRefRelationType.Plain, UsageKind.Declaration, 0);
        private readonly DisplayModel m = new DisplayModel();

        /// <summary>
        /// The fields are always name|address|type|comment|state. An empty field, such as the UDT
        /// address, leaves two pipes next to each other.
        /// </summary>
        private static string Shown(IDisplayInformation d) => $"{d.GetName()}|{d.GetAddress()}|{d.GetObjectType()}|{d.GetComment()}|{d.GetState()}";

        /// <summary>
        /// The fields are location|access|more detail, so an empty access or detail field shows as
        /// adjacent pipes or a trailing pipe.
        /// </summary>
        private static string Usage(IDetailedDisplayInformation d) => $"{d.GetDetailedLocationDescription()}|{d.GetAccess()}|{d.GetMoreDetail()}";

        /// <summary>
        /// The support comes from the type argument, not from the row, so the same row can be
        /// checked against different supports.
        /// </summary>
        private string Shown(SPLXRefObjectType type, IXRefHierarchyObject h) => Shown(m.Support(type).GetDisplayInformation(h));

        private string Usage(SPLXRefObjectType type, IXRefHierarchyObject h, ReferenceInfo info) => Usage(m.Support(type).GetDisplayInformation(h, info));

        /// <summary>
        /// Prefers the Name property of a property container and falls back to the core object
        /// name. An item that is neither gives null, which string.Join writes as an empty entry.
        /// </summary>
        private static string Names(IBrowsableCollection browsables) =>
            string.Join(",", browsables.Select(b => (b as IPropertyContainer)?["Name"].PropertyValue ?? (b as ICoreObject)?.Name));

        /// <summary>
        /// Builds a data block Axis_1 with number 2, comment "axis" and a single DB unit for
        /// network 10. Each call makes a new object, and the tests expect it to show %DB2 and, at
        /// network 10, NW1.
        /// </summary>
        private CoreObject TechnologyObject()
        {
            var to = new CoreObject(TechnologicalDataBlockData.FullName, "Axis_1", m.Model.ProgramBlocks);
            to.With<IGeneralBlockSourceData>(new GeneralBlockSourceData { BlockType = BlockType.DB, Number = 2, Comment = new CoreTextAttribute("axis") });
            to.AddService<IBlock>(new Block(to, BlockClass.DataBlock, ProgrammingLanguage.DB).AddUnit(new CompileUnit(10, ProgrammingLanguage.DB)));
            return to;
        }

        [Fact]
        public void RowDisplayInformationOfEachObjectKind()
        {
            // The type combines the language set in Show with the block kind (FBD-FB), and the
            // comment "drives" also comes from Show.
            Assert.Equal("FB1|%FB1|FBD-FB|drives|UpToDate", Shown(IecplCodeBlockFB, Row(m.Fb1)));
            Assert.Equal("PLC_1", m.Support(IecplCodeBlockFB).GetDisplayInformation(Row(m.Fb1)).GetDeviceName());
            Assert.Equal("DB1|%DB1|Global DB|values|UpToDate", Shown(IecplDataBlock, Row(m.Db1)));
            Assert.Equal("Axis_1|%DB2|Technology object|axis|UpToDate", Shown(IecplTechnologyObjectDataBlock, Row(TechnologyObject())));
            // A UDT has no address, so the second field is empty.
            Assert.Equal("MotorData||UDT|motor values|UpToDate", Shown(IecplUserDataType, Row(m.Udt)));
            Assert.Equal("Start|%I0.0|Bool||Exists", Shown(IecplPlcTag, Row(m.Start)));
            // The sub-object carries the id path [RpmId], which the tag-member support resolves
            // through the structure root given to Motor in DisplayModel.
            var tagMember = Row(m.Motor, subObject: LocationConverter.ToBinaryMemberIdPath(new ArrayOfUInt(new[] { DataSourceModel.RpmId })));
            Assert.Equal("Motor.rpm|%MW12|Int|turns|Exists", Shown(IecplPlcTagMember, tagMember));
            // The member state is Default, unlike the UpToDate of block rows.
            Assert.Equal("DB1.speed|%DB1.DBW2|Int|speed value|Default", Shown(IecplDataBlockMember, Row(m.Db1, MemberLocation(DataSourceModel.SpeedId))));

            var labels = m.Support(IecplLabel);
            // The support turns the label browsable (block FB1, ref id 7) into a hierarchy object
            // and that back into display information.
            Assert.Equal("M1||Label||Exists", Shown(labels.GetDisplayInformation(labels.GetXRefHierarchyObject(new LabelXRefBrowsable(m.Fb1, 7)))));

            var proxy = new CoreObject(IECPLInstructionProxyData.FullName, "0f8fad5b-d9cb-469f-a165-70867728950e", m.Plc);
            // The instruction library maps the proxy object to the instruction, so the row shows
            // "TON [V1.0]" with the instruction text as its comment.
            m.Plc.AddService<IPLCInfo>(new PLCInfo(new InstructionLibrary { Instructions = { [proxy] = new PlcLibInstruction("TON", new Version(1, 0), "Generate on-delay") } }));
            Assert.Equal("TON [V1.0]|||Generate on-delay|UpToDate", Shown(IecplInstruction, Row(proxy)));

            // A separate device with no parent in the same context. The tests expect its name, not
            // PLC_1, as the device name of the version object below.
            var device = new CoreObject("Siemens.Automation.DomainModel.DeviceData", "HMI_1", null, m.Context).With<ICoreAttributes>(new CoreAttributes { Name = "HMI_1", Subtype = "HMI.Device" });
            var hmi = new CoreObject("Siemens.Automation.DomainModel.HmiTargetData", "HMI_RT_1", device);
            var version = new CoreObject("Siemens.Welrator.Lang.Model.Libraries.UserTypeVersionData", "MotorData", hmi)
                .AddService<IVersionObject>(new VersionObject().Set("Siemens.Automation.CommonServices.Library.AdapterExtender.VersionFullNameAsString", "MotorData V0.0.1"));
            // The version object lies under hmi and also links to it as Target.
            version.Link("Target", hmi);
            Assert.Equal("MotorData V0.0.1||UserTypeVersion||UpToDate", Shown(IecplUserDataTypeVersion, Row(version)));
            Assert.Equal("HMI_1", m.Support(IecplUserDataTypeVersion).GetDisplayInformation(Row(version)).GetDeviceName());
        }

        [Fact]
        public void UsageDisplayOfEachSourceKind()
        {
            var code = m.Support(IecplCodeBlockFB).GetDisplayInformation(Row(m.Fb1, NetUid(20, 5)), Read);
            // Read carries 0, so the detail field stays empty.
            Assert.Equal("@FB1 ▶ NW2 (Start)|Read|", Usage(code));
            // The display information serves itself as IReferenceInfoProvider.
            Assert.Same(code, code.GetService(typeof(IReferenceInfoProvider)));
            // Goto should execute exactly one command; Single fails if none ran or more than one
            // did.
            code.GetDetailedLocationProvider().Goto(m.Context, null);
            var command = m.Commands.ExecutedCommands.Single();
            // The network id 20 and UID 5 of the row location reach the edit command unchanged.
            Assert.Equal("Application.EditObject|FB1|20|5", $"{command.CommandID}|{command.CommandObjects[0]}|{command.Arguments["NetID"]}|{command.Arguments["UID"]}");

            Assert.Equal("@FB1.s.a ▶ Declaration|Declaration|", Usage(IecplCodeBlockFB, Row(m.Fb1, MemberLocation(2, 3)), Declaration));
            // The filter has no index at level s and index 3 at level a, which the location shows
            // as a[3].
            var indexed = Row(m.Fb1, MemberLocation(2, 3), filter: Index(new int[0], new[] { 3 }));
            Assert.Equal("@FB1.s.a[3] ▶ Declaration|Declaration|", Usage(IecplCodeBlockFB, indexed, Declaration));
            // For this data-block usage the access field is empty and the extra value 17 fills the
            // third field.
            Assert.Equal("@DB1 ▶ NW2 (Start)||17", Usage(IecplDataBlock, Row(m.Db1, NetUid(20, 5)), new ReferenceInfo(XRefRelationType.Plain, UsageKind.Read, 17)));
            Assert.Equal("@DB1.speed|Read|", Usage(IecplDataBlockMember, Row(m.Db1, MemberLocation(DataSourceModel.SpeedId)), Read));
            Assert.Equal("@Start ▶ Declaration||", Usage(IecplPlcTag, Row(m.Start), Declaration));
            // Network 10 is the only unit of the technology object, so it reads NW1.
            Assert.Equal("@Axis_1 ▶ NW1|Read|", Usage(IecplTechnologyObjectDataBlock, Row(TechnologyObject(), NetUid(10, 1)), Read));
            // The extra value 4 comes back as the third field, next to the Read access.
            Assert.Equal("DummyText|Read|4", Usage(IecplUserDataType, Row(m.Udt), new ReferenceInfo(XRefRelationType.Plain, UsageKind.Read, 4)));
        }

        [Fact]
        public void LocationTextsFromTheDlcAndTheByBlockPlugIn()
        {
            // The arguments are the object, the network id and the UID, the same values NetUid
            // packs for rows.
            Assert.Equal("@FB1 ▶ NW2 (Start)", m.LocationTexts.GetXRefLocationUIText(m.Fb1, 20, 5).ToString());
            Assert.Equal("@FC1 ▶ Type instance reference", m.LocationTexts.GetXRefLocationUIText(m.Model.Fc1, 20, 5).ToString());
            // For the tag Start the service returns an empty text rather than throwing.
            Assert.Equal("", m.LocationTexts.GetXRefLocationUIText(m.Start, 20, 5).ToString());
        }

        [Theory]
        [InlineData(0, "Edge 7 at 5")]
        [InlineData(99, "")]
        public void DetailTextsByDetailType(int netOffset, string expected)
        {
            // EdgeDetails declares only DetailType.Edge, so below a zero encoding and an operator
            // detail get no text.
            m.Context.Register("test.EdgeDetails", new EdgeDetails());
            var details = new DetailInfoProviderService(m.Context.DlcManager);

            // The detail type goes in the top byte and the payload in the low 24 bits. With offset
            // 0 the stub gets 7 and UID 5, giving "Edge 7 at 5". With offset 99, network 119 is
            // not a unit of FB1, so the text is empty.
            Assert.Equal(expected, details.GetXRefDetailInfoUIText(Logic(m.Fb1), 20 + netOffset, 5, ((int)DetailType.Edge << 24) | 7).ToString());
            Assert.Equal("", details.GetXRefDetailInfoUIText(Logic(m.Fb1), 20, 5, 0).ToString());
            Assert.Equal("", details.GetXRefDetailInfoUIText(Logic(m.Fb1), 20, 5, (int)DetailType.Operator << 24).ToString());
        }

        [Fact]
        public void NavigateToALocation()
        {
            var navigators = new LocationNavigatorProviderService(m.Context.DlcManager);
            // Without a technology service id for FB1, the provider hands out the standard
            // navigator.
            var standard = navigators.GetXRefLocationNavigator(Logic(m.Fb1), 20, 5);
            Assert.IsType<StandardDetailedLocationNavigator>(standard);
            Assert.Equal("@FB1 ▶ NW2 (Start)", standard.LocationText.ToString());
            Assert.True(standard.CanGoto(m.Context));
            standard.Goto(m.Context, null);
            var arguments = m.Commands.ExecutedCommands.Single().Arguments;
            // This block navigation passes the location under the keys NetID and UID.
            Assert.Equal("20/5", $"{arguments["NetID"]}/{arguments["UID"]}");

            ((TechnologicalService)m.Context.Load("Siemens.Welrator.PlcLanguages.TechnologicalService.TechnologicalService")).ServiceIds[m.Fb1] = "test.Technology";
            // Once FB1 maps to the service id test.Technology, registering TechnologyNavigators
            // under that id makes the provider return the stub's navigator, whose text is
            // block/net/uid.
            m.Context.Register("test.Technology", new TechnologyNavigators());
            Assert.Equal("FB1/20/5", navigators.GetXRefLocationNavigator(Logic(m.Fb1), 20, 5).LocationText.ToString());
        }

        [Fact]
        public void BrowsablesOfIdentsAndOfInstructionProxies()
        {
            var provider = m.Context.DlcManager.LoadByDlcId<IXRefBrowsableProvider>(DlcIds.Iecpl.CrossRef.XRefBrowsableProvider);
            var idents = (BlockIdentManager)m.Model.Fc1.GetIdentManagerFor();
            // Attaching this browsable to DB1.speed is what makes the second result the same
            // instance.
            var memberBrowsable = new CoreObject("Siemens.Welrator.Lang.StructureProvider.LeafStructureItem", "speed");
            Member(m.Db1, DataSourceModel.SpeedId).AddService<IBrowsable>(memberBrowsable);
            // The index information has null for the block level and int.MinValue at the values
            // level. The tests show int.MinValue as [*], giving the name values[*].
            var variable = idents.Add(new GlobalAccessIdent(m.Db1, new[] { DataSourceModel.ValuesId }, new[] { null, new[] { int.MinValue } }))
                .At(DataSourceModel.Location(XRefAccessKind.Read, 3, 8));
            var label = ((BlockIdentManager)m.Fb1.GetIdentManagerFor()).Get(7);

            // Results keep the input order: four FC1 idents, then the variable access at index 4
            // and the label at index 5.
            var browsables = provider.GetXRefBrowsables(idents.Idents.Take(4).Concat(new IIdent[] { variable, label })).ToList();
            Assert.Same(m.Start, browsables[0]);
            Assert.Same(memberBrowsable, browsables[1]);
            Assert.Equal("VirtualMemberTagBLObject", browsables[3].GetType().Name);
            Assert.Equal(@"values[*]", ((IPropertyContainer)browsables[4])["Name"].PropertyValue);
            // The label browsable's ToString reports the ref id of the ident.
            Assert.Equal("RefId:7", browsables[5].ToString());

            var proxy = new CoreObject(IECPLInstructionProxyData.FullName, "0f8fad5b-d9cb-469f-a165-70867728950e", m.Model.ProgramBlocks);
            // The first Guid is random, so only the second one selects the object. It matches the
            // lower-case name although it is written in upper case, since Guid formatting yields
            // lower-case digits.
            Assert.Same(proxy, provider.GetXRefBrowsable(m.Plc, Guid.NewGuid(), new Guid("0F8FAD5B-D9CB-469F-A165-70867728950E")));
            // An unknown instruction Guid gives null rather than an exception.
            Assert.Null(provider.GetXRefBrowsable(m.Plc, Guid.NewGuid(), Guid.NewGuid()));
        }

        [Fact]
        public void BrowsablesForLabelsMemberAccessesAndTagMembers()
        {
            var label = new LabelXRefBrowsable(m.Fb1, 7);
            Assert.Equal("M1", label["Name"].PropertyValue);
            // The LabelParent relation leads back to the block that owns the label.
            Assert.Equal("FB1", Names(label.GetRelatedObjects(new[] { "LabelParent" }, null, null, null, BrowsableCollectionBehavior.None)));
            Assert.Equal("ico_iecpl_tclabel", ((IBrowsable)label).GetBrowsableType().GetIcon().Name);

            // int.MinValue at the level of a marks a variable index, so a browsable is created.
            var access = UnifiedMemberAccessXRefBrowsable.CreateXRefBrowsableIfVariableIndexAccess(m.Fb1, new ArrayOfUInt(new uint[] { 2, 3 }),
                new XRefIndexInformation(new[] { new int[0], new[] { int.MinValue } }));
            // Member names are joined with a backslash, and the variable index shows as [*].
            Assert.Equal(@"s\a[*]", access["Name"].PropertyValue);
            Assert.Equal("ico_iecpl_elementInterface", ((ImageResource)access["FinalIcon"].PropertyValue).Name);
            // The parent keeps the path without the index, and asking it for its own parent
            // reaches FB1.
            var parent = (UnifiedMemberAccessXRefBrowsable)access.GetRelatedObjects(new[] { "VariableMemberAccessParent" }, null, null, null, default).Single();
            Assert.Equal(@"s\a", parent["Name"].PropertyValue);
            // Reading the name again after fetching the parent shows that navigating up leaves the
            // child unchanged.
            Assert.Equal(@"s\a[*]", access["Name"].PropertyValue);
            Assert.Equal("FB1", Names(parent.GetRelatedObjects(new[] { "VariableMemberAccessParent" }, null, null, null, default)));

            var rpm = new ArrayOfUInt(new[] { DataSourceModel.RpmId });
            // With a variable index the result is a tag-member access browsable. Without any index
            // (the last check) it is the virtual member tag from DisplayModel.
            var tagMember = Assert.IsType<VariableTagMemberAccessXRefBrowsable>(XRefBrowsableUtil.GetTagMemberBrowsable(m.Motor, rpm, new XRefIndexInformation(new[] { new[] { int.MinValue } })));
            Assert.Equal("rpm[*]", tagMember["Name"].PropertyValue);
            Assert.Equal("Motor", Names(tagMember.GetRelatedObjects(new[] { "VariableTagMemberAccessParent" }, null, null, null, default)));
            Assert.Equal("rpm[*]", tagMember["Name"].PropertyValue);
            Assert.Equal("VirtualMemberTagBLObject", XRefBrowsableUtil.GetTagMemberBrowsable(m.Motor, rpm, new XRefIndexInformation()).GetType().Name);
        }

        [Theory]
        [InlineData(null, 20, false, "@FB1 ▶ NW2 (Start)")]
        [InlineData("U1", 20, false, "@U1 / FB1 ▶ NW2 (Start)")]
        [InlineData(null, 10, false, "@FB1 ▶ NW1")]
        [InlineData(null, 20, true, "@FB1 ▶ ?")]
        public void LocationTextVariants(string unit, int netId, bool lockedKnowHowProtection, string expected)
        {
            // A unit name adds a prefix: U1 gives "@U1 / FB1".
            Logic(m.Fb1).UnitName = unit;
            // With know-how protection the network part becomes "?" and the access text is empty.
            if (lockedKnowHowProtection)
                m.Fb1.With<ICoreAttributes>(new CoreAttributes { Name = "FB1", Protection = eKnowHowProtectionType.KnowHowProtection });

            Assert.Equal(expected, m.LocationTexts.GetXRefLocationUIText(m.Fb1, netId, 5).ToString());
            Assert.Equal(lockedKnowHowProtection ? "" : "Read", m.Support(IecplCodeBlockFB).GetDisplayInformation(Row(m.Fb1, NetUid(netId, 5)), Read).GetAccess().ToString());
        }

        [Fact]
        public void LocationTextOfACompileUnitProviderForTheNetworkLanguage()
        {
            // Adds an SCL network 30 next to the FBD networks 10 and 20.
            Logic(m.Fb1).AddUnit(new CompileUnit(30, ProgrammingLanguage.SCL, "Calc"));
            // SclTexts declares only SCL, so it answers for network 30, while network 20 in FBD
            // keeps the standard text.
            m.Context.Register("test.SclTexts", new SclTexts());

            Assert.Equal("SCL line 5", m.LocationTexts.GetXRefLocationUIText(m.Fb1, 30, 5).ToString());
            Assert.Equal("@FB1 ▶ NW2 (Start)", m.LocationTexts.GetXRefLocationUIText(m.Fb1, 20, 5).ToString());
        }

        [Theory]
        [InlineData("none", true, 1)]
        [InlineData("deleted", false, 1)]
        [InlineData("disabled", false, 1)]
        [InlineData("library", true, 0)]
        public void NavigatorCanGotoAndLibraryEnvironment(string condition, bool canGoto, int executed)
        {
            // This navigator is built for the block alone, so its command carries no arguments.
            var navigator = new StandardLocationNavigator(m.Context.DlcManager, m.Fb1);
            m.Fb1.IsDeleted = condition == "deleted";
            if (condition == "disabled")
                m.Commands.Disabled.Add("Application.EditObject");
            if (condition == "library")
                m.Context.WorkingContextEnvironment = WorkingContextEnvironment.LibraryElement;

            // A deleted block or a disabled command makes CanGoto false, yet Goto still runs the
            // command once. A library element keeps CanGoto true but runs nothing.
            Assert.Equal(canGoto, navigator.CanGoto(m.Context));
            navigator.Goto(m.Context, null);
            Assert.Equal(executed, m.Commands.ExecutedCommands.Count);
            // FirstOrDefault with ?. covers the library case, where no command ran.
            Assert.Null(m.Commands.ExecutedCommands.FirstOrDefault()?.Arguments);
        }

        [Fact]
        public void LabelNavigatorOpensTheDefinitionAndLabelStateFollowsTheIdent()
        {
            // The label navigator goes to the definition set in DisplayModel, network 3 at UID 21.
            var display = new LabelDisplayInformation(new LabelXRefBrowsable(m.Fb1, 7));
            display.GetLocationProvider().Goto(m.Context, null);
            var arguments = m.Commands.ExecutedCommands.Single().Arguments;
            // This navigator writes the network under the key NetId, while block navigation uses
            // NetID.
            Assert.Equal("3/21", $"{arguments["NetId"]}/{arguments["UID"]}");

            ((LabelIdent)m.Fb1.GetIdentManagerFor().Get(7)).IdentState = IdentStates.Invalid;
            // The same display object now reports ExistsNot, so the state is read from the ident
            // on each call.
            Assert.Equal(XRefObjectState.ExistsNot, display.GetState());
        }

        [Fact]
        public void BrowsableProviderGivesNullForDependenciesHiddenAndInvalidIdents()
        {
            var provider = m.Context.DlcManager.LoadByDlcId<IXRefBrowsableProvider>(DlcIds.Iecpl.CrossRef.XRefBrowsableProvider);
            var idents = (BlockIdentManager)m.Model.Fc1.GetIdentManagerFor();
            // The trailing true in the location makes the reference hidden. The plain lookup
            // returns null, while passing true as the second argument returns the tag.
            var hidden = idents.Add(new SimpleAccessIdent(m.Start)).At(new IIdentXRefLocation(XRefAccessKind.Read, 0, "", 1, 0, 9, true));

            Assert.Null(provider.GetXRefBrowsable(hidden));
            Assert.Same(m.Start, provider.GetXRefBrowsable(hidden, true));
            // An ident that implements IDepDBBlock gives no browsable.
            Assert.Null(provider.GetXRefBrowsable(idents.Add(new DependencyDb()).At(DataSourceModel.Location(XRefAccessKind.Read, 1, 1))));
            Assert.Null(provider.GetXRefBrowsable(idents.Add(new SimpleAccessIdent(m.Start) { IsDeleted = true })));
            // A null ident gives null rather than an exception.
            Assert.Null(provider.GetXRefBrowsable(null));
            // With the PLC subtype set to IecplDisabled, the lookup through the PLC gives null.
            m.Plc.With<ICoreAttributes>(new CoreAttributes { Name = "PLC_1", Subtype = "IecplDisabled" });
            Assert.Null(provider.GetXRefBrowsable(m.Plc, Guid.Empty, Guid.Empty));
        }

        [Fact]
        public void BrowsableRelationsAndTheirErrors()
        {
            var label = new LabelXRefBrowsable(m.Fb1, 7);
            // An unknown relation alone gives null, but mixing it with a known one throws.
            Assert.Null(label.GetRelatedObjects(new[] { "x" }, null, null, null, default));
            Assert.Throws<IECPL_XRefException>(() => label.GetRelatedObjects(new[] { "LabelParent", "x" }, null, null, null, default));
            // A block created without a parent makes the label constructor throw.
            Assert.Throws<IECPL_XRefException>(() => new LabelXRefBrowsable(new CoreObject(CodeBlockData.FullName, "Orphan"), 7));
            // Empty index information gives null. A fixed index 3 at level a still gives a
            // browsable.
            Assert.Null(UnifiedMemberAccessXRefBrowsable.TryCreateXRefBrowsable(m.Fb1, new ArrayOfUInt(new uint[] { 2, 3 }), new XRefIndexInformation()));
            Assert.NotNull(UnifiedMemberAccessXRefBrowsable.TryCreateXRefBrowsable(m.Fb1, new ArrayOfUInt(new uint[] { 2, 3 }), new XRefIndexInformation(new[] { null, new[] { 3 } })));
        }

        [Fact]
        public void DisplayErrorPaths()
        {
            // A relation type of None is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => m.Support(IecplCodeBlockFB).GetDisplayInformation(Row(m.Fb1, NetUid(20, 5)),
                new ReferenceInfo(XRefRelationType.None, UsageKind.Read, 0)));
            // Member id 9 does not exist in DB1, so the name carries a message and there is no
            // detailed location provider.
            var missing = m.Support(IecplDataBlockMember).GetDisplayInformation(Row(m.Db1, MemberLocation(9)), Read);
            Assert.Equal("Unexpected result: recreate the cross-reference database", missing.GetName());
            Assert.Null(missing.GetDetailedLocationProvider());
            var unknownTagMember = Row(m.Motor, subObject: LocationConverter.ToBinaryMemberIdPath(new ArrayOfUInt(new uint[] { 9 })), filter: Index(new[] { int.MinValue }));
            // An unknown tag member shows only its state; every other field is empty.
            Assert.Equal("||||Exists", Shown(IecplPlcTagMember, unknownTagMember));
        }

        /// <summary>
        /// Takes one index array per member level, for example Index(new int[0], new[] { 3 }) for
        /// s.a[3], and pairs it with one RefSign.NonArray entry per level.
        /// </summary>
        private static Binary Index(params int[][] indices) =>
            Services.IndexReference.IndexReferenceConverter.ToBinary(indices, indices.Select(i => IecplXRefSupportUtil.RefSign.NonArray).ToList());

        /// <summary>
        /// An ident with no members of its own; implementing IDepDBBlock is what the provider
        /// checks.
        /// </summary>
        private sealed class DependencyDb : IdentBase, IDepDBBlock
        {
        }

        [SupportedDetailType(DetailType.Edge)]
        private sealed class EdgeDetails : IXRefDetailsInfoProvider
        {
            /// <summary>
            /// The mask keeps the low 24 bits, so Edge &lt;&lt; 24 | 7 yields 7.
            /// </summary>
            public MultilingualText GetDetailInfoUIText(ICompileUnit compileUnit, int encodedDetailInfo, int uid) =>
                $"Edge {encodedDetailInfo & 0xFFFFFF} at {uid}";
        }

        [SupportedProgrammingLanguage(ProgrammingLanguage.SCL)]
        private sealed class SclTexts : IXRefLocationTextByCompileUnitProvider
        {
            public MultilingualText GetLocationUIText(ICompileUnit compileUnit, int uid) => $"{compileUnit.ProgrammingLanguage} line {uid}";
        }

        private sealed class TechnologyNavigators : IServiceProvider, IXRefLocationNavigator
        {
            /// <summary>
            /// Serves itself as IXRefLocationNavigator and gives null for any other service type.
            /// </summary>
            public object GetService(Type serviceType) => serviceType == typeof(IXRefLocationNavigator) ? this : null;

            /// <summary>
            /// The navigator runs Technology.Open, and its text joins block name, network id and
            /// UID, for example FB1/20/5.
            /// </summary>
            public ILocationNavigator GetLocationNavigator(IBlock sourceBlockBl, int netid, int uid) =>
                Automation.Basics.Goto.StandardLocationNavigator.Create(new Automation.Basics.Goto.StandardLocationNavigatorData
                    { CommandId = "Technology.Open", LocationText = $"{sourceBlockBl.Name}/{netid}/{uid}" });
        }
    }
}
