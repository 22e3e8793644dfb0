// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.Basics.Extensions.
using System;

namespace Siemens.Automation.Basics.Extensions
{
    public static class ServiceProviderExtensions
    {
        /// <summary>The service of type T of the provider, or null.</summary>
        public static T GetService<T>(this IServiceProvider provider) where T : class => provider?.GetService(typeof(T)) as T;
    }
}
