using System.Collections.Generic;
using System.Linq;
using static Siemens.Welrator.PlcLanguages.CrossReference.IecplXRefSupportUtil;

namespace Siemens.Welrator.PlcLanguages.CrossReference
{
	/// <summary>
	/// Array indices per member of an access path (int.MinValue = variable index) with their reference signs.
	/// </summary>
	public class XRefIndexInformation
	{
		private readonly int[][] m_Indices;

		public XRefIndexInformation() : this(new int[0][])
		{
		}

		public XRefIndexInformation(int[][] indices) : this(indices, new List<RefSign>())
		{
		}

		public XRefIndexInformation(int[][] indices, IList<RefSign> references)
		{
			// Null arguments become empty collections, so the members never see null.
			m_Indices = indices ?? new int[0][];
			References = references ?? new List<RefSign>();
		}

		/// <summary>
		/// A deep copy: GetIndices clones the rows and ToList copies the signs. A null other gives
		/// empty information.
		/// </summary>
		public XRefIndexInformation(XRefIndexInformation other) : this(other?.GetIndices(), other?.References.ToList())
		{
		}

		/// <summary>Reference signs: empty, or one per member.</summary>
		public IList<RefSign> References { get; }

		/// <summary>A copy of the indices: callers may change it.</summary>
		public int[][] GetIndices()
		{
			// Inner arrays are cloned one by one; null rows stay null.
			return m_Indices.Select(i => (int[])i?.Clone()).ToArray();
		}

		public bool HasIndexInformation()
		{
			// True if any member has at least one index. Null rows are skipped.
			return m_Indices.Any(i => i != null && i.Length > 0);
		}

		public bool HasVariableIndexInformation()
		{
			return m_Indices.Any(i => i != null && i.Contains(int.MinValue));
		}

		public bool HasReferences()
		{
			return References.Any(r => r != RefSign.NonArray);
		}

		/// <summary>True if the last member of the access path carries a reference sign (is dereferenced).</summary>
		public bool IsLastElementADereference()
		{
			return References.Count > 0 && References[References.Count - 1] != RefSign.NonArray;
		}
	}
}
