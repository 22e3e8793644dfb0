// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.XRef.ExtensionContract.DataSource.BrowsingSupport.
namespace Siemens.Automation.XRef.ExtensionContract.DataSource.BrowsingSupport
{
    /// <summary>Declares the namespace, which the project imports.</summary>
    internal static class NamespaceDoc
    {
    }
}
