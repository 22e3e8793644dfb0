// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.CommonServices.CommonObjectIdService.
using System;
using System.Collections.Generic;
using System.IO;

namespace Siemens.Automation.CommonServices.CommonObjectIdService
{
    /// <summary>Format of a common object id.</summary>
    public enum CommonObjectIdFormat { Default, Persistent }

    /// <summary>Writes the parts of a common object id.</summary>
    public interface ICommonObjectIdWriter
    {
        void WriteInt32(int value);
        void WriteUInt32(uint value);
        void WriteBytes(byte[] value);
    }

    /// <summary>Reads the parts of a common object id in the order they were written.</summary>
    public interface ICommonObjectIdReader
    {
        int ReadInt32();
        uint ReadUInt32();
        byte[] ReadBytes();
    }

    /// <summary>The stand-in's id stream: little-endian numbers, byte arrays with an Int32 length before them.</summary>
    public class CommonObjectIdStream : ICommonObjectIdWriter, ICommonObjectIdReader
    {
        private readonly List<byte> m_Bytes = new List<byte>();
        private int m_Position;

        public byte[] ToArray() => m_Bytes.ToArray();

        public void WriteInt32(int value) => m_Bytes.AddRange(BitConverter.GetBytes(value));
        public void WriteUInt32(uint value) => m_Bytes.AddRange(BitConverter.GetBytes(value));
        public void WriteBytes(byte[] value)
        {
            WriteInt32(value.Length);
            m_Bytes.AddRange(value);
        }

        public int ReadInt32() => BitConverter.ToInt32(Take(4), 0);
        public uint ReadUInt32() => BitConverter.ToUInt32(Take(4), 0);
        public byte[] ReadBytes() => Take(ReadInt32());

        private byte[] Take(int count)
        {
            if (m_Position + count > m_Bytes.Count)
                throw new EndOfStreamException("Read past the end of the common object id.");
            var result = m_Bytes.GetRange(m_Position, count).ToArray();
            m_Position += count;
            return result;
        }
    }
}
