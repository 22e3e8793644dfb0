/*
 * Sets up the fixture that the display tests read from. The constructor adds names, comments,
 * languages, type properties, structure items and a label ident to the blocks, members and tags of
 * a DataSourceModel, so that display, usage and browsing queries find them. Tests reach the
 * objects through pass-through properties and build query inputs with the static helpers Row,
 * NetUid, MemberLocation and Member. All state lives in the one DataSourceModel held by Model.
 */
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.TagService.VirtualMemberTags;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Constants;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.CrossReference.Tests.Display
{
    /// <summary>
    /// The data source's PLC (<see cref="DataSourceModel"/>) with what the XRef view shows of it: FB1 in FBD with networks 10 and
    /// 20 "Start", interface s.a and label M1 (ref id 7, defined in network 3 at UID 21); DB1 with its type text and speed at 2.0;
    /// comments; the member tag Motor.rpm; the supports and services loaded as the host loads them.
    /// </summary>
    internal sealed class DisplayModel
    {
        /// <summary>
        /// Owns the context, the PLC and every object below. Each property reads through to it, so
        /// all of them change together if this model changes.
        /// </summary>
        public readonly DataSourceModel Model = new DataSourceModel();

        public DisplayModel()
        {
            Show(Fb1, "FB", ProgrammingLanguage.FBD, "drives");
            Show(Db1, "DB", ProgrammingLanguage.DB, "values");
            Show(Udt, "UDT", ProgrammingLanguage.UDT, "motor values");
            // The tests resolve MemberLocation(2, 3) to FB1.s.a, so a sits under s. The array type
            // of a is what lets an index filter show as a[3] or a[*].
            DataSourceModel.Members(Fb1).Add(new Member("s", 2, "Struct")).Add(new Member("a", 3, "Array[0..9] of Int"));
            ((BlockIdentManager)Fb1.GetIdentManagerFor()).Add(new LabelIdent("M1") { RefId = 7 }
                .At(new IIdentXRefLocation(XRefAccessKind.Definition, 1, "M1", 3, 0, 21, false)));

            // The data-block row shows the text under this key as its object type, "Global DB".
            Db1.AddService<IPropertyContainer>(new PropertyContainer().Set("PlcLanguages.BlockLogic.DataBlock.DatablockTypestring", new MultiLanguageString("Global DB")));
            var speed = Member(Db1, DataSourceModel.SpeedId);
            speed.Comment = "speed value";
            // Range "2.0" and declaration type Int are what the member row shows as %DB1.DBW2 and
            // Int.
            speed.Properties.Set(MemberUtilities.AsPropertyName(MemberProperty.Range), "2.0").Set(MemberUtilities.AsPropertyName(MemberProperty.DeclarationType), "Int");

            // The UDT row takes its name "MotorData" from this property.
            Udt.AddService<IPropertyContainer>(new PropertyContainer().Set("Siemens.Automation.DomainServices.StructureProvider.IStructureItem.Name", "MotorData"));
            Member(Udt, DataSourceModel.RpmId).AddService<IStructureItem>(new StructureItem("rpm", new StructureRoot()));
            var tagStructure = new StructureRoot();
            // The item is created against tagStructure, and that root is then attached to Motor.
            // Lookups of the rpm path on Motor therefore reach this virtual member tag, which
            // gives Motor.rpm the values Int, %MW12 and "turns".
            new StructureItem("rpm", tagStructure).AddService<IBrowsable>(
                new VirtualMemberTagBLObject(new BLTag(null, "Int", "%MW12") { Comment = "turns" }, new ImageResource("ICO_PE_Tag")));
            Motor.AddService<IStructureRoot>(tagStructure);
        }

        public WorkingContext Context => Model.Context;
        public CoreObject Plc => Model.Plc;
        public CoreObject Fb1 => Model.Fb1;
        public CoreObject Db1 => Model.Db1;
        public CoreObject Udt => Model.Udt;
        public CoreObject Start => Model.Start;
        public CoreObject Motor => Model.Motor;

        /// <summary>
        /// The cast gives the tests access to ExecutedCommands and Disabled, which they read or
        /// change around Goto calls.
        /// </summary>
        public CommandProcessor Commands => (CommandProcessor)Context.Load(DlcIds.Platform.CommonServices.CommandProcessor);

        /// <summary>
        /// Loaded by its DLC id, so the tests exercise the registered implementation and not one
        /// built by hand.
        /// </summary>
        public ILocationTextService LocationTexts => Context.LoadByDlcId<ILocationTextService>(DlcIds.Iecpl.CrossRef.LocationTextService);

        /// <summary>The support the XRef view asks for objects of the type, from the support factory the DLC manager finds.</summary>
        public IXRefSupport Support(SPLXRefObjectType type)
        {
            // An enum cast keeps the underlying number, so this works only while both enums give
            // an object kind the same value.
            return Model.Supports().GetHandlingXRefSupport((XRefObjectType)type);
        }

        /// <summary>
        /// The cast throws InvalidCastException if the business logic of the block is not a Block.
        /// </summary>
        public static Block Logic(ICoreObject block) => (Block)IecplUtilities.GetBusinessLogicBlock(block);

        /// <summary>
        /// First throws InvalidOperationException when no member in AllMembers has the id, so a
        /// wrong id fails at setup instead of returning null.
        /// </summary>
        public static Member Member(ICoreObject root, uint id) => DataSourceModel.Members(root).AllMembers().First(m => m.Id == id);

        /// <summary>
        /// The row has type Unspecified and takes its target from the primary object. The support
        /// the caller picks decides how the row is shown. Location, sub-object and filter stay null
        /// unless given.
        /// </summary>
        public static IXRefHierarchyObject Row(ICoreObject primary, Binary location = null, Binary subObject = null, Binary filter = null) =>
            new PlainHierarchyObject(XRefObjectType.Unspecified, primary.GetTarget(), primary, subObject, Binary.Empty, location, filter);

        /// <summary>
        /// Packs a network id and a UID into one location. For example, NetUid(20, 5) is UID 5 in
        /// network 20, which the tests expect to read as NW2 (Start).
        /// </summary>
        public static Binary NetUid(int netId, int uid) => LocationConverter.ToBinaryNetUid(netId, uid, XRefObjectType.Unspecified);

        /// <summary>
        /// Network and UID are 0, so only the id path counts. For example, MemberLocation(2, 3)
        /// addresses FB1.s.a.
        /// </summary>
        public static Binary MemberLocation(params uint[] idPath) => LocationConverter.ToBinaryNetIdUidAndMemberIdPath(0, 0, new ArrayOfUInt(idPath));

        /// <summary>Type name, comment, language and networks 10 and 20 "Start" of a block.</summary>
        private static void Show(CoreObject block, string typeName, ProgrammingLanguage language, string comment)
        {
            block.TypeDisplayName = typeName;
            ((GeneralBlockSourceData)block.GetAttributeSet<IGeneralBlockSourceData>()).Comment = new CoreTextAttribute(comment);
            var logic = Logic(block);
            logic.Language = language;
            logic.OnlySymbolicAccess = false;
            // The unit order matters: the tests expect network 10 to show as NW1 and network 20 as
            // NW2.
            logic.AddUnit(new CompileUnit(10, language)).AddUnit(new CompileUnit(20, language, "Start"));
        }
    }
}
