using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.TagService.VirtualMemberTags;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Constants;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.CrossReference.Tests.Display
{
    /// <summary>
    /// PLC_1 as the host builds it for the XRef view: FB "Motor" (FBD, networks 10 and 20 "Start", interface s.a, label M1),
    /// DB "Data" (member speed at 2.0), UDT "MotorData" (member speed), tags "Start" and "Motor" (of MotorData).
    /// </summary>
    internal sealed class DisplayModel
    {
        public readonly WorkingContext Context = new WorkingContext();
        public readonly CoreObject Plc;
        public readonly CoreObject Motor, Data, Udt, Start, MotorTag;

        public DisplayModel()
        {
            Plc = new CoreObject("Siemens.Automation.DomainModel.ControllerTarget", "PLC_1", null, Context);
            Plc.Link("Target", Plc);
            Motor = Block(CodeBlockData.FullName, "Motor", BlockType.FB, 1, ProgrammingLanguage.FBD, "drives");
            var s = Interface(Motor).Add(new Member("s", 1, "Struct"));
            s.Add(new Member("a", 2, "Array[0..9] of Int", Section.Input) { TypeData = new TypeData("Array[0..9] of Int", new TypeData("Int")) });
            ((BlockIdentManager)Motor.GetIdentManagerFor()).Add(new LabelIdent("M1") { RefId = 7 }
                .At(new IIdentXRefLocation(XRefAccessKind.Definition, 1, "M1", 3, 0, 21, false)));

            Data = Block(DataBlockData.FullName, "Data", BlockType.DB, 1, ProgrammingLanguage.DB, "values");
            Data.AddService<IPropertyContainer>(new PropertyContainer().Set("PlcLanguages.BlockLogic.DataBlock.DatablockTypestring", new MultiLanguageString("Global DB")));
            Interface(Data).Add(new Member("speed", 1, "Int") { Comment = "rpm" }).Properties
                .Set(MemberUtilities.AsPropertyName(MemberProperty.Range), "2.0").Set(MemberUtilities.AsPropertyName(MemberProperty.DeclarationType), "Int");

            Udt = Block(UserTypeData.FullName, "MotorData", BlockType.UserDataType, 0, ProgrammingLanguage.UDT, "motor values");
            Udt.AddService<IPropertyContainer>(new PropertyContainer().Set("Siemens.Automation.DomainServices.StructureProvider.IStructureItem.Name", "MotorData"));
            var udtStructure = new StructureRoot();
            Interface(Udt).Add(new Member("speed", 1, "Int")).AddService<IStructureItem>(new StructureItem("speed", udtStructure));

            Start = Tag("Start", "Bool", "%I0.0");
            MotorTag = Tag("Motor", "\"MotorData\"", "%MW0", Udt);
            var tagStructure = new StructureRoot();
            new StructureItem("speed", tagStructure).AddService<IBrowsable>(
                new VirtualMemberTagBLObject(new BLTag(null, "Int", "%MW2") { Comment = "rpm" }, new ImageResource("ICO_PE_Tag")));
            MotorTag.AddService<IStructureRoot>(tagStructure);
        }

        public CommandProcessor Commands => (CommandProcessor)Context.Load(DlcIds.Platform.CommonServices.CommandProcessor);

        public ILocationTextService LocationTexts => Context.LoadByDlcId<ILocationTextService>(DlcIds.Iecpl.CrossRef.LocationTextService);

        public static Block Logic(ICoreObject block) => (Block)IecplUtilities.GetBusinessLogicBlock(block);

        /// <summary>A block with its source data, block logic (networks 10 and 20 "Start") and type display name.</summary>
        public CoreObject Block(string typeName, string name, BlockType type, int number, ProgrammingLanguage language, string comment)
        {
            var block = new CoreObject(typeName, name, Plc) { TypeDisplayName = type.ToString() };
            block.With<IGeneralBlockSourceData>(new GeneralBlockSourceData { BlockType = type, Number = number, Comment = new CoreTextAttribute(comment) });
            block.AddService<IBlock>(new Block(block, BlockClass.Unknown, language) { OnlySymbolicAccess = false }
                .AddUnit(new CompileUnit(10, language)).AddUnit(new CompileUnit(20, language, "Start")));
            return block;
        }

        public CoreObject Tag(string name, string dataTypeName, string address, ICoreObject dataType = null)
        {
            var tag = new CoreObject(EAMTZTagData.FullName, name, Plc);
            tag.AddService<IBusinessLogicConnector>(new BLTag(tag, dataTypeName, address, dataType));
            return tag;
        }

        public static MemberRoot Interface(CoreObject root)
        {
            var members = new MemberRoot(root);
            root.AddService<IMemberRoot>(members);
            return members;
        }

        public static IXRefHierarchyObject Row(ICoreObject primary, Binary location = null, Binary subObject = null, Binary filter = null) =>
            new PlainHierarchyObject(XRefObjectType.Unspecified, primary.GetTarget(), primary, subObject, Binary.Empty, location, filter);

        public static Binary NetUid(int netId, int uid) => LocationConverter.ToBinaryNetUid(netId, uid, XRefObjectType.Unspecified);

        public static Binary MemberLocation(params uint[] idPath) => LocationConverter.ToBinaryNetIdUidAndMemberIdPath(0, 0, new ArrayOfUInt(idPath));
    }
}
