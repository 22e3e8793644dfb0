// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.ProgUnit.DOLInternal.
namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
    /// <summary>The namespace holds nothing this project uses; this documents it so that its imports resolve.</summary>
    internal static class NamespaceDoc
    {
    }
}
