/*
 * Data types produced by the symbolic scanner. SymbolicInfo holds the original text, a validity
 * flag and a PartList. Each Part holds one dot-separated identifier, whether it was written in
 * double quotes (IsSKZ), and an optional ArrayAccess of index texts. GetPath and ToString turn the
 * parts back into text in slightly different forms. Both collection types copy the sequence they
 * are given into their own list.
 */
using System;
using System.Text;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable;

namespace Siemens.Welrator.Lang.CrossReference.Services.EditableXRef.Resolver
{
	internal class ArrayAccess : System.Collections.Generic.IEnumerable<string>
	{
		#region Fields

		readonly System.Collections.Generic.List<string> list;
				
		#endregion


		#region Constructors

		public ArrayAccess(System.Collections.Generic.IEnumerable<string> list)
		{
			this.list = new System.Collections.Generic.List<string>(list);
		}
		#endregion


		#region Properties

		public int Count
		{
			get { return this.list.Count; }
		}

		public string this[int index]
		{
			get { return this.list[index]; }
		}

		public string First
		{
			// Returns null on an empty list instead of throwing, whereas the indexer throws on an
			// out-of-range index.
			get { return (this.list.Count > 0) ? this.list[0] : null; }
		}
				
		public string Last
		{
			get { return (this.list.Count > 0) ? this.list[this.list.Count - 1] : null; }
		}
		#endregion


		#region Methods

		public System.Collections.Generic.IEnumerator<string> GetEnumerator()
		{
			return this.list.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		#endregion
	}

	internal class Part
	{
		#region Constructors

		public Part(string identifier, bool isSKZ, ArrayAccess arrayAccess)
		{
			this.Identifier = identifier;
			this.IsSKZ = isSKZ;
			this.ArrayAccess = arrayAccess;
		}
		#endregion


		#region Properties

		public bool IsSKZ { get; private set; }

		public string Identifier { get; private set; }

		public ArrayAccess ArrayAccess { get; private set; }

		public bool IsArrayAccess
		{
			get { return (ArrayAccess != null); }
		}

		/// <summary>
		/// A quoted part or a part with indices counts as non-empty even when its identifier is
		/// empty.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				if (IsSKZ)
				{
					return false;
				}
				if (IsArrayAccess)
				{
					return false;
				}
				return string.IsNullOrEmpty(Identifier);
			}
		}
		#endregion


		#region Methods

		public override string ToString()
		{
			StringBuilder buffer = new StringBuilder();

			if (IsSKZ)
			{
				buffer.Append('"').Append(Identifier).Append('"');
			}
			else
			{
				buffer.Append(Identifier);
			}

			if (ArrayAccess != null)
			{
				// ToString separates indices with ", ", while GetPath uses "," with no space.
				buffer.Append('[').Append(string.Join(", ", ArrayAccess.ToArray())).Append(']');
			}

			return buffer.ToString();
		}
		#endregion
	}

	internal class PartList : System.Collections.Generic.IEnumerable<Part>
	{
		#region Fields

		readonly System.Collections.Generic.List<Part> list;

		#endregion


		#region Constructors

		public PartList(System.Collections.Generic.IEnumerable<Part> list)
		{
			this.list = new System.Collections.Generic.List<Part>(list);
		}
		#endregion


		#region Properties

		public int Count
		{
			get { return list.Count; }
		}

		public Part this[int index]
		{
			get { return list[index]; }
		}

		public Part First
		{
			get { return (this.list.Count > 0) ? this.list[0] : null; }
		}

		public Part Last
		{
			get { return (this.list.Count > 0) ? this.list[this.list.Count - 1] : null; }
		}
		#endregion


		#region Methods

		public System.Collections.Generic.IEnumerator<Part> GetEnumerator()
		{
			return this.list.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		#endregion
	}

	internal class SymbolicInfo
	{
		#region Constructors

		public SymbolicInfo(string input, bool isValid, PartList parts)
		{
			this.Text = input;
			this.IsValid = isValid;
			this.Parts = parts;
		}
		#endregion


		#region Properties

		public string Text { get; private set; }

		public bool IsValid { get; private set; }
		
		public PartList Parts { get; private set; }
		
		/// <summary>
		/// Level is 0 when Parts is null, which is the case for text that started with '%'.
		/// </summary>
		public int Level
		{
			get { return (this.Parts != null) ? this.Parts.Count : 0; }
		}
		#endregion


		#region Methods

		/// <summary>
		/// Rebuilds the path from part number index onward. For example, parts a and b[1,2] with
		/// index 0 and "." give "a.b[1,2]".
		/// </summary>
		public string GetPath(int index, string separator)
		{
			StringBuilder buffer = new StringBuilder();

			if (Parts != null)
			{
				for (int i = index; i < Parts.Count; i++)
				{
					if (i != index)
					{
						buffer.Append(separator);
					}

					Part part = Parts[i];

					// workaround: each part with an array access must be surrounded with separators 

					if (separator.Equals(Separator.Path) && part.IsArrayAccess)
					{
						AddIdentifier(part, buffer);
						buffer.Append(separator);
					}

					AddIdentifier(part, buffer);

					if (part.IsArrayAccess)
					{
						buffer.Append('[').Append(string.Join(",", part.ArrayAccess)).Append(']');
					}
				}
			}

			return buffer.ToString();
		}

		static void AddIdentifier(Part part, StringBuilder builder)
		{
			if (part.IsSKZ)
			{
				builder.Append('"').Append(part.Identifier).Append('"');
			}
			else
			{
				builder.Append(part.Identifier);
			}
		}

		public string GetPath()
		{
			if (!IsValid)
			{
				// For an invalid scan, the original input text comes back unchanged.
				return this.Text;
			}

			return GetPath(0, ".");
		}

		public override string ToString()
		{
			return (Parts == null) ? string.Empty : string.Join(".", Parts.Select(part => part.ToString()).ToArray());
		}
		#endregion
	}
}
