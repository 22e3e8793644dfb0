// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>The dependency graph of an ident, as the ident manager keeps it.</summary>
    public interface IIdentDependencyInfo
    {
        int RefId { get; }
        IList<IIdent> GetIdentsDependingOnThisIdent();
        IList<IIdent> GetIdentsThisIdentUsesAsDirectDependency();
        IList<IIdent> GetIdentsThisIdentUsesAsIndexDependency();
    }

    /// <summary>An access to a member of a structured tag: a simple access with a member path.</summary>
    public interface IStructuredTagAccess : ISimpleAccess, IWelratorStorageExtended
    {
        uint[] IdPath { get; }
    }

    /// <summary>Internal view of a storage access: its structure and array indices.</summary>
    public interface IWelratorStorageInternal
    {
        bool HasStructureInformation();

        /// <summary>The array indices per part of the access path (null for a part without index; int.MinValue for a variable index).</summary>
        int[][] GetIndexArray();
    }

    /// <summary>A storage access with index information.</summary>
    public interface IWelratorStorageExtended : IWelratorStorageInternal
    {
    }

    /// <summary>A data block the block depends on (its dependency, not an access).</summary>
    public interface IDepDBBlock : IIdent
    {
    }

    /// <summary>A called block.</summary>
    public interface ICodeBlockOperand : IIdent
    {
        ICoreObject GetBlock();
    }

    /// <summary>An opened data block.</summary>
    public interface IAufDBBlock : IIdent
    {
        ICoreObject GetBlock();
    }

    /// <summary>A data type used as operand.</summary>
    public interface IDataTypeBlock : IIdent
    {
        ICoreObject GetBlock();
    }

    /// <summary>A constant of a tag table.</summary>
    public interface IGlobalConstant : IIdent
    {
        ICoreObject TagRef { get; }
    }

    /// <summary>A constant of the block interface.</summary>
    public interface ILocalConstant : IIdent
    {
        IMember GetMember();
    }

    /// <summary>An instruction call with its library proxy.</summary>
    public interface IInstructionInternal : IInstruction
    {
        ICoreObject GetLinkedLibraryProxy();
    }
}
