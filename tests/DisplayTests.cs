using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation.DetailInformationService;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation.LocationNavigatorService;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation._LocationNavigator;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable.util;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Constants;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.Crossreference;
using Siemens.Welrator.PlcLanguages.TechnologicalService;
using Siemens.Welrator.PlcLanguages.Toolbox;
using Xunit;
using static Siemens.Welrator.Lang.CrossReference.Tests.Display.DisplayModel;
using InstructionLibrary = Siemens.Welrator.Lang.PlcLibrary.DOLExternal.PlcLibrary;

namespace Siemens.Welrator.Lang.CrossReference.Tests.Display
{
    public class DisplayTests
    {
        private static readonly ReferenceInfo Read = new ReferenceInfo(XRefRelationType.Plain, UsageKind.Read, 0);
        private static readonly ReferenceInfo Declaration = new ReferenceInfo(XRefRelationType.Plain, UsageKind.Declaration, 0);

        private static string Shown(IDisplayInformation d) => $"{d.GetName()}|{d.GetAddress()}|{d.GetObjectType()}|{d.GetComment()}|{d.GetState()}";

        private static string Usage(IDetailedDisplayInformation d) => $"{d.GetDetailedLocationDescription()}|{d.GetAccess()}|{d.GetMoreDetail()}";

        private static string Names(IBrowsableCollection browsables) =>
            string.Join(",", browsables.Select(b => (b as IPropertyContainer)?["Name"].PropertyValue ?? (b as ICoreObject)?.Name));

        [Fact]
        public void Job20_RowDisplayInformationOfEachObjectKind()
        {
            var m = new DisplayModel();
            var wc = m.Context;
            var block = new CodeBlockDisplayInformation(wc, Row(m.Motor));
            Assert.Equal("Motor|%FB1|FBD-FB|drives|UpToDate", Shown(block));
            Assert.Equal("PLC_1", block.GetDeviceName());
            Assert.Equal("Data|%DB1|Global DB|values|UpToDate", Shown(new DataBlockDisplayInformation(wc, Row(m.Data))));
            var to = m.Block(TechnologicalDataBlockData.FullName, "Axis_1", BlockType.DB, 2, ProgrammingLanguage.DB, "axis");
            Assert.Equal("Axis_1|%DB2|Technology object|axis|UpToDate", Shown(new TechnologyObjectDisplayInformation(wc, Row(to))));
            Assert.Equal("MotorData||UserDataType|motor values|UpToDate", Shown(new UdtDisplayInformation(wc, Row(m.Udt))));
            Assert.Equal("Start|%I0.0|Bool||Exists", Shown(new PlcTagDisplayInformation(wc, Row(m.Start))));

            var tagMember = new PlcTagMemberDisplayInformation(Row(m.MotorTag, subObject: LocationConverter.ToBinaryMemberIdPath(new ArrayOfUInt(new uint[] { 1 }))));
            Assert.Equal("Motor.speed|%MW2|Int|rpm|Exists", Shown(tagMember));
            Assert.Equal("ICO_PE_Tag", tagMember.GetIcon().Name);

            var member = new InterfaceMemberDisplayInformation(wc, Row(m.Data, MemberLocation(1)));
            Assert.Equal("Data.speed|%DB1.DBW2|Int|rpm|Default", Shown(member));
            Assert.Equal(new ImageResource(typeof(Resources.Resources), "ico_iecpl_elementInterface"), member.GetIcon());

            var label = new LabelDisplayInformation(new LabelXRefBrowsable(m.Motor, 7));
            Assert.Equal("M1||Label||Exists", Shown(label));
            Assert.Equal("PLC_1", label.GetDeviceName());

            var proxy = new CoreObject("Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionProxyData", "0f8fad5b-d9cb-469f-a165-70867728950e", m.Plc);
            m.Plc.AddService<IPLCInfo>(new PLCInfo(new InstructionLibrary { Instructions = { [proxy] = new PlcLibInstruction("TON", new Version(1, 0), "Generate on-delay") } }));
            var instruction = new InstructionDisplayInformation(wc, Row(proxy));
            Assert.Equal("TON [V1.0]|||Generate on-delay|UpToDate", Shown(instruction));
            Assert.Equal(new ImageResource(typeof(Resources.Resources), "ICO_IECPL_ProgramBlock"), instruction.GetIcon());

            var device = new CoreObject("Siemens.Automation.DomainModel.DeviceData", "HMI_1", null, wc).With<ICoreAttributes>(new CoreAttributes { Name = "HMI_1", Subtype = "HMI.Device" });
            var hmi = new CoreObject("Siemens.Automation.DomainModel.HmiTarget", "HMI_RT_1", device);
            var version = new CoreObject("Siemens.Automation.Library.LibraryTypeVersionData", "MotorData", hmi)
                .AddService<IVersionObject>(new VersionObject().Set("Siemens.Automation.CommonServices.Library.AdapterExtender.VersionFullNameAsString", "MotorData V0.0.1"));
            version.Link("Target", hmi);
            var udtVersion = new UdtVersionDisplayInformation(wc, Row(version));
            Assert.Equal("MotorData V0.0.1||LibraryTypeVersion||UpToDate", Shown(udtVersion));
            Assert.Equal("HMI_1", udtVersion.GetDeviceName());
        }

