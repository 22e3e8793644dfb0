using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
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
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Xunit;

namespace Siemens.Welrator.Lang.CrossReference.Tests
{
    /// <summary>
    /// PLC_1 with program blocks (FC1, FB1, DB1, a system-blocks folder), an instruction proxy linked to the program-blocks
    /// folder, PLC data types with system data types linked beside them, PLC tags, technology objects; DB1's members:
    /// a struct, an FB-typed member with an input section, an array of FB.
    /// </summary>
    internal sealed class ContainerResolverModel
    {
        private const string Leaf = "Siemens.Welrator.Lang.StructureProvider.LeafStructureItem";
        private readonly Dictionary<string, CoreObject> m_Objects = new Dictionary<string, CoreObject>();

        public readonly WorkingContext Context = new WorkingContext();
        public readonly CoreObject Plc, Fb1;

        public ContainerResolverModel()
        {
            Plc = Add(new CoreObject(ControllerTargetData.FullName, "PLC_1", null, Context));
            var programBlocks = Folder(Plc, "ProgramBlocksFolder", "Program blocks");
            Block(programBlocks, CodeBlockData.FullName, "FC1", BlockType.Function);
            Fb1 = Block(programBlocks, CodeBlockData.FullName, "FB1", BlockType.FunctionBlock);
            var db1 = Block(programBlocks, DataBlockData.FullName, "DB1", BlockType.DataBlock);
            programBlocks.Link(IECPLInstructionProxyData.InRelations.Folder2IECPLInstructionProxyData,
                new CoreObject(IECPLInstructionProxyData.FullName, "TON", null, Context));
            var systemBlocks = Folder(programBlocks, "SystemBlocksFolder", "System blocks");
            Block(systemBlocks, CodeBlockData.FullName, "SFC1", BlockType.Function);
            Block(systemBlocks, DataBlockData.FullName, "IDB", BlockType.InstanceDataBlock);
            Block(systemBlocks, DataBlockData.FullName, "ArrayType", BlockType.UserDataType);
            Folder(systemBlocks, "ProgramResourcesFolder", "Resources");
            var dataTypes = Folder(Plc, "ControllerDataTypeFolder", "PLC data types");
            Block(dataTypes, UserTypeData.FullName, "UDT1", BlockType.UserDataType);
            var systemTypes = new CoreObject(FolderData.FullName + ".SystemDataTypeFolder", "System data types", null, Context);
            dataTypes.Link(FolderData.AggregatedElements, systemTypes);
            systemTypes.Link(FolderData.AggregatedElements, new CoreObject(UserTypeData.FullName, "DTL", systemTypes));
            Add(new CoreObject("Siemens.Automation.DomainModel.PlcTagTableData", "Default tag table", Folder(Plc, "ControllerTagsFolder", "PLC tags")));
            Add(new CoreObject("Siemens.Automation.DomainModel.TechnologicalObjectData", "PID_1", Folder(Plc, "TechnologicalParamFolder", "Technology objects")));

            var root = new StructureItem("DB1");
            db1.AddService<IStructureItem>(root);
            var static1 = Member(root, "Static1", new TypeData(TypeClass.Struct));
            Member((StructureItem)static1.GetService(typeof(IStructureItem)), "x", new TypeData(TypeClass.Elementary));
            Member((StructureItem)static1.GetService(typeof(IStructureItem)), "y", new TypeData(TypeClass.Elementary));
            var input = new Member("Input", null, true);
            input.Children.Add(Member(null, "a", new TypeData(TypeClass.Elementary)));
            input.Children.Add(Member(null, "b", new TypeData(TypeClass.Elementary)));
            var inst = Member(root, "Inst", new TypeData(TypeClass.FunctionBlockType));
            inst.Children.Add(input);
            inst.Children.Add(Member(null, "c", new TypeData(TypeClass.Elementary)));
            var array = Member(root, "Arr", new TypeData(TypeClass.SimpleFunctionBlockType, true));
            array.Children.Add(Member(null, "Arr[0]", new TypeData(TypeClass.SimpleFunctionBlockType)));
            array.Children.Add(Member(null, "Arr[1]", new TypeData(TypeClass.SimpleFunctionBlockType)));
        }

        public IBrowsable this[string name] => m_Objects[name];

        /// <summary>The resolvers as the host gets them: from the factory DLC of the working context.</summary>
        public List<IContainerResolver> LoadResolvers() => Context.DlcManager
            .LoadByDlcId<IContainerResolverFactory>(DlcIds.Iecpl.CrossRef.ContainerResolverFactory).CreateContainerResolvers().ToList();

        private CoreObject Add(CoreObject o) { m_Objects[o.Name] = o; return o; }

        private CoreObject Folder(CoreObject parent, string subType, string name) => Add(new CoreObject(FolderData.FullName + "." + subType, name, parent));

        private CoreObject Block(CoreObject parent, string typeName, string name, BlockType blockType) =>
            Add(new CoreObject(typeName, name, parent).With<IGeneralBlockSourceData>(new GeneralBlockSourceData { BlockType = blockType }));

