// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.IdentManager.DOLExternal.Document.
namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Document
{
    /// <summary>Declares the namespace, which the project imports.</summary>
    internal static class NamespaceDoc
    {
    }
}
