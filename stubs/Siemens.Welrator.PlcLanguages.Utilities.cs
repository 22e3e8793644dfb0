// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.PlcLanguages.Utilities.
using System;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    public static class LazyValue
    {
        /// <summary>Creates the value on first use.</summary>
        public static T Get<T>(ref T field, Func<T> create) where T : class => field ?? (field = create());
    }
}
