/*
 * Holds a level, an index position and a value, with the value defaulting to int.MinValue. Equals
 * compares all three fields.
 */
namespace Siemens.Welrator.Lang.CrossReference.Services.IndexInformation
{
	internal class Pos
	{
		public int Level;

		public int IndexPosition;

		public int Value = int.MinValue;

		public Pos()
		{
		}

		public Pos(int level, int indexPosition, int value)
		{
			Level = level;
			IndexPosition = indexPosition;
			Value = value;
		}

		public bool Equals(object obj)
		{
			bool isEqual = true;
			if (!(obj is Pos))
			{
				return false;
			}
			Pos pos = (Pos)obj;
			isEqual &= Level.Equals(pos.Level);
			isEqual &= IndexPosition.Equals(pos.IndexPosition);
			return isEqual & Value.Equals(pos.Value);
		}
	}
}
