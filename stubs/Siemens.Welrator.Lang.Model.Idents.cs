// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.Model.Idents.
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Model.Idents
{
    /// <summary>How an ident is accessed at one location.</summary>
    public enum XRefAccessKind
    {
        Undefined = 0,
        Read,
        Write,
        Definition,
        Index,
        KindCreateRef,
        KindCreateRef_SymbInfoPathAccess,
        KindStaticSymIdInfoComponentFB,
        KindStaticSymIdInfoComponent,
        KindStaticSymIdInfoAssignment,
        KindTempSymIdInfoAssignment,
        KindTempSymIdInfoAssignerIndex,
        KindStaticSymIdInfoPullParam,
        Call,
        InstanceDB
    }

    /// <summary>Where an ident is used: access kind, line, name, network, operation, UID and hidden flag.</summary>
    public readonly struct IIdentXRefLocation
    {
        public IIdentXRefLocation(XRefAccessKind accessKind, int lineNo, string name, int netId, int operationId, int uid, bool xrefHidden)
        {
            AccessKind = accessKind;
            LineNo = lineNo;
            Name = name;
            NetID = netId;
            OperationID = operationId;
            UID = uid;
            XRefHidden = xrefHidden;
        }

        public XRefAccessKind AccessKind { get; }
        public int LineNo { get; }
        public string Name { get; }
        public int NetID { get; }
        public int OperationID { get; }
        public int UID { get; }
        public bool XRefHidden { get; }

        public override string ToString() => $"{AccessKind}/L{LineNo}/{Name}/N{NetID}/Op{OperationID}/U{UID}/H={XRefHidden}";
    }

    /// <summary>A member id path.</summary>
    public class ArrayOfUInt : IEnumerable<uint>
    {
        private readonly uint[] m_Items;

        public ArrayOfUInt(uint[] items) { m_Items = items ?? new uint[0]; }

        /// <summary>A path of <paramref name="count"/> zero ids, to be filled.</summary>
        public ArrayOfUInt(int count) { m_Items = new uint[count]; }

        public int Count => m_Items.Length;

        public uint this[int index]
        {
            get => m_Items[index];
            set => m_Items[index] = value;
        }

        public IEnumerator<uint> GetEnumerator() => ((IEnumerable<uint>)m_Items).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public override string ToString() => string.Join(".", m_Items);
    }

    /// <summary>The section of the block interface a member is declared in.</summary>
    public enum Section { Undefined, Input, Output, InOut, Static, Temp, Constant, Return }

    /// <summary>The container of the idents of a block source; its links name the objects the idents refer to.</summary>
    public static class IdentContainerData
    {
        public const string FullName = "Siemens.Welrator.Lang.Model.Idents.IdentContainerData";

        /// <summary>To the tags that simple accesses refer to.</summary>
        public static readonly RelationId SimpleAccessDataToTagData = new RelationId(FullName + ".SimpleAccessDataToTagData");

        /// <summary>To the constants of tag tables that the idents refer to.</summary>
        public static readonly RelationId GlobalConstDataToTagData = new RelationId(FullName + ".GlobalConstDataToTagData");

        /// <summary>To the blocks and data types used as operands.</summary>
        public static readonly RelationId TypeOperandToProgramObj = new RelationId(FullName + ".TypeOperandToProgramObj");

        /// <summary>To the instruction proxies of called instructions.</summary>
        public static readonly RelationId InstructionToInstrProxy = new RelationId(FullName + ".InstructionToInstrProxy");
    }

    /// <summary>The data of one simple access of an ident container; its <see cref="IIdentData"/> names the ident.</summary>
    public static class SimpleAccData
    {
        public const string FullName = "Siemens.Welrator.Lang.Model.Idents.SimpleAccData";

        /// <summary>To the (structured) tag the access refers to.</summary>
        public static readonly RelationId SimpleAccDataToTagData = new RelationId(FullName + ".SimpleAccDataToTagData");
    }

    /// <summary>The data of an opened DB of an ident container.</summary>
    public static class AufDBBlockData
    {
        public const string FullName = "Siemens.Welrator.Lang.Model.Idents.AufDBBlockData";
    }

    /// <summary>The data of a DB dependency of an ident container.</summary>
    public static class DepDBBlockData
    {
        public const string FullName = "Siemens.Welrator.Lang.Model.Idents.DepDBBlockData";
    }

    /// <summary>The data of a multi-instance UDT of an ident container.</summary>
    public static class MfbUdtData
    {
        public const string FullName = "Siemens.Welrator.Lang.Model.Idents.MfbUdtData";
    }

    /// <summary>The ident an ident data object stands for, by reference id.</summary>
    public interface IIdentData
    {
        int RefId { get; }
    }
}
