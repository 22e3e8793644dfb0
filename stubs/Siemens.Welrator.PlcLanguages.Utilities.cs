// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.PlcLanguages.Utilities.
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    public static class LazyValue
    {
        /// <summary>Creates the value on first use.</summary>
        public static T Get<T>(ref T field, Func<T> create) where T : class => field ?? (field = create());
    }

    /// <summary>The ids the DLCs are loaded under.</summary>
    public static class DlcIds
    {
        public static class Platform
        {
            public static class CommonServices
            {
                public const string GenericBrowser = "Siemens.Automation.CommonServices.GenericBrowser";
            }
        }

        public static class Iecpl
        {
            public static class CrossRef
            {
                public const string ContainerResolverFactory = "Siemens.Welrator.PlcLanguages.CrossRef.ContainerResolverFactory";
            }
        }
    }

    public static class CollectionExtensions
    {
        public static void AddRange<T>(this IList<T> list, IEnumerable<T> items)
        {
            foreach (var item in items)
                list.Add(item);
        }
    }
}
