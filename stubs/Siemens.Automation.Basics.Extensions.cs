// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.Basics.Extensions.
namespace Siemens.Automation.Basics.Extensions
{
    /// <summary>Declares the namespace, which the project imports.</summary>
    internal static class NamespaceDoc
    {
    }
}
