/*
 * Property adapter that supplies the final icon for a member-access node. A writable member gets
 * the plain element-interface icon. A read-only member gets that icon merged with the read-only
 * overlay through the icon service. The value cannot be set.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.CrossReference;

namespace Siemens.Welrator.Lang.CrossReference.XRefBrowsable
{
	internal class UnifiedMemberIconAdapter : IPropertyAdapter
	{
		readonly IWorkingContext m_WorkingContext;

		#region Icon
		/// <summary>
		/// Both images are created on first use and then cached per adapter instance.
		/// </summary>
		ImageResource m_Icon;
		ImageResource m_ReadOnlyOverlay;

		ImageResource Icon
		{
			get
			{
				return m_Icon ?? (m_Icon = new ImageResource(typeof(Resources.Resources), "ico_iecpl_elementInterface"));
			}
		}
		ImageResource ReadOnlyOverlay
		{
			get
			{
				return m_ReadOnlyOverlay ?? (m_ReadOnlyOverlay = new ImageResource(typeof(Automation.Basics.Icons), "ICO_PE_Overlay_BlockReadonly"));
			}
		}
		#endregion

		/// <summary>
		/// constructor
		/// </summary>
		public UnifiedMemberIconAdapter(bool isReadOnly, IWorkingContext workingContext)
		{
			// Unlike the name adapters, ReadOnly here reflects the root object's state passed in
			// by the caller.
			ReadOnly = isReadOnly;
			m_WorkingContext = workingContext;
		}

		public object GetService(Type serviceType)
		{
			return null;
		}

		public object PropertyValue
		{
			get { return getIcon(); }
			set { throw new IECPL_XRefException("AccessViolation: It is not allowed to set new Icon for variable member icon adapter!"); }
		}

		public void SetValueWithoutCommand(object value)
		{
			throw new IECPL_XRefException("AccessViolation: It is not allowed to set value without command for variable member icon adapter!");
		}

		public TypeConverter TypeConverter { get; }

		public object TypeEditor { get; }

		public bool ReadOnly { get; }

		public bool Browsable { get; }

		/// <summary>
		/// Never assigned, so it stays false.
		/// </summary>
		public bool Enable { get; }

		public string PropertyName { get; }

		public object PropertyOwner { get; }

		public Type PropertyType { get; }

		/// <summary>
		/// Handlers are discarded, so icon changes are never announced.
		/// </summary>
		public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
		{
			add
			{   
				//not supported
			}
			remove
			{
				//not supported
			}
		}

		private object getIcon()
		{
			if (!ReadOnly)
				return Icon;

			// The icon service is loaded on every read of a read-only icon.
			var iconService = m_WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.IconService") as IIconService;
			// Without an icon service the result is null, not the plain icon.
			return iconService?.Merge(Icon, ReadOnlyOverlay);
		}
	}
}
