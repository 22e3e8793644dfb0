// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.PlcLanguages.Interfaces.
namespace Siemens.Welrator.PlcLanguages.Interfaces
{
    /// <summary>The namespace holds nothing this project uses; this documents it so that its imports resolve.</summary>
    internal static class NamespaceDoc
    {
    }
}
