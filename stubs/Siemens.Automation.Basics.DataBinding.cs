// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.Basics.DataBinding.
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Siemens.Automation.Basics.DataBinding
{
    public class PropertyAdapterUpdateEventArgs : EventArgs
    {
    }

    /// <summary>A property that the UI binds to.</summary>
    public interface IPropertyAdapter
    {
        object PropertyValue { get; set; }
        TypeConverter TypeConverter { get; }
        object TypeEditor { get; }
        bool ReadOnly { get; }
        bool Browsable { get; }
        bool Enable { get; }
        string PropertyName { get; }
        object PropertyOwner { get; }
        Type PropertyType { get; }
        event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;
        void SetValueWithoutCommand(object value);
    }

    /// <summary>The properties of an object by name.</summary>
    public interface IPropertyContainer
    {
        IPropertyAdapter this[string name] { get; }
        IList<string> Properties { get; }
        event EventHandler ObjectChanged;
    }

    /// <summary>A property that only holds a value.</summary>
    public class ValuePropertyAdapter : IPropertyAdapter
    {
        public ValuePropertyAdapter(string name, object value) { PropertyName = name; PropertyValue = value; }
        public object PropertyValue { get; set; }
        public TypeConverter TypeConverter => null;
        public object TypeEditor => null;
        public bool ReadOnly => true;
        public bool Browsable => true;
        public bool Enable => true;
        public string PropertyName { get; }
        public object PropertyOwner => null;
        public Type PropertyType => PropertyValue?.GetType() ?? typeof(object);
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged { add { } remove { } }
        public void SetValueWithoutCommand(object value) => PropertyValue = value;
    }

    /// <summary>Properties kept by name.</summary>
    public class PropertyContainer : IPropertyContainer
    {
        private readonly Dictionary<string, IPropertyAdapter> m_Adapters = new Dictionary<string, IPropertyAdapter>();
        public PropertyContainer Set(string name, object value) { m_Adapters[name] = new ValuePropertyAdapter(name, value); return this; }
        public IPropertyAdapter this[string name] => name != null && m_Adapters.TryGetValue(name, out var a) ? a : null;
        public IList<string> Properties => new List<string>(m_Adapters.Keys);
        public event EventHandler ObjectChanged { add { } remove { } }
    }
}
