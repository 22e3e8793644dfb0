/*
 * Holds one index position of a reference. A value of int.MinValue means the index is variable:
 * the position then goes into Var and Fixed stays null. Otherwise it goes into Fixed and Var stays
 * null. Var keeps Pos's default value of int.MinValue.
 */
namespace Siemens.Welrator.Lang.CrossReference.Services.IndexInformation
{
	internal struct IndexPositionElement
	{
		public Pos Fixed;

		public Pos Var;

		public IndexPositionElement(int level, int indexPosition, int value)
		{
			if (value != int.MinValue)
			{
				Fixed = new Pos(level, indexPosition, value);
				Var = null;
				return;
			}
			Var = new Pos
			{
				Level = level,
				IndexPosition = indexPosition
			};
			Fixed = null;
		}

		public bool Equals(object obj)
		{
			if (!(obj is IndexPositionElement))
			{
				return false;
			}
			IndexPositionElement indexPositionElement = (IndexPositionElement)obj;
			bool isEqual = true;
			// Two elements are equal only if the same slot is set in both and the set slots
			// compare equal field by field.
			isEqual &= (Fixed == null) == (indexPositionElement.Fixed == null);
			if (Fixed != null)
			{
				isEqual &= Fixed.Equals(indexPositionElement.Fixed);
			}
			isEqual &= (Var == null) == (indexPositionElement.Var == null);
			if (Var != null)
			{
				isEqual &= Var.Equals(indexPositionElement.Var);
			}
			return isEqual;
		}
	}
}
