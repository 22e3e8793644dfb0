// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.Model.
namespace Siemens.Welrator.Lang.Model
{
    /// <summary>Declares the namespace, which the project imports.</summary>
    internal static class NamespaceDoc
    {
    }
}
