/*
 * Static helpers for tag-member cross-reference browsables. They map a tag plus a member id path
 * and indices to a browsable, step a path one level up, and decode binary sub-object and index
 * data into id paths and index information. GetTagMemberBrowsable hands members with variable
 * indices to VariableTagMemberAccessXRefBrowsable and resolves all other members through the tag's
 * structure root. GetParent is the step that this browsable uses to find its parent.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Welrator.Lang.CrossReference.Services.IndexInformation;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.CrossReference.XRefBrowsable.util
{
    internal class XRefBrowsableUtil
    {
        public static IBrowsable GetTagMemberBrowsable(ICoreObject tag, ArrayOfUInt memberIdPath, PlcLanguages.CrossReference.XRefIndexInformation indexInformation)
        {
            // A missing tag or path gives null, as does a tag whose business logic has no data
            // type.
            if (tag == null || memberIdPath == null)
                return null;

            var blTag = ServiceProviderHelper.AccessService<IBusinessLogicConnector>(tag).GetBusinessLogic("Siemens.Automation.DomainServices.TagService") as IBLTag;

            if (blTag?.DataType == null)
                return null;

            var datatype = blTag.DataType.CoreObject;

            // Members with variable index information return the dedicated browsable before any
            // member data view is built.
            if(indexInformation.HasVariableIndexInformation())
            {
                return new VariableTagMemberAccessXRefBrowsable(tag, memberIdPath, indexInformation);
            }
            
            // The view covers static, display-property and VisibleForLowest elements. Members
            // outside these elements are not found by the lookup below.
            var memberDataView = datatype.CreateMemberDataView(ViewElements.Static | ViewElements.DisplayProperties | ViewElements.VisibleForLowest);
            if (memberDataView == null)
                return null;

            IMember elem;
            // With index information, the indices become part of the MemberID. Without it, the
            // member is found by its ids alone.
            if (indexInformation.HasIndexInformation())
            {
                elem = memberDataView.Find(new MemberID(memberIdPath.ToArray(), indexInformation.GetIndices()));
            }
            else
            {
                elem = memberDataView.Find(new MemberID(memberIdPath.ToArray()));
            }
            
            var memberStructureItem = elem.GetService<IStructureItem>();
            if (memberStructureItem == null)
                return null;

            var namePath = memberStructureItem.GetNamePath();

            // The member's name path is resolved relative to the tag's structure root. Failure
            // here throws InvalidOperationException, unlike the earlier cases, which return null.
            if(!tag.GetService<IStructureRoot>().TryResolveRelativeNamePath(namePath, out var structureItem))
                throw new InvalidOperationException("tag member not found");

            return structureItem.GetService<IBrowsable>();
        }
        
        /// <summary>
        /// Steps one level up. If the last member has no indices, the last id and its index entry
        /// are dropped. Otherwise only that member's indices are cleared. For example, path [3,5]
        /// with indices [null,[2]] becomes [3,5] with [null,null], and [3,5] with [null,null]
        /// becomes [3] with [null].
        /// </summary>
        internal static void GetParent(ref ArrayOfUInt idPath, ref int[][] indexInformation)
        {
            if(indexInformation == null || indexInformation.Length == 0 ||
                indexInformation[idPath.Count - 1] == null || indexInformation[idPath.Count - 1].Length == 0)
            {
                // remove last idpath part 
                var memberPathList = new uint[idPath.Count - 1];
                for(int i = 0; i < (idPath.Count - 1); i++)
                {
                    memberPathList[i] = idPath[i];
                }
                idPath = new ArrayOfUInt(memberPathList);

                // The index array is shortened only when it holds entries. A null or empty array
                // is passed back unchanged.
                if(indexInformation != null && indexInformation.Length > 0)
                {
                    // remove last index information for last idpath part with index 
                    int[][] tmpIndexInformation = new int[indexInformation.Length - 1][];
                    for(int i = 0; i < (indexInformation.Length - 1); i++)
                    {
                        tmpIndexInformation[i] = indexInformation[i];
                    }
                    indexInformation = tmpIndexInformation;
                }
            }else{
                // remove only last index information
                indexInformation[idPath.Count - 1] = null;
            }
        }

        /// <summary>
        /// An empty binary means there is no index information and gives null. Otherwise the binary
        /// is decoded for as many levels as the id path has entries.
        /// </summary>
        public static PlcLanguages.CrossReference.XRefIndexInformation ConvertIndexInformation(Binary indexInformationBinary, uint[] idPath)
        {
            if (idPath == null)
                throw new ArgumentNullException(nameof(idPath));

            if(indexInformationBinary.IsEmpty)
                return null;

            return IndexInformationConverter.ToArray(indexInformationBinary, idPath.Length);
        }

        public static uint[] ConvertIdPath(Binary subObject)
        {
            // An empty binary yields a zero-length path instead of being passed to the converter.
            if (subObject.IsEmpty)
                return new uint[] {};

            return LocationConverter.BinaryToMemberPath(subObject);
        }
    }
}
