/*
 * Compares the array index filter of a search object with that of a candidate. Both filter blobs
 * must use the same index format version; otherwise DataCorruptedException is thrown. Each blob is
 * decoded with the converter for that version, using the length of the object's member path as the
 * path dimension. The resulting jagged arrays are compared member by member, and int.MinValue
 * stands for a variable index.
 */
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
			Binary searchFilterData = searchObject.GetFilterData();
			Binary candidateFilterData = matchingCandidate.GetFilterData();
			IdxVersion indexVersion = IndexInformationConverter.GetIndexVersion(searchFilterData);
			IdxVersion candidateIndexVersion = IndexInformationConverter.GetIndexVersion(candidateFilterData);
			if (!indexVersion.Equals(candidateIndexVersion))
			{
				throw new DataCorruptedException("Not allowed matching with different index information versions! Do a recreate Database for XRef.");
			}
			uint[] searchMemberPath = LocationConverter.BinaryToMemberPath(searchObject.GetSubObject());
			int[][] searchArr;
			uint[] candidateMemberPath = LocationConverter.BinaryToMemberPath(matchingCandidate.GetSubObject());
			int[][] candidArr;
			switch (indexVersion)
			{
				case IdxVersion.V1:
					searchArr = IndexInformationConverter.ToArray(searchFilterData, searchMemberPath.Length).GetIndices();
					candidArr = IndexInformationConverter.ToArray(candidateFilterData, candidateMemberPath.Length).GetIndices();
					break;
				case IdxVersion.V2:
				{
					XRefIndexInformation searchIndexInformation = IndexReferenceConverter.ToArray(searchFilterData, searchMemberPath.Length);
					XRefIndexInformation candidateIndexInformation = IndexReferenceConverter.ToArray(candidateFilterData, candidateMemberPath.Length);
					searchArr = searchIndexInformation.GetIndices();
					candidArr = candidateIndexInformation.GetIndices();
					break;
				}
				default:
					throw new ArgumentException("Index Information Version is not supported in this TIA-Version. Please check code.");
			}
			return GetIndexMatch(searchArr, candidArr);
		}

		/// <summary>
		/// Returns NotEqual on any structural difference. Equal means every index matches.
		/// FilteredEqual means the only differences are fixed search indices facing variable
		/// candidate indices. For example, search [3] against candidate [MinValue] gives
		/// FilteredEqual, while the reverse gives NotEqual.
		/// </summary>
		internal FilterMatch GetIndexMatch(int[][] searchArr, int[][] candidArr)
		{
			FilterMatch result = FilterMatch.Equal;
			if (searchArr.Length != candidArr.Length)
			{
				return FilterMatch.NotEqual;
			}
			for (int i = 0; i < searchArr.Length; i++)
			{
				int[] searchIndices = searchArr[i];
				int[] candidateIndices = candidArr[i];
				// A member without indices on both sides imposes no condition.
				if (searchIndices == null && candidateIndices == null)
				{
					continue;
				}
				int? searchLength;
				if (searchIndices != null)
				{
					searchLength = searchIndices.Length;
				}
				else
				{
					searchLength = null;
				}
				int? candidateLength;
				if (candidateIndices != null)
				{
					candidateLength = candidateIndices.Length;
				}
				else
				{
					candidateLength = null;
				}
				// Lifted nullable comparison: this is true only when both are null or both have
				// the same length. Both-null was handled above, so a null on one side returns
				// NotEqual.
				if (!((searchLength.GetValueOrDefault() == candidateLength.GetValueOrDefault()) & (searchLength.HasValue == candidateLength.HasValue)))
				{
					return FilterMatch.NotEqual;
				}
				for (int j = 0; j < searchIndices.Length; j++)
				{
					if (searchIndices[j] == candidateIndices[j])
					{
						continue;
					}
					// A variable candidate index covers any fixed search index. The weaker result
					// is kept, but a later position can still return NotEqual.
					if (searchIndices[j] != int.MinValue && candidateIndices[j] == int.MinValue)
					{
						result = FilterMatch.FilteredEqual;
						continue;
					}
					if (candidateIndices[j] != int.MinValue && searchIndices[j] == int.MinValue)
					{
						return FilterMatch.NotEqual;
					}
					if (searchIndices[j] != candidateIndices[j])
					{
						return FilterMatch.NotEqual;
					}
				}
			}
			return result;
		}
	}
}
