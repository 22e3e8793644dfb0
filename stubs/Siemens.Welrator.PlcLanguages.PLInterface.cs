// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.PlcLanguages.PLInterface.
namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>Operator of a statement-list instruction, as kept in the detail information of a reference.</summary>
    public enum AwlOperator
    {
        None = 0, U, UN, O, ON, X, XN, S, R, L, T, FP, FN
    }
}
