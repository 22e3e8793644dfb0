/*
 * Read-only property adapter that builds a member access's display name on every read. It resolves
 * the interface member for the stored id path and indices through
 * BrowsableHelper.GetInterfaceMember. It passes the parts from BrowsableHelper.GetAccessParts to
 * an XRefStringBuilder that uses the unit and path separators and REF_CHAR. Writes throw and
 * change subscriptions are ignored.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.CrossReference.Utilities;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;


namespace Siemens.Welrator.Lang.CrossReference.XRefBrowsable
{
	internal class UnifiedMemberNameAdapter : IPropertyAdapter
	{
		readonly ICoreObject m_CodeBlockDataCore;
		readonly ArrayOfUInt m_IdPath;
		readonly XRefIndexInformation m_IndexInformation;

		public UnifiedMemberNameAdapter(ICoreObject rootObject, ArrayOfUInt idPath, XRefIndexInformation indexInformation)
		{
			m_CodeBlockDataCore = rootObject;
			m_IdPath = idPath;
			// Holds its own XRefIndexInformation instance built from the argument.
			m_IndexInformation = new XRefIndexInformation(indexInformation);
		}

		public object GetService(Type serviceType)
		{
			return null;
		}

		public object PropertyValue
		{		
			get
			{
				// Resolved again on each read; nothing is cached between reads.
				var member = BrowsableHelper.GetInterfaceMember(m_CodeBlockDataCore, m_IdPath, m_IndexInformation);

				// A member that cannot be found reads as an empty string.
				if (member == null) return string.Empty;

				// The found member's access path supplies the names that GetAccessParts reads by
				// part position.
				var rootMemberAccessParts = member.AccessPath.AccessParts;

				var xRefStringBuilder = new XRefStringBuilder(string.Empty, Separator.Unit, Separator.Path, BrowsableHelper.REF_CHAR, string.Empty);

				foreach (var accessPart in BrowsableHelper.GetAccessParts(m_IdPath, m_IndexInformation, rootMemberAccessParts))
				{
					// Quote.Never keeps every name unquoted in the composed text.
					xRefStringBuilder.AddAccess(accessPart, XRefStringBuilder.Quote.Never);
				}
				return xRefStringBuilder.ToString();
			}
			// Writes are rejected because cross-reference names are display-only.
			set { throw new IECPL_XRefException("AccessViolation: It is not allowed to set new property value for variable member property adapter!"); }
		}

		public void SetValueWithoutCommand(object value)
		{
			throw new IECPL_XRefException("AccessViolation: It is not allowed to set value without command for variable member property adapter!");
		}

		public TypeConverter TypeConverter { get; }

		public object TypeEditor { get; }

		public bool ReadOnly
		{
			get { return true; }
		}

		public bool Browsable { get; }

		public bool Enable
		{
			get { return false; }
		}

		public string PropertyName { get; }

		public object PropertyOwner { get; }

		public Type PropertyType { get; }

		/// <summary>
		/// Handlers are discarded, so no subscriber is ever notified.
		/// </summary>
		event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
		{
			add
			{
				//no update during XRef
			}
			remove
			{
				//no update during XRef
			}
		}
	}
}