        /// <summary>A member with its structure item and its browsable, each reaching the others as a service.</summary>
        private Member Member(StructureItem parent, string name, TypeData type)
        {
            var member = new Member(name, type);
            var item = new StructureItem(name);
            var browsable = Add(new CoreObject(Leaf, name));
            browsable.AddService<IMember>(member).AddService<IStructureItem>(item);
            member.AddService<IBrowsable>(browsable).AddService<IStructureItem>(item);
            item.AddService<IBrowsable>(browsable).AddService<IMember>(member);
            parent?.Add(item);
            return member;
        }
    }

    public class ContainerResolverTests
    {
        [Theory]
        [InlineData("Program blocks", "FC1,FB1,DB1,System blocks,TON")]
        [InlineData("System blocks", "SFC1,Resources")]
        [InlineData("PLC data types", "UDT1,DTL")]
        [InlineData("PLC tags", "Default tag table")]
        [InlineData("Technology objects", "PID_1")]
        [InlineData("PLC_1", "Program blocks,PLC data types,PLC tags,Technology objects")]
        [InlineData("DB1", "Static1,Inst,Arr")]
        [InlineData("Static1", "x,y")]
        [InlineData("Inst", "a,b,c")]
        [InlineData("Arr", "Arr[0],Arr[1]")]
        public void Job31_ElementsOfAContainerThroughTheFactory(string container, string expected)
        {
            var model = new ContainerResolverModel();
            var resolver = ContainerResolverLookup.Find(model.LoadResolvers(), model[container]);
            Assert.Equal(expected, string.Join(",", resolver.GetElements(model[container])));
        }

        [Fact]
        public void FactoryCreatesItsResolversOnceAndInitializesTheGenericBrowser()
        {
            var model = new ContainerResolverModel();
            var resolvers = model.LoadResolvers();
            Assert.Equal(11, resolvers.Count);
            Assert.Equal(resolvers, model.LoadResolvers());
            var browser = (GenericBrowser)model.Context.DlcManager.Load(DlcIds.Platform.CommonServices.GenericBrowser);
            Assert.Equal(("ProjectNavigator", "DetailsViewElement"), (browser.ViewName, browser.ViewScope));
        }

        [Fact]
        public void QueryObjectOfThePlcIsItsControllerTarget_NullIsRejected()
        {
            var model = new ContainerResolverModel();
            var resolver = (IQueryableContainerResolver)ContainerResolverLookup.Find(model.LoadResolvers(), model.Plc);
            Assert.Equal(new PlainHierarchyObject(SPLXRefObjectType.S7ControllerTarget, model.Plc, null, Binary.Empty, Binary.Empty, Binary.Empty, Binary.Empty),
                resolver.GetQueryObject(model.Plc));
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
            var model = new ContainerResolverModel();
            var member = Hierarchy(SPLXRefObjectType.InterfaceMember, model, path, indices);
            var expected = parentPath.Length == 0
                ? new PlainHierarchyObject(SPLXRefObjectType.FunctionBlock, model.Plc, model.Fb1, Binary.Empty, Binary.Empty, Binary.Empty, Binary.Empty)
                : Hierarchy(SPLXRefObjectType.InterfaceMember, model, parentPath, parentIndices);
            var parentResolvers = model.LoadResolvers().OfType<IParentResolver>().ToList();
            Assert.Equal(2, parentResolvers.Count);
            Assert.All(parentResolvers, r => Assert.Equal(expected, r.GetParent(member)));
        }

        [Fact]
        public void NoParentWithoutAMemberPath()
        {
            var model = new ContainerResolverModel();
            Assert.All(model.LoadResolvers().OfType<IParentResolver>(),
                r => Assert.Null(r.GetParent(Hierarchy(SPLXRefObjectType.FunctionBlock, model, "", ""))));
        }

        [Theory]
        [InlineData(typeof(TagMember_ContainerResolver), SPLXRefObjectType.TagTable)]
        [InlineData(typeof(PlcDataTypes_ContainerResolver), SPLXRefObjectType.DataTypesFolder)]
        public void MappedTypeNameIsTheTypeOfTheQueriedFolder(Type resolverType, SPLXRefObjectType folderType)
        {
            var mapping = (XRefObjectTypeMappingAttribute)Attribute.GetCustomAttribute(resolverType, typeof(XRefObjectTypeMappingAttribute));
            Assert.Equal((XRefObjectType)folderType, (XRefObjectType)(Enum)Enum.Parse(mapping.EnumType, mapping.Name));
        }

        private static PlainHierarchyObject Hierarchy(SPLXRefObjectType type, ContainerResolverModel model, string path, string indices)
        {
            var ids = path.Length == 0 ? new uint[0] : path.Split(',').Select(uint.Parse).ToArray();
            var index = indices.Length == 0 ? new int[0][] : indices.Split(',').Select(i => i == "-" ? null : new[] { int.Parse(i) }).ToArray();
            return new PlainHierarchyObject(type, model.Plc, model.Fb1, LocationConverter.ToBinaryMemberIdPath(new ArrayOfUInt(ids)),
                Binary.Empty, Binary.Empty, IndexReferenceConverter.ToBinary(index, new List<IecplXRefSupportUtil.RefSign>()));
        }
    }
}
