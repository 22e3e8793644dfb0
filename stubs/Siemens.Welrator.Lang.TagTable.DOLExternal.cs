// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.TagTable.DOLExternal.
namespace Siemens.Welrator.Lang.TagTable.DOLExternal
{
    /// <summary>Declares the namespace, which the project imports.</summary>
    internal static class NamespaceDoc
    {
    }
}
