// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.CommonServices.Breadcrumb.
namespace Siemens.Automation.CommonServices.Breadcrumb
{
    /// <summary>Declares the namespace, which the project imports.</summary>
    internal static class NamespaceDoc
    {
    }
}
