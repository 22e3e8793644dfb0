// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.Basics.Extensions.
using System;

namespace Siemens.Automation.Basics.Extensions
{
    public static class ServiceProviderExtensions
    {
        /// <summary>A service of the provider.</summary>
        public static T GetService<T>(this IServiceProvider serviceProvider) where T : class => serviceProvider?.GetService(typeof(T)) as T;
    }

    public static class ArrayExtensions
    {
        public static bool IsNullOrEmpty<T>(this T[] array) => array == null || array.Length == 0;
    }
}
