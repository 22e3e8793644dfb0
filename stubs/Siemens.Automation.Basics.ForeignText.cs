// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.Basics.ForeignText.
namespace Siemens.Automation.Basics.ForeignText
{
    /// <summary>Declares the namespace, which the project imports.</summary>
    internal static class NamespaceDoc
    {
    }
}
