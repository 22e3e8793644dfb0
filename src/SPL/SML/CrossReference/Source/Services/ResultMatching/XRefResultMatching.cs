/*
 * Decides whether a cross-reference relation may appear in results. A source without a primary
 * object never matches. References to interface members or labels are hidden when the source block
 * is know-how protected and locked, as decided by the injected IKhpMatching. Every other case
 * matches.
 */
using System;
using JetBrains.Annotations;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

namespace Siemens.Welrator.Lang.CrossReference.Services.ResultMatching
{
	internal class XRefResultMatching : IXRefResultMatching
	{
		private readonly IKhpMatching m_KhpMatching;

		public XRefResultMatching([NotNull] IKhpMatching khpMatching)
		{
			if (khpMatching == null)
			{
				throw new ArgumentNullException("khpMatching");
			}
			m_KhpMatching = khpMatching;
		}

		bool IXRefResultMatching.IsRelationMatching(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referencedObject, ReferenceInfo referenceInfo)
		{
			if (sourceObject == null)
			{
				throw new ArgumentNullException("sourceObject");
			}
			Automation.ObjectFrame.ICoreObject primaryObject = sourceObject.GetPrimaryObject();
			if (primaryObject == null)
			{
				return false;
			}
			// Only interface members and labels depend on protection; other reference types match
			// even inside a locked block.
			if (IsInterfaceMember(referencedObject) || IsLabel(referencedObject))
			{
				if (m_KhpMatching.IsBlockKnowHowProtectedAndLocked(primaryObject))
				{
					return false;
				}
			}
			return true;
		}

		private static bool IsInterfaceMember(IXRefHierarchyObject referencedObject)
		{
			return referencedObject.GetXRefObjectType() == SPLXRefObjectType.InterfaceMember;
		}

		private bool IsLabel(IXRefHierarchyObject referencedObject)
		{
			return referencedObject.GetXRefObjectType() == SPLXRefObjectType.Label;
		}
	}
}
