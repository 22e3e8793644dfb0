using System;
using System.Collections.Generic;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Welrator.Lang.CrossReference.Services.IndexReference;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.CrossReference;

namespace Siemens.Welrator.Lang.CrossReference.Utilities
{
    internal class XRefParentMemberHelper
    {
        /// <summary>
        /// Moves one level up. If the last member has no index, the member and its index slot are
        /// dropped. Otherwise only its index is cleared. Example: [3,7] with [null,[2]] gives [3,7]
        /// with [null,null], and a second call gives [3] with [null]. Both arguments are replaced
        /// by new arrays. indices must be non-empty and at least memberPath.Length long, or
        /// Array.Copy throws.
        /// </summary>
        public static void GetParentMemberPath(ref uint[] memberPath, ref int[][] indices)
        {
            int[][] newIndices;
            if (indices[indices.Length - 1] == null || indices[indices.Length - 1].Length == 0)
            {
                var memPathLength = memberPath.Length - 1;
                var newMemberPath = new uint[memPathLength];
                Array.Copy(memberPath, newMemberPath, memPathLength); // remove last entry from memberpath
                memberPath = newMemberPath;

                newIndices = new int[memPathLength][];
                Array.Copy(indices, newIndices, memPathLength); // remove last array Entry, because we had no index present for this member
            }
            else
            {
                var indLength = indices.Length;
                newIndices = new int[indLength][];
                // This copy keeps the caller's original indices array unchanged when the last
                // entry is nulled.
                Array.Copy(indices, newIndices, indLength); // copy indices to new array cause we will change it
                newIndices[indLength - 1] = null; // remove only index information from last element in new indices array - not the whole array entry
            }
            indices = newIndices;
        }

        /// <summary>
        /// An empty member path yields an object of the primary object's own supported type with no
        /// member or index data. Otherwise the element's object type is kept.
        /// </summary>
        public static IXRefHierarchyObject CreateHierarchyObject(IXRefHierarchyObject element, uint[] memberPath, int[][] indices)
        {
            if (memberPath.Length != 0)
            {
                var binIndexInformation = IndexReferenceConverter.ToBinary(indices, new List<IecplXRefSupportUtil.RefSign>());
                var newMemberPath = LocationConverter.ToBinaryMemberIdPath(new ArrayOfUInt(memberPath));

                return new PlainHierarchyObject(
                    element.GetXRefObjectType(),
                    element.GetScopeObject(),
                    element.GetPrimaryObject(),
                    newMemberPath, // member path has been changed
                    Binary.Empty,
                    Binary.Empty,
                    binIndexInformation // index information has been changed
                    );
            }
            else
            {
                return new PlainHierarchyObject(
                    element.GetPrimaryObject().GetSupportedXRefObjectType(),
                    element.GetScopeObject(),
                    element.GetPrimaryObject(),
                    Binary.Empty,
                    Binary.Empty,
                    Binary.Empty,
                    Binary.Empty
                    );
            }
        }
    }
}
