// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.Model.Data.
namespace Siemens.Welrator.Lang.Model.Data
{
    /// <summary>Declares the namespace, which the project imports.</summary>
    internal static class NamespaceDoc
    {
    }
}
