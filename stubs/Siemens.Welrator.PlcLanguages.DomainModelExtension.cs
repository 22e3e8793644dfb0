// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.PlcLanguages.DomainModelExtension.
namespace Siemens.Welrator.PlcLanguages.DomainModelExtension
{
    /// <summary>Declares the namespace, which the project imports.</summary>
    internal static class NamespaceDoc
    {
    }
}
