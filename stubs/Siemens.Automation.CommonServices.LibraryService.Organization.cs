// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.CommonServices.LibraryService.Organization.
namespace Siemens.Automation.CommonServices.LibraryService.Organization
{
    /// <summary>Declares the namespace, which the project imports.</summary>
    internal static class NamespaceDoc
    {
    }
}
