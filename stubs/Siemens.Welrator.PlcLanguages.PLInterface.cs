// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.PlcLanguages.PLInterface.
namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>STL operators, as the detail information of interface references names them.</summary>
    public enum AwlOperator { None = 0, A, AN, O, ON, X, XN, S, R, L, T, CALL, OPN }
}
