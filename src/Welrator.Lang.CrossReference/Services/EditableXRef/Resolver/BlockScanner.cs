using System;
using Siemens.Welrator.Lang.API.TypeSystem;

namespace Siemens.Welrator.Lang.CrossReference.Services.EditableXRef.Resolver
{
	/// <summary>
	/// Scanner for block types and block numbers. The scanner understands the
	/// formats of block addresses (e.g.: '%FB1') and block name strings (e.g.: "FB1").
	/// </summary>
	internal static class BlockScanner
	{
		#region Methods

		/// <summary>
		/// The input is lowercased so the lowercase patterns below also match "%FB1". Null throws.
		/// </summary>
		public static BlockInfo Scan(string text)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}

			BlockSection sectionType;
			BlockClass type;
			string number;

			return new BlockInfo(Scan(text.ToLowerInvariant(), out sectionType, out type, out number), sectionType, type, number);
		}

		#region Helper Methods

		/// <summary>
		/// Returns whether the text is valid. The out values hold whatever was recognised, even
		/// when it returns false.
		/// </summary>
		static bool Scan(string text, out BlockSection section, out BlockClass type, out string number)
		{
			var reader = new InputReader(text);

			// These defaults are what an empty or "%"-only input returns. The '%' is optional:
			// ReadChar consumes nothing when it does not match.
			section = BlockSection.None;
			type = BlockClass.Unknown;
			number = string.Empty;

			// empty -> valid

			if (reader.IsEOL)
			{
				return true;
			}

			// '%' only -> valid

			if (reader.ReadChar("%") && reader.IsEOL)
			{
				return true;
			}

			// section and type

			if (reader.ReadChar("d"))
			{
				section = BlockSection.Data;
				if (reader.ReadChar("b"))
				{
					type = BlockClass.DB;
				}
			}
			else if (reader.ReadChar("f"))
			{
				section = BlockSection.Function;
				if (reader.ReadChar("b"))
				{
					type = BlockClass.FB;
				}
				else if (reader.ReadChar("c"))
				{			
					type = BlockClass.FC;
				}
			}
			else if (reader.ReadChar("o"))
			{
				section = BlockSection.Organization;
				if (reader.ReadChar("b"))
				{
					type = BlockClass.OB;
				}
			}

			// A prefix without a number is valid, e.g. "fb" gives FB with an empty number.
			if (reader.IsEOL)
			{
				return true;
			}

			// block number

			if (!reader.ReadString("0123456789", out number))
			{
				// Text that is neither a known prefix nor digits fails here, e.g. "x1" or "fbx".
				return false; // error
			}

			// valid EOL

			if (reader.IsEOL)
			{
				return true;
			}

			// Trailing characters after the digits make the text invalid, e.g. "fb1a".
			return false;
		}
		#endregion
		#endregion
	}
}
