// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.PLInternal.TypeSystem.
using Siemens.Welrator.Lang.API.TypeSystem;

namespace Siemens.Welrator.Lang.PLInternal.TypeSystem
{
    /// <summary>Memory areas of absolute operands.</summary>
    public enum OperandRange { Input, Output, Memory, DataTable, InstanceDataTable }

    /// <summary>Width of an absolute access.</summary>
    public enum OperandWidth { Bit, Byte, Word, DWord, LWord }

    public static class TypeClassExtensions
    {
        /// <summary>The access width of a type class.</summary>
        public static OperandWidth TypeToWidth(this TypeClass typeClass)
        {
            switch (typeClass)
            {
                case TypeClass.Bool: return OperandWidth.Bit;
                case TypeClass.Byte: return OperandWidth.Byte;
                case TypeClass.Word:
                case TypeClass.Int: return OperandWidth.Word;
                case TypeClass.LWord:
                case TypeClass.LReal: return OperandWidth.LWord;
                default: return OperandWidth.DWord;
            }
        }
    }

    public static class LexicalIdentString
    {
        /// <summary>The absolute address text, e.g. "%DB1.DBW2" or "%DB1.DBX2.3".</summary>
        public static string GetAbsString(int blockNumber, OperandRange range, OperandWidth width, ushort offset, ushort bit, bool withPercent, object mnemonics)
        {
            string area = "%DB" + blockNumber + ".DB";
            switch (width)
            {
                case OperandWidth.Bit: return area + "X" + offset + "." + bit;
                case OperandWidth.Byte: return area + "B" + offset;
                case OperandWidth.Word: return area + "W" + offset;
                case OperandWidth.LWord: return area + "L" + offset;
                default: return area + "D" + offset;
            }
        }
    }
}
