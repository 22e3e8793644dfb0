// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.ObjectFrame.Meta.
namespace Siemens.Automation.ObjectFrame.Meta
{
    /// <summary>Declares the namespace, which the project imports.</summary>
    internal static class NamespaceDoc
    {
    }
}
