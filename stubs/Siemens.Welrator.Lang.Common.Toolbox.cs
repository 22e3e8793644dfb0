// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.Common.Toolbox.
namespace Siemens.Welrator.Lang.Common.Toolbox
{
    /// <summary>The namespace holds nothing this project uses; this documents it so that its imports resolve.</summary>
    internal static class NamespaceDoc
    {
    }
}