        [Fact]
        public void Job21_UsageDisplayOfEachSourceKind()
        {
            var m = new DisplayModel();
            var wc = m.Context;
            var details = new DetailInfoProviderService(wc.DlcManager);
            var code = new CodeBlockDetailedDisplayInformation(wc, Row(m.Motor, NetUid(20, 5)), Read, m.LocationTexts, details);
            Assert.Equal("@Motor ▶ NW2 (Start)|Read|", Usage(code));
            Assert.Same(code, code.GetService(typeof(IReferenceInfoProvider)));
            code.GetDetailedLocationProvider().Goto(wc, null);
            var command = m.Commands.ExecutedCommands.Single();
            Assert.Equal("Application.EditObject|Motor|20|5", $"{command.CommandID}|{command.CommandObjects[0]}|{command.Arguments["NetID"]}|{command.Arguments["UID"]}");

            var interfaceMember = new CodeBlockInterfaceDetailedDisplayInformation(wc, Row(m.Motor, MemberLocation(1, 2)), Declaration);
            Assert.Equal("@Motor.s.a ▶ Declaration|Declaration|", Usage(interfaceMember));
            var indexed = new CodeBlockInterfaceDetailedDisplayInformation(wc,
                Row(m.Motor, MemberLocation(1, 2), filter: IndexReferenceConverterFor(new int[0], new[] { 3 })), Declaration);
            Assert.Equal("@Motor.s.a[3] ▶ Declaration", indexed.GetDetailedLocationDescription().ToString());

            var db = new DataBlockDetailedDisplayInformation(wc, Row(m.Data, NetUid(20, 5)), new ReferenceInfo(XRefRelationType.Plain, UsageKind.Read, 17), m.LocationTexts);
            Assert.Equal("@Data ▶ NW2 (Start)||17", Usage(db));
            Assert.Equal("@Data.speed|Read|", Usage(new InterfaceMemberDetailedDisplayInformation(wc, Row(m.Data, MemberLocation(1)), Read)));
            Assert.Equal("@Start ▶ Declaration||", Usage(new PlcTagDetailedDisplayInformation(wc, Row(m.Start), Declaration)));

            var to = m.Block(TechnologicalDataBlockData.FullName, "Axis_1", BlockType.DB, 2, ProgrammingLanguage.DB, "axis");
            Assert.Equal("@Axis_1 ▶ NW1|Read|", Usage(new TechnologyObjectDetailedDisplayInformation(wc, Row(to, NetUid(10, 1)), Read)));
            Assert.Equal("DummyText|Read|4", Usage(new UdtDetailedDisplayInformation(wc, Row(m.Udt), new ReferenceInfo(XRefRelationType.Plain, UsageKind.Read, 4))));
        }

