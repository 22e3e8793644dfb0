/*
 * Packs per-member array index information into a compact binary and unpacks it back into jagged
 * index arrays plus one reference kind per member. ToBinary writes a version byte, an entry-count
 * byte, two packed bytes per member entry, and then every fixed index value as an Int32. ToArray
 * reverses this. It decodes all entries first and fills gaps in member numbers with empty
 * placeholders, so list position equals member number. It then reads the Int32 values from a
 * single running offset in entry order. Any index equal to int.MinValue is a variable index: it is
 * recorded only as a flag bit and never stored as a value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.Services.IndexInformation;
using Siemens.Welrator.PlcLanguages.CrossReference;
using static Siemens.Welrator.PlcLanguages.CrossReference.IecplXRefSupportUtil;

namespace Siemens.Welrator.Lang.CrossReference.Services.IndexReference
{
	internal sealed class IndexReferenceConverter
	{
		/// <summary>
		/// Byte offset of the format byte; the reader touches it but does not branch on its value.
		/// </summary>
		private const int IDX_VERSION = 0;

		/// <summary>
		/// Byte offset of the entry count; the reader multiplies it by two and adds IDX_START to
		/// find where the Int32 values begin.
		/// </summary>
		private const int IDX_PATHDIM = 1;

		private const int IDX_START = 2;

		/// <summary>
		/// A bit position, not a byte offset: bits 3 to 7 of an entry's first byte hold the member
		/// number, so clearing from here up leaves only the dimension.
		/// </summary>
		private const int IDX_MEMNUM = 3;

		/// <summary>
		/// Bit position where the two reference-kind bits of an entry's second byte start; clearing
		/// from here up leaves the six variable-position flags.
		/// </summary>
		private const int IDX_REFERENCE = 6;

		public static Binary ToBinary(int[][] indexInformation, IList<RefSign> refSign)
		{
			if (refSign == null)
			{
				throw new ArgumentNullException("refSign");
			}
			if (indexInformation == null)
			{
				throw new ArgumentNullException("indexInformation");
			}
			// With nothing on either side the result is Binary.Empty, which ToArray turns back
			// into all-null index arrays and NonArray kinds.
			if (refSign.Count == 0 && (indexInformation.Length == 0 || indexInformation.All((int[] ii) => ii == null || ii.Length == 0)))
			{
				return Binary.Empty;
			}
			// Whichever side is empty is padded to the other's length. The loop below reads
			// refSign[j] for every j, so refSign must have at least as many entries as
			// indexInformation.
			if (refSign.Count == 0)
			{
				refSign = InitializeReferenceList(indexInformation.Count());
			}
			if (indexInformation.Length == 0)
			{
				indexInformation = new int[refSign.Count][];
			}
			IBinaryWriter binaryWriter = Binary.CreateWriter(0);
			IList<int> indexValues = new List<int>();
			binaryWriter.AppendByte(2);
			// The count is stored in a single byte, and the reader uses it as the number of
			// two-byte entries that follow.
			int elementCount = indexInformation.Count((int[] i) => i != null && i.Length != 0);
			elementCount += refSign.Count((RefSign reference) => reference.Equals(RefSign.ArraySlice));
			binaryWriter.AppendByte((byte)elementCount);
			for (int j = 0; j < indexInformation.Length; j++)
			{
				// An array slice becomes an entry with dimension 0 and no values, whatever
				// indexInformation holds for that member.
				if (refSign[j].Equals(RefSign.ArraySlice))
				{
					binaryWriter = WriteElementaryReference(binaryWriter, refSign, j);
					continue;
				}
				int dimension = ((indexInformation[j] != null) ? indexInformation[j].Length : 0);
				VarPosition varPosition = VarPosition.None;
				IList<int> values = new List<int>();
				for (int k = 0; k < dimension; k++)
				{
					int indexValue = indexInformation[j][k];
					// int.MinValue marks a variable index: it only sets a flag, and
					// CreateBinaryIndexValues leaves it out of the value list. Only positions 0 to
					// 5 can be flagged. For example, member 1 with [4, MinValue, 7] gives entry
					// bytes 11 and 2, followed by the values 4 and 7.
					if (indexValue == int.MinValue)
					{
						varPosition |= ReferenceIndexElement.GetVarPosition(k);
					}
					values.Add(indexValue);
				}
				// A member that has no indices and is NonArray gets no entry; the reader restores
				// it as an empty placeholder from the gap in member numbers.
				if (dimension > 0 || refSign[j] != RefSign.NonArray)
				{
					ReferenceIndexElement element = new ReferenceIndexElement(j, dimension, refSign[j], varPosition, values);
					CreateBinaryIndexInformations(element, binaryWriter);
					CreateBinaryIndexValues(element, indexValues);
				}
			}
			// Values follow all entries in the same member order, which is the order
			// GetIndexValues consumes them in.
			foreach (int item in indexValues)
			{
				binaryWriter.AppendInt32(item);
			}
			return binaryWriter.ToBinary();
		}

		private static IList<RefSign> InitializeReferenceList(int count)
		{
			IList<RefSign> list = new List<RefSign>();
			for (int i = 0; i < count; i++)
			{
				list.Add(RefSign.NonArray);
			}
			return list;
		}

		private static IBinaryWriter WriteElementaryReference(IBinaryWriter writer, IList<RefSign> refSigns, int memberNumber)
		{
			writer.AppendByte(GetFirst(memberNumber, 0));
			writer.AppendByte(GetSecond(refSigns[memberNumber], VarPosition.None));
			return writer;
		}

		private static void CreateBinaryIndexValues(ReferenceIndexElement element, ICollection<int> list)
		{
			foreach (int value in element.Values)
			{
				if (value != int.MinValue)
				{
					list.Add(value);
				}
			}
		}

		private static void CreateBinaryIndexInformations(ReferenceIndexElement element, IBinaryWriter writer)
		{
			writer.AppendByte(GetFirst(element.MemberNumber, element.Dimension));
			writer.AppendByte(GetSecond(element.Reference, element.VariablePosition));
		}

		/// <summary>
		/// BitArray.CopyTo puts bit 0 into the least significant bit of the byte.
		/// </summary>
		private static byte ConvertToByte(BitArray bits)
		{
			if (bits.Count != 8)
			{
				throw new ArgumentException("bits count must be 8", "bits");
			}
			byte[] array = new byte[1];
			bits.CopyTo(array, 0);
			return array[0];
		}

		/// <summary>
		/// Produces (memberNumber &amp; 31) &lt;&lt; 3 | (dimension &amp; 7), so only member
		/// numbers 0 to 31 and dimensions 0 to 7 survive a round trip. For example, member 3 with
		/// dimension 2 gives 26.
		/// </summary>
		private static byte GetFirst(int memberNumber, int dimension)
		{
			byte[] array = new byte[1] { (byte)memberNumber };
			BitArray bitArray = new BitArray(8);
			BitArray bitArray2 = new BitArray(array);
			bitArray[7] = bitArray2[4];
			bitArray[6] = bitArray2[3];
			bitArray[5] = bitArray2[2];
			bitArray[4] = bitArray2[1];
			bitArray[3] = bitArray2[0];
			array = new byte[1] { (byte)dimension };
			bitArray2 = new BitArray(array);
			bitArray[2] = bitArray2[2];
			bitArray[1] = bitArray2[1];
			bitArray[0] = bitArray2[0];
			return ConvertToByte(bitArray);
		}

		/// <summary>
		/// Bits 7 and 6 encode the reference kind, and bits 5 to 0 hold flags P6 to P1. The reader
		/// casts bit6 + 2 * bit7 straight to RefSign, so these bit pairs must match the enum's
		/// numeric values. A kind not listed here leaves both bits clear.
		/// </summary>
		private static byte GetSecond(RefSign reference, VarPosition variablePosition)
		{
			BitArray bitArray = new BitArray(8);
			switch (reference)
			{
				case RefSign.NonArray:
					bitArray[7] = false;
					bitArray[6] = false;
					break;
				case RefSign.ArraySlice:
					bitArray[7] = true;
					bitArray[6] = true;
					break;
				case RefSign.BottomIndexNotNull:
					bitArray[7] = true;
					bitArray[6] = false;
					break;
				case RefSign.TopIndexNotNull:
					bitArray[7] = false;
					bitArray[6] = true;
					break;
			}
			bitArray[5] = variablePosition.HasFlag(VarPosition.P6);
			bitArray[4] = variablePosition.HasFlag(VarPosition.P5);
			bitArray[3] = variablePosition.HasFlag(VarPosition.P4);
			bitArray[2] = variablePosition.HasFlag(VarPosition.P3);
			bitArray[1] = variablePosition.HasFlag(VarPosition.P2);
			bitArray[0] = variablePosition.HasFlag(VarPosition.P1);
			return ConvertToByte(bitArray);
		}

		/// <summary>
		/// Every one of the pathDimension slots starts as NonArray with a null index array; slots
		/// with no decoded entry keep these defaults.
		/// </summary>
		public static XRefIndexInformation ToArray(Binary indexFormationBinary, int pathDimension)
		{
			IList<RefSign> list = new List<RefSign>(pathDimension);
			for (int i = 0; i < pathDimension; i++)
			{
				list.Add(RefSign.NonArray);
			}
			int[][] referenceIndex = new int[pathDimension][];
			if (indexFormationBinary.IsEmpty)
			{
				return new XRefIndexInformation(referenceIndex, list);
			}
			return new XRefIndexInformation(CreateIndexedArray(indexFormationBinary, pathDimension, ref list), list);
		}

		private static int[][] CreateIndexedArray(Binary indexFormationBinary, int pathDimension, ref IList<RefSign> refSigns)
		{
			int[][] array = new int[pathDimension][];
			IList<ReferenceIndexElement> list = ReadBinaryIndexInformation(indexFormationBinary);
			for (int i = 0; i < list.Count; i++)
			{
				ReferenceIndexElement referenceIndexElement = list[i];
				refSigns[i] = referenceIndexElement.Reference;
				// Placeholders and slice entries have no values, so their slot stays null rather
				// than becoming an empty array.
				if (referenceIndexElement.Values.Count <= 0)
				{
					continue;
				}
				array[i] = new int[referenceIndexElement.Values.Count];
				for (int j = 0; j < referenceIndexElement.Values.Count; j++)
				{
					array[i][j] = referenceIndexElement.Values[j];
				}
			}
			return array;
		}

		private static IList<ReferenceIndexElement> ReadBinaryIndexInformation(Binary indexFormationBinary)
		{
			IList<ReferenceIndexElement> list = new List<ReferenceIndexElement>();
			byte[] bytes = indexFormationBinary.Bytes;
			_ = bytes[IDX_VERSION];
			// For example, a count of 2 means entries at offsets 2 to 5, with values starting at
			// offset 6.
			int infoEnd = bytes[IDX_PATHDIM] * 2 + IDX_START;
			int valueOffset = infoEnd;
			int nextMemberNumber = 0;
			for (int i = IDX_START; i < infoEnd; i += 2)
			{
				ReferenceIndexElement referenceIndexElement = new ReferenceIndexElement();
				referenceIndexElement = ReadFirstPart(referenceIndexElement, bytes[i]);
				referenceIndexElement = ReadSecondPart(referenceIndexElement, bytes[i + 1]);
				if (referenceIndexElement.MemberNumber < nextMemberNumber)
				{
					list.Add(new ReferenceIndexElement());
					nextMemberNumber++;
				}
				// Gaps are filled with empty elements so list position equals member number. For
				// example, entries for members 0 and 3 give [e0, empty, empty, e3].
				if (referenceIndexElement.MemberNumber > nextMemberNumber)
				{
					for (int j = nextMemberNumber; j < referenceIndexElement.MemberNumber; j++)
					{
						list.Add(new ReferenceIndexElement());
					}
					nextMemberNumber = referenceIndexElement.MemberNumber;
				}
				// valueOffset is shared across entries, so each entry's values must come in the
				// order ToBinary appended them.
				referenceIndexElement = GetIndexValues(referenceIndexElement, bytes, ref valueOffset);
				nextMemberNumber++;
				list.Add(referenceIndexElement);
			}
			return list;
		}

		private static ReferenceIndexElement ReadFirstPart(ReferenceIndexElement element, byte b)
		{
			byte[] array = new byte[1] { b };
			BitArray memberNumberBits = new BitArray(array);
			BitArray dimensionBits = new BitArray(array);
			int[] value = new int[1];
			// Moves bits 3 to 7 down to 0 to 4, which equals b >> 3; for example, 26 gives member
			// 3.
			memberNumberBits[0] = memberNumberBits[3];
			memberNumberBits[1] = memberNumberBits[4];
			memberNumberBits[2] = memberNumberBits[5];
			memberNumberBits[3] = memberNumberBits[6];
			memberNumberBits[4] = memberNumberBits[7];
			memberNumberBits[5] = false;
			memberNumberBits[6] = false;
			memberNumberBits[7] = false;
			memberNumberBits.CopyTo(value, 0);
			element.MemberNumber = value[0];
			value = new int[1];
			// Clearing bits 3 and up leaves b & 7; for example, 26 gives dimension 2.
			ResetRange(dimensionBits, IDX_MEMNUM).CopyTo(value, 0);
			element.Dimension = value[0];
			return element;
		}

		private static ReferenceIndexElement ReadSecondPart(ReferenceIndexElement element, byte b)
		{
			byte[] array = new byte[1] { b };
			BitArray referenceBits = new BitArray(array);
			BitArray variablePositionBits = new BitArray(array);
			int[] value = new int[8];
			// Moves bits 6 and 7 into bits 0 and 1, giving bit6 + 2 * bit7.
			referenceBits[0] = referenceBits[6];
			referenceBits[1] = referenceBits[7];
			referenceBits[2] = false;
			referenceBits[3] = false;
			referenceBits[4] = false;
			referenceBits[5] = false;
			referenceBits[6] = false;
			referenceBits[7] = false;
			referenceBits.CopyTo(value, 0);
			element.Reference = (RefSign)value[0];
			value = new int[8];
			ResetRange(variablePositionBits, IDX_REFERENCE).CopyTo(value, 0);
			element.VariablePosition = (VarPosition)value[0];
			return element;
		}

		private static ReferenceIndexElement GetIndexValues(ReferenceIndexElement element, byte[] bytes, ref int valueOffset)
		{
			// Each fixed position consumes four bytes read in machine byte order by BitConverter;
			// a flagged position consumes nothing and yields int.MinValue.
			for (int i = 0; i < element.Dimension; i++)
			{
				if (!element.GetVariableIndicesSet(i))
				{
					element.Values.Add(BitConverter.ToInt32(bytes, valueOffset));
					valueOffset += 4;
				}
				else
				{
					element.Values.Add(int.MinValue);
				}
			}
			return element;
		}

		/// <summary>
		/// Clears the bits in place and returns the same BitArray.
		/// </summary>
		private static BitArray ResetRange(BitArray bits, int fromBit)
		{
			for (int i = fromBit; i < bits.Length; i++)
			{
				bits.Set(i, false);
			}
			return bits;
		}
	}
}
