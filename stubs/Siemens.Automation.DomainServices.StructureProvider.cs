// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.DomainServices.StructureProvider.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;

namespace Siemens.Automation.DomainServices.StructureProvider
{
    /// <summary>The data type of a structure root.</summary>
    public interface IStructureDataType
    {
        bool IsStruct { get; }
    }

    /// <summary>The root of the structure of a tag, DB or data type.</summary>
    public interface IStructureRoot : IServiceProvider
    {
        IStructureDataType DataType { get; }
        bool TryResolveRelativeNamePath(string namePath, out IStructureItem structureItem);
        IStructureItem TryFindStructureItem(string namePath);
    }

    /// <summary>One element of a structure (a member of a block or tag).</summary>
    public interface IStructureItem : IServiceProvider
    {
        string Name { get; }
        IStructureRoot Root { get; }
        IEnumerable<IStructureItem> Children { get; }
        IAbsoluteAddress AbsoluteAddress { get; }
        IDataType DataType { get; }
        string GetNamePath();
        string GetQuotedNamePath();
        T GetService<T>() where T : class;
    }

    /// <summary>A generic address: values by category ("OperandRange", "Address", "BitAddress").</summary>
    public interface IAddressGeneric
    {
        IDictionary<string, object> CategoriesAndValues { get; }
    }

    /// <summary>The absolute address of a structure item.</summary>
    public interface IAbsoluteAddress
    {
        bool SupportsGenericAddressing { get; }
        bool IsValidGenericAddress { get; }
        IAddressGeneric GenericAddress { get; }
    }

    /// <summary>An absolute address given by operand range, byte and bit (-1: none).</summary>
    public class AbsoluteAddress : IAbsoluteAddress, IAddressGeneric
    {
        public AbsoluteAddress(int operandRange, int address, int bitAddress = -1)
        {
            CategoriesAndValues = new Dictionary<string, object>
            {
                { "OperandRange", operandRange }, { "Address", address }, { "BitAddress", bitAddress }
            };
        }

        /// <summary>No valid address (e.g. an optimized member).</summary>
        public static AbsoluteAddress None => new AbsoluteAddress(0, 0) { IsValidGenericAddress = false };

        public bool SupportsGenericAddressing => true;
        public bool IsValidGenericAddress { get; private set; } = true;
        public IAddressGeneric GenericAddress => this;
        public IDictionary<string, object> CategoriesAndValues { get; }
    }

    /// <summary>Plain structure item; its services are registered by the model.</summary>
    public class StructureItem : IStructureItem
    {
        private readonly List<IStructureItem> m_Children = new List<IStructureItem>();
        private readonly Dictionary<Type, object> m_Services = new Dictionary<Type, object>();

        public StructureItem(string name, StructureItem parent = null)
        {
            Name = name;
            Parent = parent;
            parent?.m_Children.Add(this);
        }

        public string Name { get; }
        public StructureItem Parent { get; }
        public IEnumerable<IStructureItem> Children => m_Children;
        public IStructureRoot Root => Parent != null ? Parent.Root : this as IStructureRoot;
        public IAbsoluteAddress AbsoluteAddress { get; set; } = StructureProvider.AbsoluteAddress.None;
        public IDataType DataType { get; set; }
        public StructureItem AddService<T>(T service) where T : class { m_Services[typeof(T)] = service; return this; }
        public object GetService(Type serviceType) =>
            m_Services.TryGetValue(serviceType, out var s) ? s : serviceType.IsInstanceOfType(this) ? this : null;
        public T GetService<T>() where T : class => GetService(typeof(T)) as T;

        /// <summary>The names from below the root down to this item, dotted.</summary>
        public string GetNamePath() => Parent == null ? string.Empty : Parent.Parent == null ? Name : Parent.GetNamePath() + "." + Name;

        /// <summary>The path with the quoted root name first ("Tag".a.b).</summary>
        public string GetQuotedNamePath() => Parent == null ? "\"" + Name + "\"" : Parent.GetQuotedNamePath() + "." + Name;
    }

    /// <summary>The root of a structure; finds items by their dotted name path ("Member[1].x").</summary>
    public class StructureRoot : StructureItem, IStructureRoot
    {
        public StructureRoot(string name = "") : base(name) { }

        IStructureDataType IStructureRoot.DataType => DataType as IStructureDataType;

        public IStructureItem TryFindStructureItem(string path)
        {
            IStructureItem item = this;
            foreach (var name in (path ?? string.Empty).Split('.'))
            {
                item = item.Children.FirstOrDefault(c => c.Name == name);
                if (item == null)
                    return null;
            }
            return item;
        }

        public bool TryResolveRelativeNamePath(string namePath, out IStructureItem structureItem) =>
            (structureItem = TryFindStructureItem(namePath)) != null;
    }
}