        [Fact]
        public void Job22_LocationTextsFromTheDlcAndTheByBlockPlugIn()
        {
            var m = new DisplayModel();
            var pump = m.Block(CodeBlockData.FullName, "Pump", BlockType.FC, 2, ProgrammingLanguage.LAD, null);

            Assert.Equal("@Motor ▶ NW2 (Start)", m.LocationTexts.GetXRefLocationUIText(m.Motor, 20, 5).ToString());
            Assert.Equal("@Pump ▶ Type instance reference", m.LocationTexts.GetXRefLocationUIText(pump, 20, 5).ToString());
            Assert.Equal("", m.LocationTexts.GetXRefLocationUIText(m.Start, 20, 5).ToString());
        }

        [Theory]
        [InlineData(0, "Edge 7 at 5")]
        [InlineData(99, "")]
        public void Job23_DetailTextsByDetailType(int netOffset, string expected)
        {
            var m = new DisplayModel();
            m.Context.Register("test.EdgeDetails", new EdgeDetails());
            var details = new DetailInfoProviderService(m.Context.DlcManager);

            Assert.Equal(expected, details.GetXRefDetailInfoUIText(Logic(m.Motor), 20 + netOffset, 5, ((int)DetailType.Edge << 24) | 7).ToString());
            Assert.Equal("", details.GetXRefDetailInfoUIText(Logic(m.Motor), 20, 5, 0).ToString());
            Assert.Equal("", details.GetXRefDetailInfoUIText(Logic(m.Motor), 20, 5, (int)DetailType.Operator << 24).ToString());
        }

        [Fact]
        public void Job24_NavigateToALocation()
        {
            var m = new DisplayModel();
            var navigators = new LocationNavigatorProviderService(m.Context.DlcManager);
            var standard = navigators.GetXRefLocationNavigator(Logic(m.Motor), 20, 5);
            Assert.IsType<StandardDetailedLocationNavigator>(standard);
            Assert.Equal("@Motor ▶ NW2 (Start)", standard.LocationText.ToString());
            Assert.True(standard.CanGoto(m.Context));
            standard.Goto(m.Context, null);
            Assert.Equal("20/5", $"{m.Commands.ExecutedCommands.Single().Arguments["NetID"]}/{m.Commands.ExecutedCommands.Single().Arguments["UID"]}");

            ((TechnologicalService)m.Context.Load("Siemens.Welrator.PlcLanguages.TechnologicalService.TechnologicalService")).ServiceIds[m.Motor] = "test.Technology";
            m.Context.Register("test.Technology", new TechnologyNavigators());
            Assert.Equal("Motor/20/5", navigators.GetXRefLocationNavigator(Logic(m.Motor), 20, 5).LocationText.ToString());
        }

