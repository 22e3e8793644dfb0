// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.DomainServices.StructureProvider.
using System;
using System.Collections.Generic;

namespace Siemens.Automation.DomainServices.StructureProvider
{
    /// <summary>One item of the structure of a tag, block or member.</summary>
    public interface IStructureItem : IServiceProvider
    {
        IEnumerable<IStructureItem> Children { get; }
    }

    /// <summary>A structure item with a name, children and services (e.g. the browsable that shows it).</summary>
    public class StructureItem : IStructureItem
    {
        private readonly List<IStructureItem> m_Children = new List<IStructureItem>();
        private readonly Dictionary<Type, object> m_Services = new Dictionary<Type, object>();

        public StructureItem(string name) { Name = name; }

        public string Name { get; }
        public IEnumerable<IStructureItem> Children => m_Children;

        public StructureItem Add(IStructureItem child) { m_Children.Add(child); return this; }
        public StructureItem AddService<T>(T service) where T : class { m_Services[typeof(T)] = service; return this; }
        public object GetService(Type serviceType) =>
            m_Services.TryGetValue(serviceType, out var service) ? service : serviceType.IsInstanceOfType(this) ? this : null;

        public override string ToString() => Name;
    }
}
