// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.Model.Idents.
using System.Collections;
using System.Collections.Generic;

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
}
