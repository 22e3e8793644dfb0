// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.ProgUnit.DOLExternal.
namespace Siemens.Welrator.Lang.ProgUnit.DOLExternal
{
    /// <summary>Declares the namespace, which the project imports.</summary>
    internal static class NamespaceDoc
    {
    }
}
