// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.Common.BlockInterface.
namespace Siemens.Welrator.Lang.Common.BlockInterface
{
    /// <summary>Declares the namespace, which the project imports.</summary>
    internal static class NamespaceDoc
    {
    }
}
