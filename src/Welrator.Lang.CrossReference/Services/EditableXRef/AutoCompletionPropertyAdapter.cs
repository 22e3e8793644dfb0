/*
 * Presents an IBrowsable value as a grid property adapter and also acts as a service provider for
 * the auto-completion providers given to its constructor. Setting PropertyValue, or calling
 * SetValueWithoutCommand, casts the value to IBrowsable, stores it and raises PropertyChanged.
 * GetService hands out the two providers by exact type match. The adapter reports itself as
 * writable, enabled and not browsable, with no owner and no type editor.
 */
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Welrator.Lang.CrossReference.Services.EditableXRef
{
	internal class AutoCompletionPropertyAdapter : IPropertyAdapter, System.IServiceProvider
	{
		/// <summary>
		/// Stays null until the first assignment.
		/// </summary>
		private Siemens.Automation.Basics.Browsing.IBrowsable m_PropertyValue;

		private readonly System.ComponentModel.TypeConverter m_TypeConverter;

		private readonly IAutoCompletionSessionInfoProvider m_SessionInfoProvider;

		private readonly IAutoCompletionSolutionProvider m_SolutionProvider;

		public object PropertyValue
		{
			get
			{
				return this.m_PropertyValue;
			}
			set
			{
				// Assignments go through SetValueWithoutCommand, so they also raise
				// PropertyChanged.
				this.SetValueWithoutCommand(value);
			}
		}

		public System.ComponentModel.TypeConverter TypeConverter
		{
			get
			{
				return this.m_TypeConverter;
			}
		}

		public object TypeEditor
		{
			get
			{
				return null;
			}
		}

		public bool ReadOnly
		{
			get
			{
				return false;
			}
		}

		public bool Browsable
		{
			get
			{
				return false;
			}
		}

		public bool Enable
		{
			get
			{
				return true;
			}
		}

		public string PropertyName
		{
			get
			{
				return "Siemens.Automation.DomainModel.XRefModel.Virtual.AutoCompletionService";
			}
		}

		public object PropertyOwner
		{
			get
			{
				return null;
			}
		}

		public System.Type PropertyType
		{
			get
			{
				return typeof(Siemens.Automation.Basics.Browsing.IBrowsable);
			}
		}

		public event System.EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

		private void OnPropertyChanged(PropertyAdapterUpdateEventArgs e)
		{
			// With no subscribers, raising the event does nothing.
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, e);
			}
		}

		public AutoCompletionPropertyAdapter(IAutoCompletionSolutionProvider solutionProvider, System.ComponentModel.TypeConverter typeConverter, IAutoCompletionSessionInfoProvider sessionInfoProvider)
		{
			this.m_TypeConverter = typeConverter;
			this.m_SessionInfoProvider = sessionInfoProvider;
			this.m_SolutionProvider = solutionProvider;
		}

		public object GetService(System.Type serviceType)
		{
			// Types are compared for exact equality, so asking for any other type, even a related
			// interface, returns null.
			if (serviceType == typeof(IAutoCompletionSolutionProvider))
			{
				return this.m_SolutionProvider;
			}
			if (serviceType == typeof(IAutoCompletionSessionInfoProvider))
			{
				return this.m_SessionInfoProvider;
			}
			return null;
		}

		public void SetValueWithoutCommand(object value)
		{
			// A non-null value that is not an IBrowsable throws InvalidCastException, and null is
			// accepted and clears the value.
			this.m_PropertyValue = (Siemens.Automation.Basics.Browsing.IBrowsable)value;
			// The event fires on every set, even when the new value equals the old one.
			this.OnPropertyChanged(new PropertyAdapterUpdateEventArgs());
		}
	}
}
