// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.CommonServices.Library.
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
}
