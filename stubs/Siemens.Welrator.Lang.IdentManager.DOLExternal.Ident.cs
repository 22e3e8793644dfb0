// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>An ident of the ident manager: one object per operand of a block.</summary>
    public interface IIdent
    {
        int RefId { get; }
        IIdentManager IdentManager { get; }
        IdentStates IdentState { get; }
        bool IsDeleted { get; }
        bool IsValid();

        /// <summary>Where the ident is used in its block.</summary>
        IEnumerable<IIdentXRefLocation> XRefLocations { get; }
    }

    /// <summary>An access to a PLC storage (tag, DB member); may use other idents as array index.</summary>
    public interface IWelratorStorage : IIdent
    {
        /// <summary>The declaration of the accessed member.</summary>
        IMember GetMember();
    }

    /// <summary>A constant of a tag table.</summary>
    public interface IConstant : IIdent
    {
        ICoreObject TagRef { get; }
    }

    /// <summary>A block or data type given as operand (a type).</summary>
    public interface ITypeOperand : IIdent
    {
        ICoreObject GetBlock();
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

    /// <summary>An access to a PLC tag.</summary>
    public interface ISimpleAccess : IWelratorStorage
    {
        ICoreObject TagRef { get; }
    }

    /// <summary>An access to a member of another block ("DB1".a.b).</summary>
    public interface IGlobalAccess : IWelratorStorage, IWelratorStorageExtended
    {
        uint[] IdPath { get; }
        ICoreObject GetBlock();
    }

    /// <summary>An access to a member of the own block's interface (#a.b).</summary>
    public interface IInterfaceAccess : IWelratorStorage, IWelratorStorageExtended
    {
        uint[] IdPath { get; }
    }

    /// <summary>A jump label.</summary>
    public interface ILabel : IIdent
    {
        string Name { get; }
    }

    /// <summary>A call of an instruction.</summary>
    public interface IInstruction : IIdent
    {
    }

    /// <summary>A function block used as operand.</summary>
    public interface IFBBlock : ICodeBlockOperand
    {
    }

    /// <summary>A function used as operand.</summary>
    public interface IFCBlock : ICodeBlockOperand
    {
    }

    /// <summary>State flags of an ident.</summary>
    [Flags]
    public enum IdentStates : long
    {
        None = 0,
        Unresolved = 1L << 0,
        Resolved = 1L << 1,
        Complete = 1L << 2,
        SimpleAccess = 1L << 3,
        WideArray = 1L << 4,
        FromMemoryCache = 1L << 5,
        FromImportAssignment = 1L << 6,
        ManualOverload = 1L << 7,
        NotInterfaceAccess = 1L << 8,
        GeneratorMark = 1L << 9,
        OperandImposedByIEC = 1L << 10,
        OperandImposedByInterfaceType = 1L << 11,
        OperandImposedByImport = 1L << 12,
        OperandImposedByLinkInfo = 1L << 13,
        ForceAddressAccess = 1L << 14,
        DisableCrossReference = 1L << 15,
        ASInstance = 1L << 16,
        NotTypeBound = 1L << 17,
        Invalid = 1L << 18,
        IgnoreCompileErrors = 1L << 19
    }

    /// <summary>The ident states under the name some callers use.</summary>
    public static class IdentState
    {
        public const IdentStates NotTypeBound = IdentStates.NotTypeBound;
        public const IdentStates Invalid = IdentStates.Invalid;
        public const IdentStates IgnoreCompileErrors = IdentStates.IgnoreCompileErrors;
    }

    public static class IdentStatesExtensions
    {
        /// <summary>True if any of the given flags is set.</summary>
        public static bool HasAny(this IdentStates states, IdentStates flags) => (states & flags) != 0;
    }

    /// <summary>
    /// The stand-in's ident: number, state and locations, kept by an <see cref="BlockIdentManager"/>.
    /// </summary>
    public abstract class IdentBase : IIdent
    {
        private readonly List<IIdentXRefLocation> m_Locations = new List<IIdentXRefLocation>();

        public int RefId { get; set; }
        public IIdentManager IdentManager { get; set; }
        public IdentStates IdentState { get; set; } = IdentStates.Resolved | IdentStates.Complete;
        public bool IsDeleted { get; set; }
        public bool Valid { get; set; } = true;
        public bool IsValid() => Valid;
        public IEnumerable<IIdentXRefLocation> XRefLocations => m_Locations;

        /// <summary>The declaration of the accessed member; an access without one has none.</summary>
        public virtual IMember GetMember() => null;

        /// <summary>Records where the ident is used.</summary>
        public IdentBase At(IIdentXRefLocation location) { m_Locations.Add(location); return this; }
    }

    /// <summary>A tag access.</summary>
    public class SimpleAccessIdent : IdentBase, ISimpleAccess
    {
        public SimpleAccessIdent(ICoreObject tag) { TagRef = tag; IdentState |= IdentStates.SimpleAccess; }
        public ICoreObject TagRef { get; }
    }

    /// <summary>A member access; the index array has one entry per part of the access path.</summary>
    public abstract class MemberAccessIdent : IdentBase, IWelratorStorageExtended
    {
        protected MemberAccessIdent(uint[] idPath, int[][] indices) { IdPath = idPath; Indices = indices; }
        public uint[] IdPath { get; }
        public int[][] Indices { get; }
        public bool StructureInformation { get; set; } = true;
        public int[][] GetIndexArray() => Indices;
        public bool HasStructureInformation() => StructureInformation;

        /// <summary>The object whose members the access path starts at.</summary>
        protected virtual ICoreObject MemberRootObject => null;

        /// <summary>The declaration of the accessed member, found in the member view of the root object.</summary>
        public override IMember GetMember() => (MemberRootObject?.GetService(typeof(IMemberRoot)) as IMemberRoot)?.Find(new MemberID(IdPath));
    }

    /// <summary>An access to a member of another block; its index array starts with the block.</summary>
    public class GlobalAccessIdent : MemberAccessIdent, IGlobalAccess
    {
        private readonly ICoreObject m_Block;
        public GlobalAccessIdent(ICoreObject block, uint[] idPath, int[][] indices = null) : base(idPath, indices) { m_Block = block; }
        public ICoreObject GetBlock() => m_Block;
        protected override ICoreObject MemberRootObject => m_Block;
    }

    /// <summary>An access to a member of a structured tag.</summary>
    public class StructuredTagAccessIdent : MemberAccessIdent, IStructuredTagAccess
    {
        public StructuredTagAccessIdent(ICoreObject tag, uint[] idPath, int[][] indices = null) : base(idPath, indices) { TagRef = tag; }
        public ICoreObject TagRef { get; }
    }

    /// <summary>A called function block.</summary>
    public class FBBlockIdent : IdentBase, IFBBlock
    {
        private readonly ICoreObject m_Block;
        public FBBlockIdent(ICoreObject block) { m_Block = block; }
        public ICoreObject GetBlock() => m_Block;
    }

    /// <summary>An opened data block.</summary>
    public class AufDBBlockIdent : IdentBase, IAufDBBlock
    {
        private readonly ICoreObject m_Block;
        public AufDBBlockIdent(ICoreObject block) { m_Block = block; }
        public ICoreObject GetBlock() => m_Block;
    }

    /// <summary>A constant of the own block's interface.</summary>
    public class LocalConstantIdent : IdentBase, ILocalConstant
    {
        private readonly IMember m_Member;
        public LocalConstantIdent(IMember member) { m_Member = member; }
        public override IMember GetMember() => m_Member;
    }

    /// <summary>A jump label.</summary>
    public class LabelIdent : IdentBase, ILabel
    {
        public LabelIdent(string name) { Name = name; }
        public string Name { get; }
    }

    /// <summary>An instruction call.</summary>
    public class InstructionIdent : IdentBase, IInstructionInternal
    {
        private readonly ICoreObject m_Proxy;
        public InstructionIdent(ICoreObject instructionProxy) { m_Proxy = instructionProxy; }
        public ICoreObject GetLinkedLibraryProxy() => m_Proxy;
    }
}