        [Fact]
        public void Job26_BrowsablesForLabelsMemberAccessesAndTagMembers()
        {
            var m = new DisplayModel();
            var label = new LabelXRefBrowsable(m.Motor, 7);
            Assert.Equal("M1", label["Name"].PropertyValue);
            Assert.Equal("Motor", Names(label.GetRelatedObjects(new[] { "LabelParent" }, null, null, null, BrowsableCollectionBehavior.None)));
            Assert.Equal("ico_iecpl_tclabel", ((IBrowsable)label).GetBrowsableType().GetIcon().Name);

            var access = UnifiedMemberAccessXRefBrowsable.CreateXRefBrowsableIfVariableIndexAccess(m.Motor, new ArrayOfUInt(new uint[] { 1, 2 }),
                new XRefIndexInformation(new[] { new int[0], new[] { int.MinValue } }));
            Assert.Equal(@"s\a[*]", access["Name"].PropertyValue);
            Assert.Equal(new ImageResource(typeof(Resources.Resources), "ico_iecpl_elementInterface"), access["FinalIcon"].PropertyValue);
            var parent = (UnifiedMemberAccessXRefBrowsable)access.GetRelatedObjects(new[] { "VariableMemberAccessParent" }, null, null, null, default).Single();
            Assert.Equal(@"s\a", parent["Name"].PropertyValue);
            Assert.Equal("Motor", Names(parent.GetRelatedObjects(new[] { "VariableMemberAccessParent" }, null, null, null, default)));

            var tagMember = XRefBrowsableUtil.GetTagMemberBrowsable(m.MotorTag, new ArrayOfUInt(new uint[] { 1 }), new XRefIndexInformation(new[] { new[] { int.MinValue } }));
            var variable = Assert.IsType<VariableTagMemberAccessXRefBrowsable>(tagMember);
            Assert.Equal("speed[*]", variable["Name"].PropertyValue);
            Assert.Equal("Motor", Names(variable.GetRelatedObjects(new[] { "VariableTagMemberAccessParent" }, null, null, null, default)));
            Assert.Equal("Siemens.Automation.DomainServices.TagService.VirtualMemberTags.VirtualMemberTagBLObject",
                XRefBrowsableUtil.GetTagMemberBrowsable(m.MotorTag, new ArrayOfUInt(new uint[] { 1 }), new XRefIndexInformation()).GetType().FullName);
        }

        [Theory]
        [InlineData(null, 20, false, "@Motor ▶ NW2 (Start)")]
        [InlineData("U1", 20, false, "@U1 / Motor ▶ NW2 (Start)")]
        [InlineData(null, 10, false, "@Motor ▶ NW1")]
        [InlineData(null, 20, true, "@Motor ▶ ?")]
        public void LocationTextVariants(string unit, int netId, bool lockedKnowHowProtection, string expected)
        {
            var m = new DisplayModel();
            Logic(m.Motor).UnitName = unit;
            if (lockedKnowHowProtection)
                m.Motor.With<ICoreAttributes>(new CoreAttributes { Name = "Motor", Protection = eKnowHowProtectionType.KnowHowProtection });

            Assert.Equal(expected, m.LocationTexts.GetXRefLocationUIText(m.Motor, netId, 5).ToString());
            var code = new CodeBlockDetailedDisplayInformation(m.Context, Row(m.Motor, NetUid(netId, 5)), Read, m.LocationTexts, new DetailInfoProviderService(m.Context.DlcManager));
            Assert.Equal(lockedKnowHowProtection ? "" : "Read", code.GetAccess().ToString());
        }

        [Fact]
        public void LocationTextOfACompileUnitProviderForTheNetworkLanguage()
        {
            var m = new DisplayModel();
            Logic(m.Motor).AddUnit(new CompileUnit(30, ProgrammingLanguage.SCL, "Calc"));
            m.Context.Register("test.SclTexts", new SclTexts());

            Assert.Equal("SCL line 5", m.LocationTexts.GetXRefLocationUIText(m.Motor, 30, 5).ToString());
            Assert.Equal("@Motor ▶ NW2 (Start)", m.LocationTexts.GetXRefLocationUIText(m.Motor, 20, 5).ToString());
        }

        [Theory]
        [InlineData("none", true, 1)]
        [InlineData("deleted", false, 1)]
        [InlineData("disabled", false, 1)]
        [InlineData("library", true, 0)]
        public void NavigatorCanGotoAndLibraryEnvironment(string condition, bool canGoto, int executed)
        {
            var m = new DisplayModel();
            var navigator = new StandardLocationNavigator(m.Context.DlcManager, m.Motor);
            if (condition == "deleted")
                m.Motor.IsDeleted = true;
            if (condition == "disabled")
                m.Commands.Disabled.Add("Application.EditObject");
            if (condition == "library")
                m.Context.WorkingContextEnvironment = WorkingContextEnvironment.LibraryElement;

            Assert.Equal(canGoto, navigator.CanGoto(m.Context));
            navigator.Goto(m.Context, null);
            Assert.Equal(executed, m.Commands.ExecutedCommands.Count);
            Assert.Null(m.Commands.ExecutedCommands.FirstOrDefault()?.Arguments);
        }

