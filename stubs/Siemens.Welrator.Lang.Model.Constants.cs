// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.Model.Constants.
namespace Siemens.Welrator.Lang.Model.Constants
{
    /// <summary>Declares the namespace, which the project imports.</summary>
    internal static class NamespaceDoc
    {
    }
}
