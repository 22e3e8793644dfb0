// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities.
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities
{
    public static class IdentManagerUtilities
    {
        /// <summary>The ident manager of a block (its IIdentManager service).</summary>
        public static IIdentManager GetIdentManagerFor(this ICoreObject coreObject) => coreObject?.GetService(typeof(IIdentManager)) as IIdentManager;
    }
}
