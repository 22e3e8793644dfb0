/*
 * Tests the container resolvers that the cross-reference factory DLC creates, run against the
 * DataSourceModel PLC that the constructor extends with more folders, blocks and DB1 members. The
 * constructor records a browsable for each DB1 member under its name in m_Members, so a theory can
 * look a container up either by member name or by walking the core-object tree from the PLC. Each
 * test loads the resolvers through LoadResolvers, then picks one with ContainerResolverLookup.Find
 * or by interface, such as IParentResolver. Hierarchy builds FB1 member hierarchy objects with an
 * encoded id path and index filter data, which the parent resolvers take in and give back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.ContainerLogic;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.CrossReference.ContainerResolver;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Welrator.Lang.CrossReference.Services.IndexReference;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.BlockInterface.Browsable;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Xunit;

namespace Siemens.Welrator.Lang.CrossReference.Tests
{
    /// <summary>
    /// The data-source PLC plus: a system-blocks folder (SFC1, an instance DB, an array type, a resources folder) and the
    /// instruction proxy TON in the program blocks, system data types beside the PLC data types, a tags folder, a technology-objects
    /// folder; DB1 gets a struct, an FB1-typed member (an input section and a static) and an array of FB1, shown by structure items.
    /// </summary>
    public class ContainerResolverTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test case, so every test starts from an unchanged
        /// model.
        /// </summary>
        private readonly DataSourceModel m_Model = new DataSourceModel();
        /// <summary>
        /// Keyed by member name; the names under DB1 are all distinct, so no entry overwrites
        /// another, and a hit here wins over a search of the core-object tree.
        /// </summary>
        private readonly Dictionary<string, IBrowsable> m_Members = new Dictionary<string, IBrowsable>();

        public ContainerResolverTests()
        {
            var m = m_Model;
            // Only SFC1 and Resources are expected when this folder is listed, so the instance DB
            // and the user-data-type block created here are the entries the resolver must leave
            // out.
            var systemBlocks = m.Create(FolderData.FullName, "System blocks", m.ProgramBlocks, "SystemBlocksFolder");
            m.CreateBlock(CodeBlockData.FullName, "SFC1", "SFC", BlockType.FC, 1, BlockClass.Function, parent: systemBlocks);
            m.CreateBlock(DataBlockData.FullName, "IDB", "DB", BlockType.InstanceDataBlock, 3, BlockClass.DataBlock, DatablockType.InstanceDB, systemBlocks);
            m.CreateBlock(DataBlockData.FullName, "ArrayType", "DB", BlockType.UserDataType, 4, BlockClass.DataBlock, parent: systemBlocks);
            m.Create(FolderData.FullName, "Resources", systemBlocks, "ProgramResourcesFolder");
            // TON is linked through the instruction-proxy relation, not
            // FolderData.AggregatedElements, and the "Program blocks" theory still expects it,
            // after "System blocks".
            m.ProgramBlocks.Link(IECPLInstructionProxyData.InRelations.Folder2IECPLInstructionProxyData, new CoreObject(IECPLInstructionProxyData.FullName, "TON"));
            // The folder is built without Create, so it carries a subtype but no name attribute;
            // the "PLC data types" theory expects DTL next to MotorData and not the folder itself.
            var systemTypes = new CoreObject(FolderData.FullName, "System data types").With<ICoreAttributes>(new CoreAttributes { Subtype = "SystemDataTypeFolder" });
            m.PlcDataTypes.Link(FolderData.AggregatedElements, systemTypes);
            systemTypes.Link(FolderData.AggregatedElements, new CoreObject(UserTypeData.FullName, "DTL"));
            // The tag table sits inside a new "PLC tags" folder, while the model's "Default tag
            // table" hangs directly under the PLC; PLC_1 is expected to list both.
            m.Create("Siemens.Automation.DomainModel.TagTableData", "Tag table_1", m.Create(FolderData.FullName, "PLC tags", m.Plc, "ControllerTagsFolder"), "TagTable");
            m.Create("Siemens.Automation.DomainModel.TechnologicalObjectData", "PID_1", m.Create(FolderData.FullName, "Technology objects", m.Plc, "TechnologicalParamFolder"), "TO");

            // DB1 already holds speed (id 1) and values (id 2) from the model, so the new members
            // take ids 3 to 5.
            var db1 = DataSourceModel.Members(m.Db1);
            var axis = db1.Add(new Member("axis", 3, "Struct"));
            axis.Add(new Member("x", 1, "Real"));
            axis.Add(new Member("y", 2, "Real"));
            var fb1 = new TypeData("\"FB1\"") { TypeClass = TypeClass.FunctionBlockType };
            var drive = db1.Add(new Member("drive", 4, "\"FB1\"") { TypeData = fb1 });
            // A section member: the "drive" theory expects "start,cfg", so the section itself is
            // not listed and its child appears in its place.
            drive.Add(new Member("Input", 1, "", Section.Input) { IsSection = true }).Add(new Member("start", 1, "Bool", Section.Input));
            drive.Add(new Member("cfg", 2, "\"MotorData\""));
            // The array keeps FB1 as its element type, and its elements are members named with
            // their index, "drives[0]" and "drives[1]".
            var drives = db1.Add(new Member("drives", 5, "Array[0..1] of \"FB1\"") { TypeData = new TypeData("Array[0..1] of \"FB1\"", fb1) });
            drives.Add(new Member("drives[0]", 1, "\"FB1\"") { TypeData = fb1 });
            drives.Add(new Member("drives[1]", 2, "\"FB1\"") { TypeData = fb1 });
            // One structure root for DB1; Show hangs an item under it for every member, including
            // speed and values.
            var root = new StructureRoot();
            m.Db1.AddService<IStructureItem>(root);
            foreach (var member in db1.Members.OfType<Member>())
                Show(member, root);
        }

        [Theory]
        [InlineData("Program blocks", "FC1,FB1,DB1,FB1_DB,System blocks,TON")]
        [InlineData("System blocks", "SFC1,Resources")]
        [InlineData("PLC data types", "MotorData,DTL")]
        [InlineData("PLC tags", "Tag table_1")]
        [InlineData("Technology objects", "PID_1")]
        [InlineData("PLC_1", "Program blocks,PLC data types,Default tag table,PLC tags,Technology objects")]
        [InlineData("DB1", "speed,values,axis,drive,drives")]
        [InlineData("axis", "x,y")]
        [InlineData("drive", "start,cfg")]
        [InlineData("drives", "drives[0],drives[1]")]
        public void ElementsOfAContainerThroughTheFactory(string container, string expected)
        {
            // Member names are tried first; block and folder names are found by a depth-first
            // search from the PLC.
            var browsable = m_Members.TryGetValue(container, out var member) ? member : Find(m_Model.Plc, container);
            var resolver = ContainerResolverLookup.Find(LoadResolvers(), browsable);
            // Members are named by their IMember name; a core object has no IMember, so its
            // ToString supplies the name.
            Assert.Equal(expected, string.Join(",", resolver.GetElements(browsable).Select(b => (b.GetService(typeof(IMember)) as Member)?.Name ?? b.ToString())));
        }

        [Fact]
        public void FactoryCreatesItsResolversOnceAndInitializesTheGenericBrowser()
        {
            var resolvers = LoadResolvers();
            // The list equality compares element by element, so a second load must give back the
            // same 11 resolver instances.
            Assert.Equal(11, resolvers.Count);
            Assert.Equal(resolvers, LoadResolvers());
            // Loading the factory must also have set the generic browser's view name and scope.
            var browser = (GenericBrowserService)m_Model.Context.DlcManager.Load(DlcIds.Platform.CommonServices.GenericBrowser);
            Assert.Equal(("ProjectNavigator", "DetailsViewElement"), (browser.ViewName, browser.ViewScope));
        }

        [Fact]
        public void QueryObjectOfThePlcIsItsControllerTarget_NullIsRejected()
        {
            // The PLC's query object is a controller-target object with the PLC as its first
            // object, no primary object and all binary parts empty.
            var resolver = (IQueryableContainerResolver)ContainerResolverLookup.Find(LoadResolvers(), m_Model.Plc);
            Assert.Equal(new PlainHierarchyObject(SPLXRefObjectType.S7ControllerTarget, m_Model.Plc, null, Binary.Empty, Binary.Empty, Binary.Empty, Binary.Empty),
                resolver.GetQueryObject(m_Model.Plc));
            // The null check names the parameter "browsable".
            var error = Assert.Throws<ArgumentNullException>(() => resolver.GetQueryObject(null));
            Assert.Equal("browsable", error.ParamName);
        }

        [Theory]
        [InlineData("1,2", "-,3", "1,2", "-,-")] // an index on the last member: the index goes
        [InlineData("1,2", "3,-", "1", "3")]     // no index on the last member: the member goes
        [InlineData("1,2", "", "1", "")]
        [InlineData("1", "", "", "")]            // the last member goes: the block itself
        public void ParentOfAMemberHierarchyObject(string path, string indices, string parentPath, string parentIndices)
        {
            // For example path "1,2" and indices "-,3" give the id path [1,2] with no index on
            // member 1 and index 3 on member 2.
            var member = Hierarchy(SPLXRefObjectType.InterfaceMember, path, indices);
            // An empty parent path means the parent is FB1 itself, as a FunctionBlock object with
            // empty binaries.
            var expected = parentPath.Length == 0
                ? new PlainHierarchyObject(SPLXRefObjectType.FunctionBlock, m_Model.Plc, m_Model.Fb1, Binary.Empty, Binary.Empty, Binary.Empty, Binary.Empty)
                : Hierarchy(SPLXRefObjectType.InterfaceMember, parentPath, parentIndices);
            var parentResolvers = LoadResolvers().OfType<IParentResolver>().ToList();
            // Two resolvers implement IParentResolver, and both must give the same parent.
            Assert.Equal(2, parentResolvers.Count);
            Assert.All(parentResolvers, r => Assert.Equal(expected, r.GetParent(member)));
        }

        [Fact]
        public void NoParentWithoutAMemberPath()
        {
            // A FunctionBlock object with an empty member path has no parent: both resolvers
            // return null.
            Assert.All(LoadResolvers().OfType<IParentResolver>(), r => Assert.Null(r.GetParent(Hierarchy(SPLXRefObjectType.FunctionBlock, "", ""))));
        }

        /// <summary>The resolvers as the host gets them: from the factory DLC of the working context.</summary>
        private List<IContainerResolver> LoadResolvers() => m_Model.Context.DlcManager
            .LoadByDlcId<IContainerResolverFactory>(DlcIds.Iecpl.CrossRef.ContainerResolverFactory).CreateContainerResolvers().ToList();

        /// <summary>
        /// Pre-order search by core-object name; the first match wins and null means no match
        /// anywhere below.
        /// </summary>
        private static IBrowsable Find(ICoreObject coreObject, string name) =>
            coreObject.Name == name ? (IBrowsable)coreObject : coreObject.Children.Select(c => Find(c, name)).FirstOrDefault(b => b != null);

        /// <summary>A DB1 member's structure item and browsable, as the host's structure provider shows them.</summary>
        private void Show(Member member, StructureItem parent)
        {
            // The browsable addresses the member by DB1 and its id path, not by name.
            var browsable = new UnifiedBrowsable(new UnifiedMember(m_Model.Db1, member.IdPath));
            var item = new StructureItem(member.Name, parent).AddService<IBrowsable>(browsable);
            // The member itself offers the structure item and the browsable, so a resolver can
            // reach the item from the member.
            member.AddService<IStructureItem>(item).AddService<IBrowsable>(browsable);
            m_Members[member.Name] = browsable;
            foreach (var child in member.Children.OfType<Member>())
                Show(child, item);
        }

        private PlainHierarchyObject Hierarchy(SPLXRefObjectType type, string path, string indices)
        {
            // An empty string must give empty arrays, since splitting it gives one empty part that
            // uint.Parse would reject.
            var ids = path.Length == 0 ? new uint[0] : path.Split(',').Select(uint.Parse).ToArray();
            // "-" becomes a null entry, meaning no index on that member; "-,3" becomes [null,
            // [3]].
            var index = indices.Length == 0 ? new int[0][] : indices.Split(',').Select(i => i == "-" ? null : new[] { int.Parse(i) }).ToArray();
            // The member id path goes into the sub-object and the indices into the filter data,
            // with an empty sign list.
            return new PlainHierarchyObject(type, m_Model.Plc, m_Model.Fb1, LocationConverter.ToBinaryMemberIdPath(new ArrayOfUInt(ids)),
                Binary.Empty, Binary.Empty, IndexReferenceConverter.ToBinary(index, new List<IecplXRefSupportUtil.RefSign>()));
        }
    }
}
