// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.PlcLanguages.Utilities.DlcIdMapping.
namespace Siemens.Welrator.PlcLanguages.Utilities.DlcIdMapping
{
    /// <summary>Declares the namespace, which the project imports.</summary>
    internal static class NamespaceDoc
    {
    }
}
