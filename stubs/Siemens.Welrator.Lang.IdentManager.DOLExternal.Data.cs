// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.IdentManager.DOLExternal.Data.
namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Data
{
    /// <summary>Declares the namespace, which the project imports.</summary>
    internal static class NamespaceDoc
    {
    }
}
