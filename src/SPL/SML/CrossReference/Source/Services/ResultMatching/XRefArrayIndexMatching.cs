using System;
using Siemens.Automation.Basics;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.Lang.CrossReference.Services.IndexInformation;
using Siemens.Welrator.Lang.CrossReference.Services.IndexReference;
using Siemens.Welrator.PlcLanguages.CrossReference;

namespace Siemens.Welrator.Lang.CrossReference.Services.ResultMatching
{
	internal class XRefArrayIndexMatching : IXRefArrayIndexMatching
	{
		FilterMatch IXRefArrayIndexMatching.IsIndexFilterMatching(IXRefHierarchyObject searchObject, IXRefHierarchyObject matchingCandidate)
		{
			if (searchObject == null)
			{
				throw new ArgumentNullException("searchObject");
			}
			if (matchingCandidate == null)
			{
				throw new ArgumentNullException("matchingCandidate");
			}
			Binary filterData = searchObject.GetFilterData();
			Binary filterData2 = matchingCandidate.GetFilterData();
			IdxVersion indexVersion = IndexInformationConverter.GetIndexVersion(filterData);
			IdxVersion indexVersion2 = IndexInformationConverter.GetIndexVersion(filterData2);
			if (!indexVersion.Equals(indexVersion2))
			{
				throw new DataCorruptedException("Not allowed matching with different index information versions! Do a recreate Database for XRef.");
			}
			uint[] array = LocationConverter.BinaryToMemberPath(searchObject.GetSubObject());
			int[][] searchArr;
			uint[] array2 = LocationConverter.BinaryToMemberPath(matchingCandidate.GetSubObject());
			int[][] candidArr;
			switch (indexVersion)
			{
				case IdxVersion.V1:
					searchArr = IndexInformationConverter.ToArray(filterData, array.Length).GetIndices();
					candidArr = IndexInformationConverter.ToArray(filterData2, array2.Length).GetIndices();
					break;
				case IdxVersion.V2:
				{
					XRefIndexInformation xRefIndexInformation = IndexReferenceConverter.ToArray(filterData, array.Length);
					XRefIndexInformation xRefIndexInformation2 = IndexReferenceConverter.ToArray(filterData2, array2.Length);
					searchArr = xRefIndexInformation.GetIndices();
					candidArr = xRefIndexInformation2.GetIndices();
					break;
				}
				default:
					throw new ArgumentException("Index Information Version is not supported in this TIA-Version. Please check code.");
			}
			return GetIndexMatch(searchArr, candidArr);
		}

		internal FilterMatch GetIndexMatch(int[][] searchArr, int[][] candidArr)
		{
			FilterMatch result = FilterMatch.Equal;
			if (searchArr.Length != candidArr.Length)
			{
				return FilterMatch.NotEqual;
			}
			for (int i = 0; i < searchArr.Length; i++)
			{
				int[] array = searchArr[i];
				int[] array2 = candidArr[i];
				if (array == null && array2 == null)
				{
					continue;
				}
				int? num;
				if (array != null)
				{
					num = array.Length;
				}
				else
				{
					num = null;
				}
				int? num3;
				if (array2 != null)
				{
					num3 = array2.Length;
				}
				else
				{
					num3 = null;
				}
				if (!((num.GetValueOrDefault() == num3.GetValueOrDefault()) & (num.HasValue == num3.HasValue)))
				{
					return FilterMatch.NotEqual;
				}
				for (int j = 0; j < array.Length; j++)
				{
					if (array[j] == array2[j])
					{
						continue;
					}
					if (array[j] != int.MinValue && array2[j] == int.MinValue)
					{
						result = FilterMatch.FilteredEqual;
						continue;
					}
					if (array2[j] != int.MinValue && array[j] == int.MinValue)
					{
						return FilterMatch.NotEqual;
					}
					if (array[j] != array2[j])
					{
						return FilterMatch.NotEqual;
					}
				}
			}
			return result;
		}
	}
}