        [Fact]
        public void LabelNavigatorOpensTheDefinitionAndLabelStateFollowsTheIdent()
        {
            var m = new DisplayModel();
            var display = new LabelDisplayInformation(new LabelXRefBrowsable(m.Motor, 7));
            display.GetLocationProvider().Goto(m.Context, null);
            var arguments = m.Commands.ExecutedCommands.Single().Arguments;
            Assert.Equal("3/21", $"{arguments["NetId"]}/{arguments["UID"]}");

            ((LabelIdent)m.Motor.GetIdentManagerFor().Get(7)).IdentState = IdentStates.Invalid;
            Assert.Equal(XRefObjectState.ExistsNot, display.GetState());
        }

        [Fact]
        public void BrowsableRelationsAndTheirErrors()
        {
            var m = new DisplayModel();
            var label = new LabelXRefBrowsable(m.Motor, 7);
            Assert.Equal("RefId:7", label.ToString());
            Assert.Null(label.GetRelatedObjects(new[] { "x" }, null, null, null, default));
            Assert.Throws<IECPL_XRefException>(() => label.GetRelatedObjects(new[] { "LabelParent", "x" }, null, null, null, default));
            Assert.Throws<IECPL_XRefException>(() => new LabelXRefBrowsable(new CoreObject("Siemens.Welrator.Lang.Model.Blocks.CodeBlockData", "Orphan"), 7));
            Assert.Null(UnifiedMemberAccessXRefBrowsable.TryCreateXRefBrowsable(m.Motor, new ArrayOfUInt(new uint[] { 1, 2 }), new XRefIndexInformation()));
            Assert.NotNull(UnifiedMemberAccessXRefBrowsable.TryCreateXRefBrowsable(m.Motor, new ArrayOfUInt(new uint[] { 1, 2 }), new XRefIndexInformation(new[] { null, new[] { 3 } })));
        }

        [Fact]
        public void DisplayErrorPaths()
        {
            var m = new DisplayModel();
            Assert.Throws<ArgumentException>(() => new CodeBlockDetailedDisplayInformation(m.Context, Row(m.Motor, NetUid(20, 5)),
                new ReferenceInfo(XRefRelationType.None, UsageKind.Read, 0), m.LocationTexts, new DetailInfoProviderService(m.Context.DlcManager)));
            var missing = new InterfaceMemberDetailedDisplayInformation(m.Context, Row(m.Data, MemberLocation(9)), Read);
            Assert.Equal("Unexpected result: recreate the cross-reference database", missing.GetName());
            Assert.Null(missing.GetDetailedLocationProvider());
        }

        private static Binary IndexReferenceConverterFor(params int[][] indices) =>
            Services.IndexReference.IndexReferenceConverter.ToBinary(indices, indices.Select(i => IecplXRefSupportUtil.RefSign.NonArray).ToList());

        [SupportedDetailType(DetailType.Edge)]
        private sealed class EdgeDetails : IXRefDetailsInfoProvider
        {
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
            public object GetService(Type serviceType) => serviceType == typeof(IXRefLocationNavigator) ? this : null;

            public ILocationNavigator GetLocationNavigator(IBlock sourceBlockBl, int netid, int uid) =>
                Automation.Basics.Goto.StandardLocationNavigator.Create(new Automation.Basics.Goto.StandardLocationNavigatorData
                    { CommandId = "Technology.Open", LocationText = $"{sourceBlockBl.Name}/{netid}/{uid}" });
        }
    }
}
