// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.CommonServices.GenericBrowser.Extensions.
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Automation.CommonServices.GenericBrowser.Extensions
{
    public static class BrowsableExtensions
    {
        /// <summary>The properties of a browsable: its <see cref="IPropertyContainer"/> service.</summary>
        public static IPropertyContainer PropertyContainer(this IBrowsable browsable) =>
            browsable?.GetService(typeof(IPropertyContainer)) as IPropertyContainer;
    }
}
