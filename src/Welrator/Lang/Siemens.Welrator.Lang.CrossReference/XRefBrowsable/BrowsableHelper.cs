/*
 * Static helpers for cross-reference browsables that turn a member id path and its index
 * information into display pieces and resolve interface members. GetAccessParts walks the id path
 * and skips entries equal to BaseTypeElementId. For each remaining entry it yields an AccessPart:
 * the name and reference sign come from the running part count, and the subscript string comes
 * from the index entry at the unskipped position. GetInterfaceMember uses a data view when indices
 * are present and a structural view otherwise. The other methods answer display questions about a
 * root object, such as its unit name and whether its own name is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.LibraryService.Organization;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.TagTable.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.Utilities.EAM;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.CrossReference.Utilities;

namespace Siemens.Welrator.Lang.CrossReference.XRefBrowsable
{
	internal class BrowsableHelper
	{
		/// <summary>
		/// Reference marker passed to XRefStringBuilder when UnifiedMemberNameAdapter composes
		/// member names.
		/// </summary>
		public const string REF_CHAR = "^";

		/// <summary>
		/// Id-path entries equal to this value produce no access part in GetAccessParts.
		/// </summary>
		private const uint BaseTypeElementId = 49;

		/// <summary>
		/// checks if core object is a structure
		/// </summary>
		internal static bool StructureRootIsStruct(ICoreObject rootCoreObject)
		{
			var structureRoot = rootCoreObject.GetService<IStructureRoot>();
			// False when the root object offers no IStructureRoot service.
			return structureRoot != null ? structureRoot.DataType.IsStruct : false;
		}

		/// <summary>
		/// Collects all valid member access elements.
		/// </summary>
		[NotNull]
		internal static IEnumerable<XRefStringBuilder.AccessPart> GetAccessParts(ArrayOfUInt idPath, XRefIndexInformation xRefIndexInformation, AccessPath memberPath)
		{
			// One index array per id-path position; null or empty means no part gets a subscript.
			var informationIndices = xRefIndexInformation.GetIndices();
			var skippedBaseElements = 0;
			// i counts yielded parts and skippedBaseElements shifts the id-path position. Example:
			// idPath [5, 49, 7] yields part 0 from memberPath[0] and indices[0]. It then skips the
			// 49 and yields part 1 from memberPath[1], References[1] and indices[2]. The loop
			// stops because 2 + 1 reaches the count.
			for (var i = 0; i + skippedBaseElements < idPath.Count; i++)
			{
				while (idPath[i + skippedBaseElements] == BaseTypeElementId)
				{
					skippedBaseElements++;
					// Trailing base-type entries end the sequence without yielding a part.
					if (i + skippedBaseElements >= idPath.Count) yield break;
				}
				// The index lookup uses the shifted id-path position, while the name and reference
				// sign below use the part count i.
				var indexInformationIndex = TryGetInformationIndex(informationIndices, i, skippedBaseElements);
				var indexString = BuildArrayString(indexInformationIndex);
				yield return new XRefStringBuilder.AccessPart
				{
					Name = memberPath[i].Name,
					RefSign = GetRefSign(xRefIndexInformation.References, i),
					Indices = indexString
				};
			}
		}

		private static int[] TryGetInformationIndex(int[][] indexInformationIndices, int i, int skippedBaseElements)
		{
			// Without index information every part gets a null subscript.
			if (indexInformationIndices.IsNullOrEmpty()) return null;
			return indexInformationIndices[i + skippedBaseElements];
		}

		[CanBeNull]
		private static string BuildArrayString(int[] informationIndex)
		{
			if (informationIndex.IsNullOrEmpty()) return null;
			var subscriptBuilder = new StringBuilder();
			subscriptBuilder.Append("[");
			// Entries are comma-separated and variable entries are written as a star, so [3,
			// int.MinValue, 0] gives "[3,*,0]".
			for (var j = 0; j < informationIndex.Length; j++)
			{
				var index = informationIndex[j];
				if (IsVariableIndex(index))
				{
					subscriptBuilder.Append("*");
				}
				else
				{
					subscriptBuilder.Append(index);
				}
				if (j < informationIndex.Length - 1)
				{
					subscriptBuilder.Append(",");
				}
			}
			subscriptBuilder.Append("]");
			return subscriptBuilder.ToString();
		}

		private static IecplXRefSupportUtil.RefSign GetRefSign(IList<IecplXRefSupportUtil.RefSign> indexInformationReferences, int i)
		{
			// An empty reference list yields the default sign for every part; a non-empty list
			// must hold an entry for each part index i.
			if (indexInformationReferences.Count > 0)
			{
				return indexInformationReferences[i];
			}
			return default(IecplXRefSupportUtil.RefSign);
		}

		public static IMember GetInterfaceMember(ICoreObject interfaceRoot, ArrayOfUInt idPath, XRefIndexInformation xRefIndexInformation)
		{
			// A null information object leaves indices null, which selects the structural view
			// below.
			int[][] indices = xRefIndexInformation?.GetIndices();
			const ViewElements viewElements = ViewElements.Default | ViewElements.DetailedType | ViewElements.Reference;
			// With indices the member is found by id path plus subscripts in the data view,
			// otherwise by id path alone in the structural view; a view that cannot be created
			// gives null.
			if (indices != null && indices.Length > 0)
			{
				IMemberRoot dataView = MemberViewUtils.CreateMemberDataView(interfaceRoot, viewElements);
				return dataView?.Find(new MemberID(idPath, (IList<IList<int>>)indices));
			}
			IMemberRoot structuralView = MemberViewUtils.CreateMemberStructuralView(interfaceRoot, viewElements);
			return structuralView?.Find(new MemberID(idPath.ToArray()));
		}

		/// <summary>
		/// Tries to find the name of the unit containing the core block object.
		/// </summary>
		/// <param name="coreBlock"></param>
		/// <returns>
		/// <para>A string containing the name of the unit, if the block is contained into a unit</para>
		/// <para>null, if block isn't contained into a unit, i.e. it is in the default unit and is not hidden in an application/unit folder.</para>
		/// </returns>
		[CanBeNull]
		internal static string TryGetUnitName(ICoreObject coreBlock)
		{
			var service = ((ICoreExtensionServiceFacade)CoreExtensionFacade.Instance).GetUnitService<ISplSwUnitManager>(coreBlock.GetTarget());
			var unit = service?.GetContainingUnit(coreBlock);
			// Null when no unit service exists for the target, no unit contains the block, or the
			// containing unit is the default unit.
			return unit == null || unit.IsDefaultUnit ? null : unit.Name;
		}

		internal static bool ShouldDisplayRootName(ICoreObject rootCoreObject)
		{
			bool isDataBlock = rootCoreObject.IsTypeOf(typeof(DataBlockData));
			bool isUDT = rootCoreObject.IsTypeOf(typeof(UserTypeData));
			bool isEAMVariable = rootCoreObject.IsTypeOf(typeof(EAMTZTagData));
			bool isTagTable = rootCoreObject.Context.EnvironmentType == EnvironmentType.ReferenceLib;
			// True only for data blocks, user types and EAM tag data, and never when the object's
			// context environment is a reference library.
			return (isDataBlock || isUDT || isEAMVariable) && !isTagTable;
		}

 
		private static bool IsVariableIndex(int index)
		{
			// int.MinValue marks a variable index, which BuildArrayString writes as "*".
			return index == int.MinValue;
		}
	}
}
