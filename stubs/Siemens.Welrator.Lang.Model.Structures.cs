// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.Model.Structures.
namespace Siemens.Welrator.Lang.Model.Structures
{
    /// <summary>Declares the namespace, which the project imports.</summary>
    internal static class NamespaceDoc
    {
    }
}
