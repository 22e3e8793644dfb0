// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.DomainServices.StructureProvider.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;

namespace Siemens.Automation.DomainServices.StructureProvider
{
    /// <summary>One element of a structure (a member of a block or tag).</summary>
    public interface IStructureItem : IServiceProvider
    {
        string Name { get; }
        IEnumerable<IStructureItem> Children { get; }
        IStructureItem Root { get; }
        IAbsoluteAddress AbsoluteAddress { get; }
        IDataType DataType { get; }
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

    /// <summary>An absolute address given by operand range, byte and bit (-1: none); no range means no valid address.</summary>
    public class AbsoluteAddress : IAbsoluteAddress, IAddressGeneric
    {
        public AbsoluteAddress(int operandRange, int address, int bitAddress = -1)
        {
            CategoriesAndValues = new Dictionary<string, object>
            {
                { "OperandRange", operandRange }, { "Address", address }, { "BitAddress", bitAddress }
            };
        }

        public static AbsoluteAddress None => new AbsoluteAddress(0, 0) { IsValidGenericAddress = false };

        public bool SupportsGenericAddressing => true;
        public bool IsValidGenericAddress { get; private set; } = true;
        public IAddressGeneric GenericAddress => this;
        public IDictionary<string, object> CategoriesAndValues { get; }
    }

    /// <summary>The root of the structure of a block or tag.</summary>
    public interface IStructureRoot
    {
        IStructureItem TryFindStructureItem(string path);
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
        public IStructureItem Root => Parent?.Root ?? this;
        public IAbsoluteAddress AbsoluteAddress { get; set; } = StructureProvider.AbsoluteAddress.None;
        public IDataType DataType { get; set; }
        public StructureItem AddService<T>(T service) where T : class { m_Services[typeof(T)] = service; return this; }
        public object GetService(Type serviceType) =>
            m_Services.TryGetValue(serviceType, out var s) ? s : serviceType.IsInstanceOfType(this) ? this : null;
    }

    /// <summary>Finds items by their dotted name path ("Member[1].x").</summary>
    public class StructureRoot : StructureItem, IStructureRoot
    {
        public StructureRoot() : base(string.Empty) { }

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
    }
}
