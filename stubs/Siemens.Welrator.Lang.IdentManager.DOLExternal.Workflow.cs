// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow
{
    /// <summary>Who owns an ident manager: the object (a block) and the provider that made it.</summary>
    public interface IIdentManagerExternalContext
    {
        ICoreObject ContextObject { get; }
        string ContextProviderGuid { get; }
    }

    /// <summary>The outside view of an ident manager: its context and its idents by ref id.</summary>
    public interface IIdentManagerExternal
    {
        IIdentManagerExternalContext ExternalContext { get; }
        IIdent Get(int refId);
    }

    public class IdentManagerExternalContext : IIdentManagerExternalContext
    {
        /// <summary>The provider id of the block's own (internal) ident manager.</summary>
        public const string InternalProviderGuid = "256E1960-4E24-4683-B45C-42199F207B31";

        public IdentManagerExternalContext(ICoreObject contextObject, string contextProviderGuid = InternalProviderGuid)
        {
            ContextObject = contextObject;
            ContextProviderGuid = contextProviderGuid;
        }

        public ICoreObject ContextObject { get; }
        public string ContextProviderGuid { get; }
    }
}
