// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.DomainServices.StructureProvider.
using System;
using System.Collections.Generic;
using System.Linq;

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
        /// <summary>The dotted names from below the root to this item ("Member[1].x").</summary>
        string GetNamePath();
        string GetQuotedNamePath();
        T GetService<T>() where T : class;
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
        public IStructureRoot Root => this as IStructureRoot ?? Parent?.Root;
        public IEnumerable<IStructureItem> Children => m_Children;
        public StructureItem AddService<T>(T service) where T : class { m_Services[typeof(T)] = service; return this; }
        public object GetService(Type serviceType) =>
            m_Services.TryGetValue(serviceType, out var s) ? s : serviceType.IsInstanceOfType(this) ? this : null;
        public T GetService<T>() where T : class => GetService(typeof(T)) as T;
        public string GetNamePath() => Parent == null ? string.Empty : Parent.Parent == null ? Name : Parent.GetNamePath() + "." + Name;
        public string GetQuotedNamePath() => string.Join(".", GetNamePath().Split('.').Select(n => "\"" + n + "\""));
    }

    /// <summary>Finds items by their dotted name path ("Member[1].x").</summary>
    public class StructureRoot : StructureItem, IStructureRoot
    {
        public StructureRoot() : base(string.Empty) { }

        /// <summary>Whether the root's data type is a structure (a block or tag of a struct type).</summary>
        public bool IsStruct { get; set; }
        public IStructureDataType DataType => new StructureDataType(IsStruct);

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

        public bool TryResolveRelativeNamePath(string namePath, out IStructureItem structureItem)
        {
            structureItem = string.IsNullOrEmpty(namePath) ? null : TryFindStructureItem(namePath);
            return structureItem != null;
        }

        private sealed class StructureDataType : IStructureDataType
        {
            public StructureDataType(bool isStruct) { IsStruct = isStruct; }
            public bool IsStruct { get; }
        }
    }
}
