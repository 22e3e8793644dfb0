// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.PlcLanguages.Public.BlockInterface.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.Model.Idents;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>What a member view shows.</summary>
    [Flags]
    public enum ViewElements
    {
        Default = 0,
        Static = 1,
        DisplayProperties = 2,
        VisibleForLowest = 4,
        DetailedType = 8,
        Reference = 16
    }

    /// <summary>Properties of a member the UI can navigate to.</summary>
    public enum MemberProperty { MemberPath, EntryAddress, Range, DeclarationType }

    public static class MemberUtilities
    {
        /// <summary>The name of the property container entry of a member property.</summary>
        public static string AsPropertyName(MemberProperty property) => "Member." + property;
    }

    /// <summary>Identifies a member by the ids of its path and the array indices per part.</summary>
    public class MemberID
    {
        public MemberID(uint[] idPath) : this(idPath, (int[][])null) { }

        public MemberID(uint[] idPath, int[][] indices)
        {
            IdPathArray = idPath ?? new uint[0];
            IndicesArray = indices;
        }

        public MemberID(ArrayOfUInt idPath, IList<IList<int>> indices)
            : this(idPath?.ToArray(), indices?.Select(i => i?.ToArray()).ToArray())
        {
        }

        public uint[] IdPathArray { get; }
        public int[][] IndicesArray { get; }
        public bool HasIndices => IndicesArray != null && IndicesArray.Any(i => i != null && i.Length > 0);
        public uint LastId => IdPathArray.Length == 0 ? 0 : IdPathArray[IdPathArray.Length - 1];
        public override string ToString() => string.Join(".", IdPathArray);
    }

    /// <summary>One part of the access path of a member.</summary>
    public class AccessPathPart
    {
        public AccessPathPart(string name) { Name = name; }
        public string Name { get; }
        public override string ToString() => Name;
    }

    /// <summary>The access path of a member: its parts from the root.</summary>
    public class AccessPath
    {
        public AccessPath(AccessPathPart[] parts) { AccessParts = parts ?? new AccessPathPart[0]; }
        public AccessPathPart[] AccessParts { get; }
        public AccessPathPart this[int index] => AccessParts[index];
        public int Count => AccessParts.Length;
        public static implicit operator AccessPath(AccessPathPart[] parts) => new AccessPath(parts);
        public override string ToString() => string.Join(".", AccessParts.Select(p => p.Name));
    }

    /// <summary>The data type of a member; an array type has an element type. The class is read from the name unless set.</summary>
    public class TypeData
    {
        public TypeData(string displayName, TypeData elementType = null)
        {
            DisplayName = displayName;
            ElementType = elementType;
            Enum.TryParse(displayName, out TypeClass typeClass);
            TypeClass = typeClass;
        }

        public string DisplayName { get; }
        public TypeData ElementType { get; }
        public TypeClass TypeClass { get; set; }
        public bool IsArray => ElementType != null;

        /// <summary>Whether the type is of the class; for an array the class is that of its elements.</summary>
        public bool IsType(TypeClass typeClass) => IsArray ? ElementType.IsType(typeClass) : TypeClass == typeClass;
        public override string ToString() => DisplayName;
    }

    /// <summary>The member view a member belongs to.</summary>
    public interface IMemberView
    {
        ICoreObject Block { get; }
    }

    /// <summary>A member of a block interface, a data type or a tag.</summary>
    public interface IMember : Siemens.Welrator.Lang.IdentManager.DOLInternal.Cast.IMember
    {
        MemberID MemberID { get; }
        IMemberView MemberView { get; }
        AccessPath AccessPath { get; }
        TypeData TypeData { get; }
        Section Section { get; }
        string Comment { get; }
        object Parent { get; }
        IList<IMember> Children { get; }
        bool IsSection { get; }
        IPropertyContainer GetPropertyContainer();
    }

    /// <summary>The root of a member view: finds members by id.</summary>
    public interface IMemberRoot : IMemberView
    {
        IEnumerable<IMember> Members { get; }
        IMember Find(MemberID memberId);
    }

    /// <summary>
    /// The stand-in's member: name, id, type and children. A member found with indices carries them in its id and access path.
    /// </summary>
    public class Member : IMember
    {
        private readonly List<Member> m_Children = new List<Member>();
        private readonly Dictionary<Type, object> m_Services = new Dictionary<Type, object>();
        private int[][] m_Indices;

        public Member(string name, uint id, string typeName, Section section = Section.Static)
        {
            Name = name;
            Id = id;
            Uid = id;
            TypeData = new TypeData(typeName);
            Section = section;
        }

        public string Name { get; }
        public uint Id { get; }

        /// <summary>The UID of the member in its block (XRef locations with network 0 name it); the id unless set.</summary>
        public uint Uid { get; set; }
        public Member ParentMember { get; private set; }
        public MemberRoot Root { get; internal set; }
        public TypeData TypeData { get; set; }
        public Section Section { get; set; }
        public string Comment { get; set; }

        /// <summary>The block (PLC data type, FB) that is the type of this member, if any.</summary>
        public ICoreObject TypeBlock { get; set; }

        /// <summary>Whether the member is hidden in the interface.</summary>
        public bool IsHidden { get; set; }
        public bool IsSection { get; set; }
        public PropertyContainer Properties { get; } = new PropertyContainer();
        public object Parent => (object)ParentMember ?? Root;
        public IList<IMember> Children => m_Children.ToList<IMember>();
        public IMemberView MemberView => Root;

        public uint[] IdPath => ParentMember == null ? new[] { Id } : ParentMember.IdPath.Concat(new[] { Id }).ToArray();
        public MemberID MemberID => new MemberID(IdPath, m_Indices);

        public AccessPath AccessPath
        {
            get
            {
                var names = ParentMember == null ? new List<string>() : ParentMember.AccessPath.AccessParts.Select(p => p.Name).ToList();
                names.Add(Name);
                return new AccessPath(names.Select(n => new AccessPathPart(n)).ToArray());
            }
        }

        public Member Add(Member child)
        {
            child.ParentMember = this;
            child.Root = Root;
            m_Children.Add(child);
            foreach (var grandChild in child.m_Children)
                grandChild.SetRoot(Root);
            return child;
        }

        internal void SetRoot(MemberRoot root)
        {
            Root = root;
            foreach (var child in m_Children)
                child.SetRoot(root);
        }

        internal Member WithIndices(int[][] indices)
        {
            var copy = (Member)MemberwiseClone();
            copy.m_Indices = indices;
            return copy;
        }

        public Member AddService<T>(T service) where T : class { m_Services[typeof(T)] = service; return this; }
        public object GetService(Type serviceType) => m_Services.TryGetValue(serviceType, out var service) ? service : serviceType.IsInstanceOfType(this) ? this : null;
        public T GetService<T>() where T : class => GetService(typeof(T)) as T;
        public IPropertyContainer GetPropertyContainer() => Properties;
        public override string ToString() => AccessPath.ToString();
    }

    /// <summary>The stand-in's member view of a block: its top-level members.</summary>
    public class MemberRoot : IMemberRoot
    {
        private readonly List<Member> m_Members = new List<Member>();

        public MemberRoot(ICoreObject block) { Block = block; }

        public ICoreObject Block { get; }
        public IEnumerable<IMember> Members => m_Members;

        public Member Add(Member member)
        {
            member.SetRoot(this);
            m_Members.Add(member);
            return member;
        }

        /// <summary>The member with the id path; with indices, a member carrying them.</summary>
        public IMember Find(MemberID memberId)
        {
            if (memberId == null || memberId.IdPathArray.Length == 0)
                return null;
            IEnumerable<IMember> level = m_Members;
            Member found = null;
            foreach (var id in memberId.IdPathArray)
            {
                found = level.OfType<Member>().FirstOrDefault(m => m.Id == id);
                if (found == null)
                    return null;
                level = found.Children;
            }
            return memberId.HasIndices ? found.WithIndices(memberId.IndicesArray) : found;
        }

        /// <summary>All members, depth first.</summary>
        public IEnumerable<Member> AllMembers() => m_Members.SelectMany(Flatten);

        private static IEnumerable<Member> Flatten(Member member) => new[] { member }.Concat(member.Children.OfType<Member>().SelectMany(Flatten));
    }

    public static class MemberViewUtils
    {
        /// <summary>The member view of a block, data type or tag: the <see cref="IMemberRoot"/> service of the object.</summary>
        public static IMemberRoot CreateMemberDataView(this ICoreObject root, ViewElements viewElements) => root?.GetService<IMemberRoot>();

        public static IMemberRoot CreateMemberStructuralView(ICoreObject root, ViewElements viewElements) => root?.GetService<IMemberRoot>();
    }
}
