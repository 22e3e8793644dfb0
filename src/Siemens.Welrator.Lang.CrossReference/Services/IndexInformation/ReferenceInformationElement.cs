/*
 * Holds one member's index entry as it is encoded and decoded by IndexReferenceConverter: member
 * number, dimension, reference kind, variable-position flags, and the index values with
 * int.MinValue at variable positions. Flags exist only for index positions 0 to 5.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Siemens.Welrator.PlcLanguages.CrossReference;

namespace Siemens.Welrator.Lang.CrossReference.Services.IndexInformation
{
	internal class ReferenceIndexElement
	{
		public int MemberNumber;

		public int Dimension;

		public IecplXRefSupportUtil.RefSign Reference;

		public VarPosition VariablePosition;

		public IList<int> Values;

		/// <summary>
		/// The empty element serves as a placeholder for members that have no entry: number 0,
		/// dimension 0, and no values.
		/// </summary>
		public ReferenceIndexElement()
		{
			Values = new List<int>();
		}

		public ReferenceIndexElement(int memberNumber, int dimension, IecplXRefSupportUtil.RefSign reference, VarPosition varPosition, IList<int> value)
		{
			MemberNumber = memberNumber;
			Dimension = dimension;
			Reference = reference;
			VariablePosition = varPosition;
			// Copies the list, so later changes to the caller's list do not affect the element.
			Values = new List<int>(value);
		}

		public bool Equals(object obj)
		{
			bool isEqual = true;
			if (!(obj is ReferenceIndexElement))
			{
				return false;
			}
			ReferenceIndexElement referenceIndexElement = (ReferenceIndexElement)obj;
			isEqual &= MemberNumber.Equals(referenceIndexElement.MemberNumber);
			isEqual &= Dimension.Equals(referenceIndexElement.Dimension);
			isEqual &= Reference.Equals(referenceIndexElement.Reference);
			isEqual &= VariablePosition.Equals(referenceIndexElement.VariablePosition);
			// Values must match in order, not just as a set.
			return isEqual & Values.SequenceEqual(referenceIndexElement.Values);
		}

		internal static VarPosition GetVarPosition(int i)
		{
			switch (i)
			{
				case 0:
					return VarPosition.P1;
				case 1:
					return VarPosition.P2;
				case 2:
					return VarPosition.P3;
				case 3:
					return VarPosition.P4;
				case 4:
					return VarPosition.P5;
				case 5:
					return VarPosition.P6;
				// Positions beyond 5 have no flag, so they can never be marked as variable.
				default:
					return VarPosition.None;
			}
		}

		/// <summary>
		/// For positions beyond 5 the flag is None, which always tests false, so GetIndexValues
		/// reads a stored value there.
		/// </summary>
		public bool GetVariableIndicesSet(int dimensionIndex)
		{
			if (IsSet(VariablePosition, GetVarPosition(dimensionIndex)))
			{
				return true;
			}
			return false;
		}

		private static bool IsSet<T>(T flags, T flag) where T : struct
		{
			// Unboxing to int succeeds only if T's underlying type is int; any other enum type
			// makes this cast throw.
			int flagsValue = (int)(object)flags;
			int flagValue = (int)(object)flag;
			return (flagsValue & flagValue) != 0;
		}
	}
}
