// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.PLInternal.TypeSystem.
using System.Text;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.Lang.PLInternal.TypeSystem
{
    /// <summary>Operand areas of absolute addresses.</summary>
    public enum OperandRange { Input, Output, Memory, DataTable, Local }

    public static class LexicalIdentString
    {
        /// <summary>
        /// The text of an absolute address, e.g. "%DB1.DBW2" or "%M0.1"; width in bits (1 = bit access).
        /// </summary>
        public static string GetAbsString(int dbNumber, OperandRange range, int width, ushort offset, ushort bit, bool withPercent, Mnemonic mnemonic)
        {
            var text = new StringBuilder(withPercent ? "%" : string.Empty);
            string size = width == 1 ? "X" : width == 8 ? "B" : width == 16 ? "W" : width == 32 ? "D" : width == 64 ? "L" : "X";
            string address = offset + (width == 1 ? "." + bit : string.Empty);
            switch (range)
            {
                case OperandRange.DataTable:
                    return text.Append("DB").Append(dbNumber).Append(".DB").Append(size).Append(address).ToString();
                case OperandRange.Input:
                    text.Append(mnemonic == Mnemonic.FC ? "E" : "I");
                    break;
                case OperandRange.Output:
                    text.Append(mnemonic == Mnemonic.FC ? "A" : "Q");
                    break;
                case OperandRange.Memory:
                    text.Append("M");
                    break;
                default:
                    text.Append("L");
                    break;
            }
            return text.Append(width == 1 ? string.Empty : size).Append(address).ToString();
        }
    }
}
