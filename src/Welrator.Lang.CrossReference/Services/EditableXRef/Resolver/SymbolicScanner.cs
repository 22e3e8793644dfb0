/*
 * Splits symbolic text into Parts at each '.' that lies outside quotes and brackets, then parses
 * each piece. Scan tracks quote state and bracket depth to find the split points. ParsePart
 * separates a piece into its identifier, quoted flag and bracket text, and hands the bracket text
 * to ScanArrayAccess. ScanArrayAccess splits the bracket text into index strings at top-level
 * commas and bracket groups. An error does not stop the scan: it clears the validity flag while
 * parts are still collected, so callers must check IsValid.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.CrossReference.Services.EditableXRef.Resolver
{
	/// <summary>
	/// Scanner for symbolic names. The scanner splits a symbolic
	/// path (e.g.: "Block".Member[1]) into its parts.
	/// </summary>
	internal static class SymbolicScanner
	{
		#region Methods

		public static SymbolicInfo Scan(string text)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}

			bool isValid = true;
			List<Part> parts = new List<Part>();

			bool isInsideSKZ = false; // Symbolische Konstanten Zeichenkette (SKZ)
			int bracketLevel = 0; // A[B[I+10]+20].B

			int startPos = 0;
			int curPos = 0;

			if (text.Length > 0)
			{
				switch (text[0])
				{
					case '#':
						{
							startPos = 1; // skip '#' prefix for local variables
						}
						break;
					case '%':
						{
							// A leading '%' returns at once as invalid, with no parts and the text
							// minus its '%'.
							return new SymbolicInfo(text.Substring(1), false, null);
						}
				}
			}
			
			for (; curPos < text.Length; curPos++) 
			{
				char c = text[curPos];

				switch (c)
				{
					case '"': // jump over '.' and '[' etc.
						{
							// Quotes toggle the state, so an unmatched quote keeps every later '.'
							// from splitting.
							isInsideSKZ = !isInsideSKZ; 
						}
						break;

					case '[':
						{
							if (!isInsideSKZ)
							{
								bracketLevel++;
							}
						}
						break;

					case ']':
						{
							if (!isInsideSKZ)
							{
								bracketLevel--;
							}
						}
						break;

					case '.':
						{
							if (!isInsideSKZ && bracketLevel == 0)
							{
								// For "A[B.c].d", the dot inside the brackets is skipped, giving
								// the pieces "A[B.c]" and "d".
								string s = text.Substring(startPos, curPos - startPos);

								if (!ParsePart(s, parts))
								{
									isValid = false;
								}

								startPos = curPos + 1;
							}
						}
						break;
				}

				// A ']' with no opening '[' makes the depth negative and marks the path invalid,
				// but scanning goes on.
				if (bracketLevel < 0)
				{
					isValid = false;
				}
			}

			// The last piece is always parsed, so "a." gives a second, empty part and still counts
			// as valid.
			if ((startPos <= text.Length) && !ParsePart(text.Substring(startPos, curPos - startPos), parts))
			{
				isValid = false;
			}

			return new SymbolicInfo(text, isValid, new PartList(parts));
		}

		#region Helper Methods

		/// <summary>
		/// Parses one dot-separated piece and always adds a Part to the list, even when the piece
		/// is invalid.
		/// </summary>
		static bool ParsePart(string input, List<Part> list)
		{
			string identifier = string.Empty;
			bool isSKZ = false;
			ArrayAccess arrayAccess = null;

			bool isIdentifierComplete = false;
			bool isArrayAccess = false;
			bool isValid = true;
			int index = 0;

			if (index < input.Length && input[index] == '"')
			{
				isSKZ = true;
				index++;
			}

			int startPos = index;

			for (; index < input.Length; index++)
			{
				char c = input[index];
				switch (c)
				{
					case '"':
                        {
                            if (isIdentifierComplete)
                            {
                                isValid = false;
                            }
                            else if (isSKZ)
                            {
                                // The closing quote ends a quoted identifier, and any text after
                                // it may only be a bracket group.
                                identifier = input.Substring(startPos, index - startPos);
                                isIdentifierComplete = true;
                            }
                            else
                            {
                                // A quote inside an unquoted identifier, as in ab"c, is invalid.
                                isValid = false;
                            }
                        }
                        break;

					case '[':
						{
							// Inside an open quote, '[' is part of the name; once the quote has
							// closed, it starts the indices.
							if (isIdentifierComplete)
							{
								isArrayAccess = true;
							}
							else if (!isSKZ)
							{
								identifier = input.Substring(startPos, index - startPos);
								isIdentifierComplete = true;
								isArrayAccess = true;
							}
						}
						break;

					default:
						{
							// Any other character after a closed quote, as in "x"y, is invalid.
							if (isIdentifierComplete)
							{
								isValid = false;
							}
						}
						break;
				}

				// Stopping at the first '[' leaves index on that bracket, so the bracket text can
				// be handed on whole.
				if (!isValid || isArrayAccess)
				{
					break;
				}
			}

			// The loop ended without a '[' or a closing quote, so the rest of the piece is the
			// identifier.
			if (!isIdentifierComplete)
			{
				identifier = input.Substring(startPos, index - startPos);
				isValid &= !isSKZ; // an opening quote that is never closed
			}

			startPos = index;

			// parse array access

			if (isValid && isArrayAccess)
			{
				string s;

				if (startPos < input.Length)
				{
					s = input.Substring(startPos, input.Length - startPos);
				}
				else
				{
					s = string.Empty;
				}

				// Parsing the array access decides the part's validity on its own, replacing the
				// earlier flag.
				isValid = ScanArrayAccess(s, out arrayAccess);
			}

			Part part = new Part(identifier, isSKZ, arrayAccess);
			list.Add(part);

			return isValid;
		}

		/// <summary>
		/// Collects index strings at top-level commas and bracket groups. "[1, 2][3]" gives "1",
		/// "2", "3", and "[A[i+1]]" gives the single index "A[i+1]", because inner brackets only
		/// change the depth.
		/// </summary>
		static bool ScanArrayAccess(string input, out ArrayAccess result)
		{
			List<string> list = new List<string>(8);
			bool isValid = true;
			bool isInsideSKZ = false; // in SKZ
			int bracketLevel = 0;
			int outerBracketStartPos = 0;

			int curPos = 0;

			for (; curPos < input.Length; curPos++)
			{
				char c = input[curPos];

				switch (c)
				{
					case '"':
						{
							isInsideSKZ = !isInsideSKZ; // jump '.' and '[' etc.
						}
						break;

					case '[':
						{
							if (!isInsideSKZ)
							{
								if (bracketLevel == 0)
								{
									// Only an outermost '[' starts a new index text, and nested
									// ones are kept inside it.
									outerBracketStartPos = curPos + 1;
								}
								bracketLevel++;
							}
						}
						break;

					case ']':
						{
							if (!isInsideSKZ)
							{
								bracketLevel--;

								if (bracketLevel == 0)
								{
									string indexText = input.Substring(outerBracketStartPos, curPos - outerBracketStartPos);
									list.Add(indexText.Trim());
									outerBracketStartPos = curPos + 1;
								}
								else
								{
									// An extra ']' at depth 0 makes the depth negative, which
									// marks the access invalid and ends the loop.
									if (bracketLevel < 0)
									{
										isValid = false;
									} 
								}
							}
						}
						break;

					case ',':
						{
							if (!isInsideSKZ && bracketLevel == 1)
							{
								string indexText = input.Substring(outerBracketStartPos, curPos - outerBracketStartPos);
								list.Add(indexText.Trim());

								outerBracketStartPos = curPos + 1;
							}
						}
						break;

					default:
						{
							// Any character outside the brackets, as in "[1]x", is invalid.
							if (bracketLevel == 0)
							{
								isValid = false;
							}
						}
						break;
				}
				if (!isValid)
				{
					break;
				}
			}
			// An unclosed bracket still yields its remaining text as the last index, so "[1" gives
			// "1" and stays valid.
			if (bracketLevel > 0)
			{
				string indexText = input.Substring(outerBracketStartPos, curPos - outerBracketStartPos);
				list.Add(indexText.Trim());
			}

			result = new ArrayAccess(list);

			return isValid;
		}
		#endregion
		#endregion
	}
}
