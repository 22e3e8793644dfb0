// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.
namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions
{
    /// <summary>Declares the namespace, which the project imports.</summary>
    internal static class NamespaceDoc
    {
    }
}
