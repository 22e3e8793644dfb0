// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities.
using System.Runtime.CompilerServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities
{
    public static class IdentManagerUtilities
    {
        private static readonly ConditionalWeakTable<ICoreObject, BlockIdentManager> s_Managers = new ConditionalWeakTable<ICoreObject, BlockIdentManager>();

        /// <summary>The ident manager of a block; the stand-in makes an empty one on first use.</summary>
        public static IIdentManager GetIdentManagerFor(this ICoreObject coreObject) =>
            coreObject == null ? null : s_Managers.GetValue(coreObject, c => new BlockIdentManager(c));
    }
}
