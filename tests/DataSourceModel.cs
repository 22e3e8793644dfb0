/*
 * Builds the PLC object model that the cross-reference tests share: core objects with core
 * attributes linked into folders, blocks with source data, a business-logic block and a member
 * root, tags with structure roots, and FC1's ident manager filled with idents at network
 * locations. The properties hand out these objects, and Store, DataSource and Supports load the
 * host services from the model's own working context. ConsiderObjects sets the synchronization
 * state that the data-source tests set before any write, and Rows turns the store into short text
 * lines for assertions. The static helpers read a block's change counter, make ident locations and
 * reach a block's member root.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.DataSource;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.PLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.PlcLanguages.Crossreference;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.CrossReference.Tests
{
    /// <summary>
    /// A small PLC built from the stand-in's objects: PLC_1 with a program-blocks folder holding FC1 (reads tag "Start", writes
    /// "DB1".speed, reads "DB1".values[3] and "Motor".rpm, calls FB1 with its instance DB FB1_DB), FB1 (static "cfg" of type
    /// MotorData), DB1, FB1_DB and the PLC data type MotorData; a tag table with "Start" (Bool) and "Motor" (MotorData), each with
    /// its structure root (address, data type).
    /// </summary>
    internal sealed class DataSourceModel
    {
        /// <summary>
        /// Member ids count per block, so SpeedId, OnId and CfgId can all be 1 without clashing.
        /// </summary>
        public const uint SpeedId = 1, ValuesId = 2, OnId = 1, RpmId = 2, CfgId = 1;

        public DataSourceModel()
        {
            // A null parent makes Create hand the working context to the core object, so only the
            // PLC is attached to it directly.
            Plc = Create("Siemens.Automation.DomainModel.ControllerTargetData", "PLC_1", null, "S7-1500");
            Plc.Link("Target", Plc);
            Plc.With<IControllerTarget>(new ControllerTarget());
            ProgramBlocks = Create(FolderData.FullName, "Program blocks", Plc, CoreExtensions.ProgramBlocksFolderSubtype);
            PlcDataTypes = Create(FolderData.FullName, "PLC data types", Plc, "ControllerDataTypeFolder");
            TagTable = Create("Siemens.Automation.DomainModel.TagTableData", "Default tag table", Plc, "TagTable");

            // MotorData is created first because FB1's cfg member and the Motor tag both refer to
            // it.
            Udt = CreateBlock(UserTypeData.FullName, "MotorData", "UDT", BlockType.UserDataType, 1, BlockClass.Unknown, parent: PlcDataTypes);
            Members(Udt).Add(new Member("on", OnId, "Bool"));
            Members(Udt).Add(new Member("rpm", RpmId, "Int"));

            // With no parent given, blocks go into Program blocks in call order, which fixes the
            // listing "FC1,FB1,DB1,FB1_DB".
            Fc1 = CreateBlock(CodeBlockData.FullName, "FC1", "FC", BlockType.FC, 1, BlockClass.Function);
            Fb1 = CreateBlock(CodeBlockData.FullName, "FB1", "FB", BlockType.FB, 1, BlockClass.FunctionBlock);
            // The TypeBlock link is what FillUsages turns into the FB1 rows that refer to
            // MotorData.
            Members(Fb1).Add(new Member("cfg", CfgId, "\"MotorData\"") { TypeBlock = Udt });
            Db1 = CreateBlock(DataBlockData.FullName, "DB1", "DB", BlockType.DB, 1, BlockClass.DataBlock, DatablockType.GlobalDB);
            Members(Db1).Add(new Member("speed", SpeedId, "Int"));
            Members(Db1).Add(new Member("values", ValuesId, "Array[0..9] of Int"));
            Fb1Db = CreateBlock(DataBlockData.FullName, "FB1_DB", "DB", BlockType.DB, 2, BlockClass.DataBlock, DatablockType.InstanceDB);
            // The two links let the instance-DB relation be followed both ways, from FB1 to FB1_DB
            // and back.
            Fb1.Link(CodeBlockData.GeneratedByThis, Fb1Db);
            Fb1Db.Link(DataBlockData.IsGeneratedFrom, Fb1);

            // Start has no data-type object; its structure root carries input address 0.0 and a
            // one-byte Bool.
            Start = CreateTag("Start", "Bool", "%I0.0", null, new AbsoluteAddress((int)OperandRange.Input, 0, 0), new DataType("Bool", 1));
            // Motor is typed by the UDT and its structure root marks it as a struct at memory byte
            // 10.
            Motor = CreateTag("Motor", "\"MotorData\"", "%MB10", Udt, new AbsoluteAddress((int)OperandRange.Memory, 10), new DataType("MotorData", 32, isStruct: true));

            // Each ident is placed at a (network, uid) location; FillUsages writes one row per
            // location in the order they are added here.
            var idents = (BlockIdentManager)IdentManagerUtilities.GetIdentManagerFor(Fc1);
            idents.Add(new SimpleAccessIdent(Start)).At(Location(XRefAccessKind.Read, 1, 2));
            idents.Add(new GlobalAccessIdent(Db1, new[] { SpeedId })).At(Location(XRefAccessKind.Write, 1, 3));
            // The index list holds one entry per level, null meaning no index; the row for this
            // read keeps ValuesId as its sub-object and index 3 in its filter data.
            idents.Add(new GlobalAccessIdent(Db1, new[] { ValuesId }, new[] { null, new[] { 3 } })).At(Location(XRefAccessKind.Read, 1, 4));
            idents.Add(new StructuredTagAccessIdent(Motor, new[] { RpmId })).At(Location(XRefAccessKind.Read, 2, 5));
            idents.Add(new FBBlockIdent(Fb1)).At(Location(XRefAccessKind.Call, 2, 6));
            idents.Add(new AufDBBlockIdent(Fb1Db)).At(Location(XRefAccessKind.InstanceDB, 2, 7));
        }

        /// <summary>
        /// Each model has its own working context, so loaded services and the store are not shared
        /// between tests.
        /// </summary>
        public WorkingContext Context { get; } = new WorkingContext();
        public CoreObject Plc { get; }
        public CoreObject ProgramBlocks { get; }
        public CoreObject PlcDataTypes { get; }
        public CoreObject TagTable { get; }
        public CoreObject Fc1 { get; }
        public CoreObject Fb1 { get; }
        public CoreObject Fb1Db { get; }
        public CoreObject Db1 { get; }
        public CoreObject Udt { get; }
        public CoreObject Start { get; }
        public CoreObject Motor { get; }

        /// <summary>The host's XRef store.</summary>
        public XRefDataCollector Store => (XRefDataCollector)Context.DlcManager.Load(DlcIds.Platform.XRef.XRefDataCollector);

        /// <summary>The data source, loaded as the host loads it.</summary>
        public IIECPL_XRefDataSourceService DataSource =>
            Context.DlcManager.LoadByDlcId<IIECPL_XRefDataSourceService>(DlcIds.Iecpl.CrossRef.XRefDataSource);

        /// <summary>The XRef support factory, found through the DLC manager as the XRef view finds it.</summary>
        public IXRefSupportFactory Supports()
        {
            // Single throws unless exactly one DLC offers the support-factory interface.
            var meta = Context.FindDlcMetaInfos(new DlcLoadFilter { InterfaceIds = new[] { nameof(IXRefSupportFactory) } }).Single();
            return (IXRefSupportFactory)Context.Load(meta.ServiceId);
        }

        /// <summary>Sets the database state as the host does once the XRef database follows the model.</summary>
        public DataSourceModel ConsiderObjects()
        {
            // Returns the model so a test can write m_Model.ConsiderObjects().DataSource.
            Context.DlcManager.LoadByDlcId<IXRefDataBaseSynchronization>(DlcIds.Iecpl.CrossRef.XRefDataBaseSynchronization)
                .SetSynchronizationState(XRefDataBaseSynchronizationState.ObjectsAreConsidered);
            return this;
        }

        /// <summary>
        /// Display names for Rows; Side throws KeyNotFoundException for any object type not listed
        /// here.
        /// </summary>
        private static readonly Dictionary<XRefObjectType, string> s_TypeNames = new Dictionary<XRefObjectType, string>
        {
            { SPLXRefObjectType.Function, "Function" }, { SPLXRefObjectType.FunctionBlock, "FunctionBlock" },
            { SPLXRefObjectType.DataBlock, "DataBlock" }, { SPLXRefObjectType.UserDataType, "UserDataType" }, { SPLXRefObjectType.Tag, "Tag" },
            { SPLXRefObjectType.CodeBlockMember, "CodeBlockMember" }, { SPLXRefObjectType.DataBlockMember, "DataBlockMember" },
            { SPLXRefObjectType.TagMember, "TagMember" }, { SPLXRefObjectType.BlockInstruction, "BlockInstruction" }
        };

        /// <summary>
        /// The type name plus the primary object's text, for example "Function FC1".
        /// </summary>
        private static string Side(IXRefHierarchyObject h) => s_TypeNames[h.GetXRefObjectType()] + " " + h.GetPrimaryObject();

        /// <summary>The rows of the XRef store, each as "SourceType source -> ReferenceType reference Relation/Usage".</summary>
        public string[] Rows() => Store.Rows
            .Select(r => Side(r.Source) + " -> " + Side(r.Reference) + " " + r.ReferenceInfo.Relation + "/" + r.ReferenceInfo.Usage).ToArray();

        /// <summary>
        /// The counter the data source raises for notification-based writes; it lives in the
        /// block's source data.
        /// </summary>
        public static int ChangeCounter(ICoreObject block) => block.GetAttributeSet<IGeneralBlockSourceData>().XRefChangeCounter;

        /// <summary>
        /// Only the access kind, network id and uid vary; the other location fields are zero, empty
        /// or false.
        /// </summary>
        public static IIdentXRefLocation Location(XRefAccessKind kind, int netId, int uid) =>
            new IIdentXRefLocation(kind, 0, string.Empty, netId, 0, uid, false);

        /// <summary>
        /// The cast throws if the block's IMemberRoot was not registered by CreateBlock.
        /// </summary>
        public static MemberRoot Members(ICoreObject block) => (MemberRoot)block.GetService<IMemberRoot>();

        public CoreObject Create(string typeName, string name, CoreObject parent, string subtype)
        {
            var coreObject = new CoreObject(typeName, name, parent, parent == null ? Context : null);
            // Name and subtype go into core attributes that resolvers and supports read.
            coreObject.With<ICoreAttributes>(new CoreAttributes { Name = name, Subtype = subtype });
            // Linking appends to the parent's aggregated elements, so a folder lists its children
            // in creation order.
            parent?.Link(FolderData.AggregatedElements, coreObject);
            return coreObject;
        }

        public CoreObject CreateBlock(string typeName, string name, string subtype, BlockType blockType, int number, BlockClass blockClass,
            DatablockType? dataBlockType = null, CoreObject parent = null)
        {
            var block = Create(typeName, name, parent ?? ProgramBlocks, subtype);
            block.TypeDisplayName = subtype;
            // A missing data-block type defaults to GlobalDB in the shared source data.
            var sourceData = new GeneralBlockSourceData { BlockType = blockType, Number = number, Type = dataBlockType ?? DatablockType.GlobalDB };
            block.With<IGeneralBlockSourceData>(sourceData);
            // The same object is also registered as data-block source data, but only when a
            // data-block type is given, so code blocks and UDTs lack it.
            if (dataBlockType != null)
                block.With<IGeneralDataBlockSourceData>(sourceData);
            block.AddService<IBlock>(new Block(block, blockClass));
            block.AddService<IMemberRoot>(new MemberRoot(block));
            return block;
        }

        private CoreObject CreateTag(string name, string dataTypeName, string address, ICoreObject dataType, AbsoluteAddress absoluteAddress, DataType structureType)
        {
            // Tags always go into the default tag table.
            var tag = Create(EAMTZTagData.FullName, name, TagTable, "Tag");
            tag.AddService<IBusinessLogicConnector>(new BLTag(tag, dataTypeName, address, dataType));
            var root = new StructureRoot(name) { AbsoluteAddress = absoluteAddress, DataType = structureType };
            // The root's browsable is the tag itself, so a browser reaches the tag from its
            // structure.
            root.AddService<IBrowsable>(tag);
            // One object serves as both the structure item and the structure root of the tag.
            tag.AddService<IStructureItem>(root).AddService<IStructureRoot>(root);
            return tag;
        }
    }
}
