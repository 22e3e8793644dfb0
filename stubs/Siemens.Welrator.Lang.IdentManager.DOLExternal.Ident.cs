// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.
namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>An ident of the ident manager: one object per operand of a block.</summary>
    public interface IIdent
    {
    }

    /// <summary>An access to a PLC storage (tag, DB member); may use other idents as array index.</summary>
    public interface IWelratorStorage : IIdent
    {
    }

    public interface IAlarm : IIdent
    {
    }

    public interface IAddress : IIdent
    {
    }

    public interface IBlockAccess : IIdent
    {
    }

    public interface IIndirectDBAccess : IIdent
    {
    }

    /// <summary>A REF() operand: the operands it uses get a "create reference" access.</summary>
    public interface IReferenceOperand : IIdent
    {
    }
}
