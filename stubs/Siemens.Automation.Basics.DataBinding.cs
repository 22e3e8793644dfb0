// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.Basics.DataBinding.
using System;
using System.Collections.Generic;

namespace Siemens.Automation.Basics.DataBinding
{
    public class PropertyAdapterUpdateEventArgs : EventArgs
    {
    }

    /// <summary>One property of an object as the UI binds it.</summary>
    public interface IPropertyAdapter : IServiceProvider
    {
        object PropertyValue { get; set; }
        void SetValueWithoutCommand(object value);
        event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;
    }

    /// <summary>The properties of an object by name.</summary>
    public interface IPropertyContainer
    {
        IPropertyAdapter this[string name] { get; }
        IList<string> Properties { get; }
        event EventHandler ObjectChanged;
    }

    /// <summary>The stand-in's read-only property with a fixed value.</summary>
    public class ValuePropertyAdapter : IPropertyAdapter
    {
        public ValuePropertyAdapter(object value) { PropertyValue = value; }
        public object GetService(Type serviceType) => null;
        public object PropertyValue { get; set; }
        public void SetValueWithoutCommand(object value) => PropertyValue = value;
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged { add { } remove { } }
    }

    /// <summary>The stand-in's property container: properties with fixed values.</summary>
    public class PropertyContainer : IPropertyContainer
    {
        private readonly Dictionary<string, IPropertyAdapter> m_Properties = new Dictionary<string, IPropertyAdapter>();
        public PropertyContainer Set(string name, object value) { m_Properties[name] = new ValuePropertyAdapter(value); return this; }
        public IPropertyAdapter this[string name] => m_Properties.TryGetValue(name, out var adapter) ? adapter : null;
        public IList<string> Properties => new List<string>(m_Properties.Keys);
        public event EventHandler ObjectChanged { add { } remove { } }
    }
}
