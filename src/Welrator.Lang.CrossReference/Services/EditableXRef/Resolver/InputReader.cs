/*
 * Forward-only cursor over a string that consumes characters only when they belong to a given set.
 * ReadChar takes one character and ReadString takes the longest run, and both treat a null or
 * empty pattern as matching any character. A failed read leaves the position where it was, so
 * callers can try alternatives one after another, as in "d", then "f", then "o".
 */
using System;
using System.Text;
using System.Globalization;

namespace Siemens.Welrator.Lang.CrossReference.Services.EditableXRef.Resolver
{
	/// <summary>
	/// Reads one or more characters from a given input. The character/s
	/// will be only read if it matches a given pattern.
	/// </summary>
	internal class InputReader
	{
		#region Fields

		readonly string input;
		/// <summary>
		/// Index of the next unread character, which only ever increases.
		/// </summary>
		int index;

		#endregion


		#region Constructors

		public InputReader(string input)
		{
			if (input == null)
			{
				throw new ArgumentNullException("input");
			}

			this.input = input;
			this.index = 0;
		}
		#endregion


		#region Properties

		public bool IsEOL
		{
			get { return this.index >= this.input.Length; }
		}
		#endregion


		#region Methods

		public bool ReadChar(string pattern)
		{
			string dummy;
			return this.ReadChar(pattern, out dummy);
		}

		public bool ReadChar(string pattern, out string value)
		{
			value = string.Empty;

			if (this.IsEOL)
			{
				return false;
			}
			// The pattern is a set of allowed characters, not a sequence, so "bc" accepts either
			// 'b' or 'c'.
			if (string.IsNullOrEmpty(pattern) || pattern.Contains(this.input[this.index].ToString(CultureInfo.InvariantCulture)))
			{
				value = this.input[this.index].ToString(CultureInfo.InvariantCulture);
				this.index++;
				return true;
			}
			return false;
		}

		public bool ReadString(string pattern, out string value)
		{
			StringBuilder builder = new StringBuilder();

			// Greedy: on "fb12x" at index 2 with "0123456789", this reads "12" and stops before
			// 'x', leaving index at 4.
			while (this.index < this.input.Length)
			{
				char c = this.input[this.index];
                if (!string.IsNullOrEmpty(pattern))
                {
                    if (!pattern.Contains(c.ToString(CultureInfo.InvariantCulture)))
                    {
                        break;
                    }
                }
				builder.Append(c);
				this.index++;
			}

			value = builder.ToString();

			// Returns false when nothing matched, and in that case the index has not moved.
			return value.Length > 0;
		}
		#endregion
	}
}
