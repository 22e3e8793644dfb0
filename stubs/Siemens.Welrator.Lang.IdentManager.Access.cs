// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.IdentManager.Access.
namespace Siemens.Welrator.Lang.IdentManager.Access
{
    /// <summary>Declares the namespace, which the project imports.</summary>
    internal static class NamespaceDoc
    {
    }
}
