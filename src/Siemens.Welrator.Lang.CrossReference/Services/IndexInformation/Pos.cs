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
			bool flag = true;
			if (!(obj is Pos))
			{
				return false;
			}
			Pos pos = (Pos)obj;
			flag &= Level.Equals(pos.Level);
			flag &= IndexPosition.Equals(pos.IndexPosition);
			return flag & Value.Equals(pos.Value);
		}
	}
}
