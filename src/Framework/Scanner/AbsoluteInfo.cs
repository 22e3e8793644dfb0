/*
 * Holds the parts of an absolute address read by AbsoluteScanner (section, data width, byte digits
 * and an optional bit digit) and rebuilds the address text in GetAddress. The values are fixed
 * after construction, and GetAddress takes the mnemonic as an argument, so one parsed value can be
 * written in either section letter set.
 */
using System;
using System.Text;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Scanner
{
    internal class AbsoluteInfo
    {
        /// <summary>
        /// False when the scanned text was neither an address nor a prefix of one; the other
        /// properties then keep whatever was read before scanning stopped.
        /// </summary>
        public bool IsValid
        {
            get;
            private set;
        }

        public AddressSection Section
        {
            get;
            private set;
        }

        public DataWidth Width
        {
            get;
            private set;
        }

        /// <summary>
        /// Raw digit text that GetAddress appends unchanged, so leading zeros typed by the user are
        /// kept.
        /// </summary>
        public string Byte
        {
            get;
            private set;
        }

        public bool IsBitAccess
        {
            get;
            private set;
        }

        public string Bit
        {
            get;
            private set;
        }

        public AbsoluteInfo(bool isValid, AddressSection section, DataWidth width, string byteAddress, bool isBitAccess, string bitAddress)
        {
            this.IsValid = isValid;
            this.Section = section;
            this.Width = width;
            this.Byte = byteAddress;
            this.IsBitAccess = isBitAccess;
            this.Bit = bitAddress;
        }

        /// <summary>
        /// Example: Section Input, Width None, Byte "0", IsBitAccess true and Bit "1" give "%E0.1"
        /// for Mnemonic.FC and "%I0.1" otherwise; Memory, Word and "10" give "%MW10". A None
        /// section and width with empty digits yield just "%".
        /// </summary>
        public string GetAddress(Mnemonic mnemonic)
        {
            StringBuilder sb = new StringBuilder("%", 10);
            sb.Append(AddressSectionToString(this.Section, mnemonic));
            sb.Append(DataWidthToString(this.Width));
            sb.Append(this.Byte);

            if (this.IsBitAccess)
            {
                sb.Append('.');
                sb.Append(this.Bit);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Mnemonic.FC selects E, A and Z for input, output and counter, and every other mnemonic
        /// selects I, Q and C. The memory and timer letters do not depend on it, and None or any
        /// unlisted section gives an empty string.
        /// </summary>
        private static string AddressSectionToString(AddressSection section, Mnemonic mnemonic)
        {
            string sectionAsString;

            switch (section)
            {
                case AddressSection.Input:
                    if (mnemonic == Mnemonic.FC)
                    {
                        sectionAsString = "E";
                    }
                    else
                    {
                        sectionAsString = "I";
                    }
                    break;

                case AddressSection.Output:
                    if (mnemonic == Mnemonic.FC)
                    {
                        sectionAsString = "A";
                    }
                    else
                    {
                        sectionAsString = "Q";
                    }
                    break;

                case AddressSection.Memory:
                    sectionAsString = "M";
                    break;

                case AddressSection.Timer:
                    sectionAsString = "T";
                    break;

                case AddressSection.Counter:
                    if (mnemonic == Mnemonic.FC)
                    {
                        sectionAsString = "Z";
                    }
                    else
                    {
                        sectionAsString = "C";
                    }
                    break;

                default:
                    sectionAsString = String.Empty;
                    break;
            }

            return sectionAsString;
        }

        /// <summary>
        /// None, as used for bit access, and any unlisted width add no letter.
        /// </summary>
        private static string DataWidthToString(DataWidth width)
        {
            string widthAsString;

            switch (width)
            {
                case DataWidth.Byte:
                    widthAsString = "B";
                    break;

                case DataWidth.Word:
                    widthAsString = "W";
                    break;

                case DataWidth.DoubleWord:
                    widthAsString = "D";
                    break;

                default:
                    widthAsString = String.Empty;
                    break;
            }

            return widthAsString;
        }
    }
}
