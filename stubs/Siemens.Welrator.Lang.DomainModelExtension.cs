// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.DomainModelExtension.
namespace Siemens.Welrator.Lang.DomainModelExtension
{
    /// <summary>Declares the namespace, which the project imports.</summary>
    internal static class NamespaceDoc
    {
    }
}
