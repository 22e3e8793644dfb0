// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.XRef.Collectors.
namespace Siemens.Automation.XRef.Collectors
{
    /// <summary>The namespace holds nothing this project uses; this documents it so that its imports resolve.</summary>
    internal static class NamespaceDoc
    {
    }
}
