// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.Basics.DataBinding.
using System;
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
}
