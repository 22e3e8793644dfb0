// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.PlcLanguages.Public.BlockInterface.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Idents;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>What a member view shows.</summary>
    [Flags]
    public enum ViewElements { Default = 0, DetailedType = 1, Reference = 2, Static = 4, DisplayProperties = 8, VisibleForLowest = 16 }

    /// <summary>Properties of a member.</summary>
    public enum MemberProperty { MemberPath, EntryAddress, Range, DeclarationType }

    public static class MemberUtilities
    {
        /// <summary>The name under which a member's property container holds the property.</summary>
        public static string AsPropertyName(MemberProperty property) => "BlockInterface.Member." + property;
    }

    /// <summary>Elementary and other type classes.</summary>
    public enum TypeClass
    {
        Undefined = 0, Bool, Byte, Char, SInt, USInt, Word, Int, UInt, DWord, DInt, UDInt, Real, Time, LWord, LInt, ULInt, LReal,
        FunctionBlockType, SimpleFunctionBlockType
    }

    public static class TypeClassExtensions
    {
        /// <summary>Width of a value of the type in bits (0 for a non-elementary type).</summary>
        public static int TypeToWidth(this TypeClass typeClass)
        {
            switch (typeClass)
            {
                case TypeClass.Bool: return 1;
                case TypeClass.Byte: case TypeClass.Char: case TypeClass.SInt: case TypeClass.USInt: return 8;
                case TypeClass.Word: case TypeClass.Int: case TypeClass.UInt: return 16;
                case TypeClass.DWord: case TypeClass.DInt: case TypeClass.UDInt: case TypeClass.Real: case TypeClass.Time: return 32;
                case TypeClass.LWord: case TypeClass.LInt: case TypeClass.ULInt: case TypeClass.LReal: return 64;
                default: return 0;
            }
        }
    }

    /// <summary>One part of a member's access path.</summary>
    public class AccessPathPart
    {
        public AccessPathPart(string name) { Name = name; }
        public string Name { get; }
    }

    /// <summary>Access path of a member from the root of its interface.</summary>
    public class AccessPath
    {
        public AccessPath(AccessPathPart[] parts) { AccessParts = parts ?? new AccessPathPart[0]; }
        public AccessPathPart[] AccessParts { get; }
        public override string ToString() => string.Join(".", AccessParts.Select(p => p.Name));
    }

    /// <summary>The data type of a member.</summary>
    public class TypeData
    {
        public TypeData(string displayName, TypeData elementType = null) { DisplayName = displayName; ElementType = elementType; }
        public string DisplayName { get; }
        /// <summary>The element type of an array or the target type of a reference.</summary>
        public TypeData ElementType { get; }
        public override string ToString() => DisplayName;
    }

    /// <summary>Identifies a member by its id path and, in a data view, the array indices per part.</summary>
    public class MemberID
    {
        public MemberID(uint[] idPath) : this(idPath, (int[][])null) { }
        public MemberID(uint[] idPath, int[][] indices) { IdPath = idPath ?? new uint[0]; Indices = indices; }
        public MemberID(ArrayOfUInt idPath, IList<IList<int>> indices) : this(idPath?.ToArray(), indices?.Select(i => i?.ToArray()).ToArray()) { }
        public uint[] IdPath { get; }
        public int[][] Indices { get; }
    }

    /// <summary>A member of a block interface or data type.</summary>
    public interface IMember : IServiceProvider
    {
        AccessPath AccessPath { get; }
        TypeData TypeData { get; }
        MultilingualText Comment { get; }
        Section Section { get; }
        /// <summary>The parent member, or the member root for a top-level member.</summary>
        object Parent { get; }
        IPropertyContainer GetPropertyContainer();
    }

    /// <summary>A view of the members of a block interface or data type.</summary>
    public interface IMemberRoot
    {
        IMember Find(MemberID memberId);
    }

    public static class MemberViewUtils
    {
        /// <summary>The data view (indices resolved) of the object's members: its IMemberRoot service.</summary>
        public static IMemberRoot CreateMemberDataView(this ICoreObject root, ViewElements viewElements) => root?.GetService(typeof(IMemberRoot)) as IMemberRoot;

        /// <summary>The structural view (no indices) of the object's members: its IMemberRoot service.</summary>
        public static IMemberRoot CreateMemberStructuralView(ICoreObject root, ViewElements viewElements) => root?.GetService(typeof(IMemberRoot)) as IMemberRoot;
    }

    /// <summary>The members of one block or data type, found by id path; array indices do not change the member found.</summary>
    public class MemberRoot : IMemberRoot
    {
        private readonly List<Member> m_Members = new List<Member>();

        public MemberRoot(ICoreObject coreObject) { CoreObject = coreObject; }
        public ICoreObject CoreObject { get; }

        /// <summary>Adds a top-level member.</summary>
        public Member Add(Member member) { member.Attach(this, null); m_Members.Add(member); return member; }

        public IMember Find(MemberID memberId)
        {
            IEnumerable<Member> level = m_Members;
            Member found = null;
            foreach (var id in memberId.IdPath)
            {
                found = level.FirstOrDefault(m => m.Id == id);
                if (found == null)
                    return null;
                level = found.Children;
            }
            return found;
        }
    }

    /// <summary>A member with its id, name, type, comment, properties and services.</summary>
    public class Member : IMember
    {
        private readonly List<Member> m_Children = new List<Member>();
        private readonly PropertyContainer m_Properties = new PropertyContainer();
        private readonly Dictionary<Type, object> m_Services = new Dictionary<Type, object>();
        private MemberRoot m_Root;
        private Member m_Parent;

        public Member(uint id, string name, string typeName)
        {
            Id = id;
            Name = name;
            TypeData = new TypeData(typeName);
            Section = Section.Static;
        }

        public uint Id { get; }
        public string Name { get; }
        public TypeData TypeData { get; set; }
        public MultilingualText Comment { get; set; } = string.Empty;
        public Section Section { get; set; }
        public IEnumerable<Member> Children => m_Children;
        public object Parent => (object)m_Parent ?? m_Root;
        public AccessPath AccessPath => new AccessPath(Path().Select(m => new AccessPathPart(m.Name)).ToArray());

        /// <summary>Adds a sub-member.</summary>
        public Member Add(Member member) { member.Attach(m_Root, this); m_Children.Add(member); return member; }
        public Member Set(MemberProperty property, object value) { m_Properties.Set(MemberUtilities.AsPropertyName(property), value); return this; }
        public Member AddService<T>(T service) where T : class { m_Services[typeof(T)] = service; return this; }

        public IPropertyContainer GetPropertyContainer() => m_Properties;

        public object GetService(Type serviceType)
        {
            if (m_Services.TryGetValue(serviceType, out var service))
                return service;
            if (serviceType == typeof(ICoreObject))
                return m_Root?.CoreObject;
            return serviceType.IsInstanceOfType(this) ? this : null;
        }

        internal void Attach(MemberRoot root, Member parent)
        {
            m_Root = root;
            m_Parent = parent;
            Set(MemberProperty.MemberPath, AccessPath.ToString());
            foreach (var child in m_Children)
                child.Attach(root, this);
        }

        private IEnumerable<Member> Path() => m_Parent == null ? new[] { this } : m_Parent.Path().Concat(new[] { this });

        public override string ToString() => AccessPath.ToString();
    }
}
