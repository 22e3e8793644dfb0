/*
 * Turns address text into an AbsoluteInfo. The public Scan null-checks and lowercases the text,
 * and the private overload reads it through an InputReader in a fixed order: optional "%", section
 * letter, optional width letter, byte digits, then "." and a bit digit. Reaching the end of input
 * after any step returns true, so prefixes such as "%" or "%m" are valid, while an unexpected or
 * leftover character returns false.
 */
using System;
using Siemens.Welrator.Lang.CrossReference.Services.EditableXRef.Resolver;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Scanner
{
    /// <summary>
    /// Has only static members; the private constructor prevents instances.
    /// </summary>
    internal class AbsoluteScanner 
    {
        private AbsoluteScanner()
        {
        }

        public static AbsoluteInfo Scan(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            AddressSection section;
            DataWidth width;
            string byteAddress;
            bool isBitAccess;
            string bitAddress;

            // Lowercasing here means the private overload only has to match lowercase letters, so
            // "%IW4" and "%iw4" scan alike.
            bool isValid = Scan(text.ToLowerInvariant(), out section, out width, out byteAddress, out isBitAccess, out bitAddress);

            return new AbsoluteInfo(isValid, section, width, byteAddress, isBitAccess, bitAddress);
        }

        private static bool Scan(string text, out AddressSection section, out DataWidth width, out string byteAddress, out bool isBitAccess, out string bitAddress)
        {
            var input = new InputReader(text);

            // Default values.
            section = AddressSection.None;
            width = DataWidth.None;
            byteAddress = String.Empty;
            isBitAccess = false;
            bitAddress = String.Empty;

            // Text empty.
            if (input.IsEOL)
            {
                return true;
            }

            // Percent sign
            if (input.ReadChar("%") && input.IsEOL)
            {
                return true;
            }

            // Reached with or without a leading "%", since a failed ReadChar short-circuits the
            // check above. Each set holds the letters GetAddress writes for that section under
            // either mnemonic.
            if (input.ReadChar("ei"))
            {
                section = AddressSection.Input;
            }
            else if (input.ReadChar("aq"))
            {
                section = AddressSection.Output;
            }
            else if (input.ReadChar("m"))
            {
                section = AddressSection.Memory;
            }
            else if (input.ReadChar("t"))
            {
                section = AddressSection.Timer;
            }
            else if (input.ReadChar("zc"))
            {
                section = AddressSection.Counter;
            }
            else
            {
                return false;
            }

            if (input.IsEOL)
            {
                return true;
            }

            // Only input, output and memory take a width letter. After a timer or counter letter,
            // a width letter reaches the digit read and fails, so "%tb" returns false.
            if (section == AddressSection.Input || section == AddressSection.Output || section == AddressSection.Memory)
            {
                if (input.ReadChar("b"))
                {
                    width = DataWidth.Byte;
                }
                else if (input.ReadChar("w"))
                {
                    width = DataWidth.Word;
                }
                else if (input.ReadChar("d"))
                {
                    width = DataWidth.DoubleWord;
                }

                if (input.IsEOL)
                {
                    return true;
                }
            }

            // For "%mw10" the digits "10" end the text, and the next check returns true.
            if (!input.ReadString("0123456789", out byteAddress))
            {
                return false;
            }

            if (input.IsEOL)
            {
                return true;
            }

            // Bit access needs no width and an input, output or memory section. "%m5.3" gives bit
            // "3" and true, and "%m5." is a valid prefix, while "%mw5.3", "%t5.3" and bit "8" end
            // in false.
            if (width == DataWidth.None)
            {
                if (section == AddressSection.Input || section == AddressSection.Output || section == AddressSection.Memory)
                {
                    isBitAccess = input.ReadChar(".");

                    if (isBitAccess)
                    {
                        if (input.IsEOL)
                        {
                            return true;
                        }

                        if (!input.ReadChar("01234567", out bitAddress))
                        {
                            return false;
                        }

                        if (input.IsEOL)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}
