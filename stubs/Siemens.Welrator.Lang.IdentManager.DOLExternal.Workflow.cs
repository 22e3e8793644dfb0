// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow
{
    /// <summary>How an ident manager is registered for use.</summary>
    public enum IdentManagerRegisterMode { Read, LoadAll, LoadRelevantBlocks, ConsiderWeakCache, InitializeContainerRegister }

    /// <summary>The object an ident manager belongs to.</summary>
    public interface IExternalContext
    {
        ICoreObject ContextObject { get; }
        string ContextProviderGuid { get; }
    }

    /// <summary>The public view of an ident manager.</summary>
    public interface IIdentManagerExternal
    {
        IExternalContext ExternalContext { get; }
        IIdent Get(int refId);
    }
}
