// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.ObjectFrame.Extensions.
namespace Siemens.Automation.ObjectFrame.Extensions
{
    public static class CoreObjectExtensions
    {
        /// <summary>The name of the object.</summary>
        public static string GetName(this ICoreObject coreObject) => coreObject?.GetCoreAttributes().Name;
    }
}
