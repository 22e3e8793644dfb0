// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.
using System;
using Siemens.Welrator.Lang.Model.Idents;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>State flags of an ident.</summary>
    [Flags]
    public enum IdentState
    {
        None = 0, Invalid = 1, IgnoreCompileErrors = 2, NotTypeBound = 4
    }

    /// <summary>A jump label of a block.</summary>
    public interface ILabel : IIdent
    {
        string Name { get; }
        int RefId { get; }
        IdentState IdentState { get; }
        bool IsDeleted { get; }
        IIdentXRefLocation[] XRefLocations { get; }
    }

    public class Label : ILabel
    {
        public Label(int refId, string name, params IIdentXRefLocation[] locations)
        {
            RefId = refId;
            Name = name;
            XRefLocations = locations ?? new IIdentXRefLocation[0];
        }

        public string Name { get; set; }
        public int RefId { get; }
        public IdentState IdentState { get; set; }
        public bool IsDeleted { get; set; }
        public IIdentXRefLocation[] XRefLocations { get; set; }
    }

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
