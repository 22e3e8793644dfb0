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

    /// <summary>Plain structure data type.</summary>
    public class StructureDataType : IStructureDataType
    {
        public bool IsStruct { get; set; }
    }

    /// <summary>The root of the structure of a tag, DB or data type.</summary>
    public interface IStructureRoot : IServiceProvider
    {
        IStructureDataType DataType { get; }
        bool TryResolveRelativeNamePath(string namePath, out IStructureItem structureItem);
        IStructureItem TryFindStructureItem(string namePath);
    }

    /// <summary>One element of a structure.</summary>
    public interface IStructureItem : IServiceProvider
    {
        IStructureRoot Root { get; }
        IEnumerable<IStructureItem> Children { get; }
        IAbsoluteAddress AbsoluteAddress { get; }
        IDataType DataType { get; }
        string GetNamePath();
        string GetQuotedNamePath();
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
        public virtual IStructureRoot Root => Parent?.Root;
        public IEnumerable<IStructureItem> Children => m_Children;
        public IAbsoluteAddress AbsoluteAddress { get; set; } = StructureProvider.AbsoluteAddress.None;
        public IDataType DataType { get; set; }
        public string GetNamePath() => Parent == null || Parent is StructureRoot ? Name : Parent.GetNamePath() + "." + Name;
        public string GetQuotedNamePath() => GetNamePath();
        public StructureItem AddService<T>(T service) where T : class { m_Services[typeof(T)] = service; return this; }
        public T GetService<T>() where T : class => GetService(typeof(T)) as T;
        public object GetService(Type serviceType) =>
            m_Services.TryGetValue(serviceType, out var s) ? s : serviceType.IsInstanceOfType(this) ? this : null;
    }

    /// <summary>Finds items by their dotted name path ("Member[1].x").</summary>
    public class StructureRoot : StructureItem, IStructureRoot
    {
        public StructureRoot(string name = "") : base(name) { }

        public override IStructureRoot Root => this;
        IStructureDataType IStructureRoot.DataType => DataType as IStructureDataType ?? new StructureDataType();

        public bool TryResolveRelativeNamePath(string namePath, out IStructureItem structureItem)
        {
            structureItem = TryFindStructureItem(namePath);
            return structureItem != null;
        }

        public IStructureItem TryFindStructureItem(string namePath)
        {
            IStructureItem item = this;
            foreach (var name in (namePath ?? string.Empty).Split('.'))
            {
                item = item.Children.OfType<StructureItem>().FirstOrDefault(c => c.Name == name);
                if (item == null)
                    return null;
            }
            return item;
        }
    }
}
