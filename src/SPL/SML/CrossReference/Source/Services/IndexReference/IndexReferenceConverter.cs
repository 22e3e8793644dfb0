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
		private const int IDX_VERSION = 0;

		private const int IDX_PATHDIM = 1;

		private const int IDX_START = 2;

		private const int IDX_MEMNUM = 3;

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
			if (refSign.Count == 0 && (indexInformation.Length == 0 || indexInformation.All((int[] ii) => ii == null || ii.Length == 0)))
			{
				return Binary.Empty;
			}
			if (refSign.Count == 0)
			{
				refSign = InitializeReferenceList(indexInformation.Count());
			}
			if (indexInformation.Length == 0)
			{
				indexInformation = new int[refSign.Count][];
			}
			IBinaryWriter binaryWriter = Binary.CreateWriter(0);
			IList<int> list = new List<int>();
			binaryWriter.AppendByte(2);
			int num = indexInformation.Count((int[] i) => i != null && i.Length != 0);
			num += refSign.Count((RefSign reference) => reference.Equals(RefSign.ArraySlice));
			binaryWriter.AppendByte((byte)num);
			for (int j = 0; j < indexInformation.Length; j++)
			{
				if (refSign[j].Equals(RefSign.ArraySlice))
				{
					binaryWriter = WriteElementaryReference(binaryWriter, refSign, j);
					continue;
				}
				int num2 = ((indexInformation[j] != null) ? indexInformation[j].Length : 0);
				VarPosition varPosition = VarPosition.None;
				IList<int> list2 = new List<int>();
				for (int k = 0; k < num2; k++)
				{
					int num3 = indexInformation[j][k];
					if (num3 == int.MinValue)
					{
						varPosition |= ReferenceIndexElement.GetVarPosition(k);
					}
					list2.Add(num3);
				}
				if (num2 > 0 || refSign[j] != RefSign.NonArray)
				{
					ReferenceIndexElement element = new ReferenceIndexElement(j, num2, refSign[j], varPosition, list2);
					CreateBinaryIndexInformations(element, binaryWriter);
					CreateBinaryIndexValues(element, list);
				}
			}
			foreach (int item in list)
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

		private static IBinaryWriter WriteElementaryReference(IBinaryWriter writer, IList<RefSign> refSigns, int x)
		{
			writer.AppendByte(GetFirst(x, 0));
			writer.AppendByte(GetSecond(refSigns[x], VarPosition.None));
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

		private static byte GetFirst(int x, int y)
		{
			byte[] array = new byte[1] { (byte)x };
			BitArray bitArray = new BitArray(8);
			BitArray bitArray2 = new BitArray(array);
			bitArray[7] = bitArray2[4];
			bitArray[6] = bitArray2[3];
			bitArray[5] = bitArray2[2];
			bitArray[4] = bitArray2[1];
			bitArray[3] = bitArray2[0];
			array = new byte[1] { (byte)y };
			bitArray2 = new BitArray(array);
			bitArray[2] = bitArray2[2];
			bitArray[1] = bitArray2[1];
			bitArray[0] = bitArray2[0];
			return ConvertToByte(bitArray);
		}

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
			_ = bytes[0];
			int num = bytes[1] * 2 + 2;
			int num2 = num;
			int num3 = 0;
			for (int i = 2; i < num; i += 2)
			{
				ReferenceIndexElement referenceIndexElement = new ReferenceIndexElement();
				referenceIndexElement = ReadFirstPart(referenceIndexElement, bytes[i]);
				referenceIndexElement = ReadSecondPart(referenceIndexElement, bytes[i + 1]);
				if (referenceIndexElement.MemberNumber < num3)
				{
					list.Add(new ReferenceIndexElement());
					num3++;
				}
				if (referenceIndexElement.MemberNumber > num3)
				{
					for (int j = num3; j < referenceIndexElement.MemberNumber; j++)
					{
						list.Add(new ReferenceIndexElement());
					}
					num3 = referenceIndexElement.MemberNumber;
				}
				referenceIndexElement = GetIndexValues(referenceIndexElement, bytes, ref num2);
				num3++;
				list.Add(referenceIndexElement);
			}
			return list;
		}

		private static ReferenceIndexElement ReadFirstPart(ReferenceIndexElement element, byte b)
		{
			byte[] array = new byte[1] { b };
			BitArray bitArray2 = new BitArray(array);
			BitArray bitArray3 = new BitArray(array);
			int[] array2 = new int[1];
			bitArray2[0] = bitArray2[3];
			bitArray2[1] = bitArray2[4];
			bitArray2[2] = bitArray2[5];
			bitArray2[3] = bitArray2[6];
			bitArray2[4] = bitArray2[7];
			bitArray2[5] = false;
			bitArray2[6] = false;
			bitArray2[7] = false;
			bitArray2.CopyTo(array2, 0);
			element.MemberNumber = array2[0];
			array2 = new int[1];
			ResetRange(bitArray3, 3).CopyTo(array2, 0);
			element.Dimension = array2[0];
			return element;
		}

		private static ReferenceIndexElement ReadSecondPart(ReferenceIndexElement element, byte b)
		{
			byte[] array = new byte[1] { b };
			BitArray bitArray2 = new BitArray(array);
			BitArray bitArray3 = new BitArray(array);
			int[] array2 = new int[8];
			bitArray2[0] = bitArray2[6];
			bitArray2[1] = bitArray2[7];
			bitArray2[2] = false;
			bitArray2[3] = false;
			bitArray2[4] = false;
			bitArray2[5] = false;
			bitArray2[6] = false;
			bitArray2[7] = false;
			bitArray2.CopyTo(array2, 0);
			element.Reference = (RefSign)array2[0];
			array2 = new int[8];
			ResetRange(bitArray3, 6).CopyTo(array2, 0);
			element.VariablePosition = (VarPosition)array2[0];
			return element;
		}

		private static ReferenceIndexElement GetIndexValues(ReferenceIndexElement element, byte[] arr, ref int idx_Value)
		{
			for (int i = 0; i < element.Dimension; i++)
			{
				if (!element.GetVariableIndicesSet(i))
				{
					element.Values.Add(BitConverter.ToInt32(arr, idx_Value));
					idx_Value += 4;
				}
				else
				{
					element.Values.Add(int.MinValue);
				}
			}
			return element;
		}

		private static BitArray ResetRange(BitArray arr, int idxMemnum)
		{
			for (int i = idxMemnum; i < arr.Length; i++)
			{
				arr.Set(i, false);
			}
			return arr;
		}
	}
}
