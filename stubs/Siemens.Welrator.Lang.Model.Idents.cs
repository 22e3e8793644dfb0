// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.Model.Idents.
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Model.Idents
{
    /// <summary>A path of member ids.</summary>
    public class ArrayOfUInt : IEnumerable<uint>
    {
        private readonly uint[] m_Values;

        public ArrayOfUInt(uint[] values) { m_Values = (uint[])(values ?? new uint[0]).Clone(); }
        public ArrayOfUInt(int count) { m_Values = new uint[count]; }

        public int Count => m_Values.Length;
        public uint this[int index] { get => m_Values[index]; set => m_Values[index] = value; }

        public IEnumerator<uint> GetEnumerator() => ((IEnumerable<uint>)m_Values).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
