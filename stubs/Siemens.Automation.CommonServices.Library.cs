// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.CommonServices.Library.
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Automation.CommonServices.Library
{
    /// <summary>A version of a library type.</summary>
    public interface IVersionObject
    {
    }

    /// <summary>An object with named property adapters.</summary>
    public interface ILogicObject
    {
        IPropertyAdapter GetAdapter(string name);
    }

    /// <summary>A library type version with its adapters by name.</summary>
    public class VersionObject : IVersionObject, ILogicObject
    {
        private readonly Dictionary<string, IPropertyAdapter> m_Adapters = new Dictionary<string, IPropertyAdapter>();
        public VersionObject Set(string name, object value) { m_Adapters[name] = new ValuePropertyAdapter(value); return this; }
        public IPropertyAdapter GetAdapter(string name) => name != null && m_Adapters.TryGetValue(name, out var a) ? a : null;
    }
}
