// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.ObjectFrame.Extensions.
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.ObjectFrame.Extensions
{
    public static class CoreObjectExtensions
    {
        /// <summary>A common service of the object's working context, as its DLC manager serves it by type name.</summary>
        public static T GetCommonService<T>(this ICoreObject coreObject) where T : class =>
            coreObject.Context?.WorkingContext?.DlcManager.Load(typeof(T).FullName) as T;
        /// <summary>The name of the object.</summary>
        public static string GetName(this ICoreObject coreObject) => coreObject?.GetCoreAttributes().Name;
    }
}
