/*
 * Collects index positions, rejecting duplicates and answering the highest position per level and
 * the highest level. Because Add hides rather than overrides List.Add, the duplicate check runs
 * only through a ListIndexPosition reference.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.CrossReference;

namespace Siemens.Welrator.Lang.CrossReference.Services.IndexInformation
{
	internal class ListIndexPosition : List<IndexPositionElement>
	{
		public new void Add(IndexPositionElement item)
		{
			if (Contains(item))
			{
				throw new IECPL_XRefException("Index information contains unexpected duplicate");
			}
			base.Add(item);
		}

		/// <summary>
		/// Returns the largest IndexPosition at the level, not a count, or 0 when the level has no
		/// entries. For example, positions 0 and 2 at level 1 give 2.
		/// </summary>
		public int GetLength(int level)
		{
			int result = 0;
			foreach (IndexPositionElement item in this)
			{
				if (item.Fixed != null)
				{
					if (item.Fixed.Level == level && result < item.Fixed.IndexPosition)
					{
						result = item.Fixed.IndexPosition;
					}
				}
				else if (item.Var.Level == level && result < item.Var.IndexPosition)
				{
					result = item.Var.IndexPosition;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the largest Level present, or 0 for an empty list.
		/// </summary>
		public int GetPathDimension()
		{
			int result = 0;
			foreach (IndexPositionElement item in this)
			{
				if (item.Fixed != null)
				{
					if (result < item.Fixed.Level)
					{
						result = item.Fixed.Level;
					}
				}
				else if (result < item.Var.Level)
				{
					result = item.Var.Level;
				}
			}
			return result;
		}

		private bool Contains(IndexPositionElement item)
		{
			bool found = false;
			foreach (IndexPositionElement existing in this)
			{
				if (existing.Equals(item))
				{
					found = true;
				}
			}
			return found;
		}
	}
}
