/*
 * Abstract base for cross-reference browsable nodes. It checks and stores the root core object and
 * resolves its controller target once. It gives fixed default answers for the browsing and
 * type-info members: no related objects, icon, base types or localized names. Subclasses supply
 * TypeName and extend GetIcon, GetRelatedObjects and GetService, falling back to this class for
 * the working-context provider.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.Utilities;


namespace Siemens.Welrator.Lang.CrossReference.XRefBrowsable
{
	internal abstract class XRefBrowsableBase : IBrowsable, IBrowsableTypeInfo, IWorkingContextProvider
	{
		public abstract string TypeName { get; }
		private readonly ICoreObject m_ControllerTarget;
		private readonly ICoreObject m_RootObject;


		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="rootObject">CoreObject of the active XRef-Browsable.</param>
		/// <exception cref="ArgumentNullException">Raised if parameter rootObject is null.</exception>
		/// <exception cref="IECPL_XRefException">Raised if controller target of CoreObjectrootObject is null.</exception>
		public XRefBrowsableBase(ICoreObject rootObject)
		{
			// The null check must come before GetTarget, which is called on rootObject.
			if (rootObject == null)
				throw new ArgumentNullException("rootObject");

			m_RootObject = rootObject;

			m_ControllerTarget = rootObject.GetTarget();
			// A root without a controller target is refused, so every node holds a non-null
			// target.
			if(m_ControllerTarget == null)
				throw new IECPL_XRefException("Controller target of CoreObjectrootObject must not be null!");
		}

		public IBrowsableTypeInfo GetBrowsableType()
		{
			// The node serves as its own type information.
			return this;
		}

		public virtual IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
		{
			return null;
		}

		public ICoreObject RootObject
		{
			get { return m_RootObject; }
		}

		public ICoreObject ControllerTarget
		{
			get { return m_ControllerTarget; }
		}

		/// <summary>
		/// Deletion state follows the root object.
		/// </summary>
		public bool IsDeleted => m_RootObject.IsDeleted;

		public bool IsLink => false;


		public bool SupportsMultiRelationQuery => false;


		public IBrowsableTypeInfo[] GetBaseTypes()
		{
			return null;
		}

		public virtual ImageResource GetIcon()
		{
			return null;
		}

		public MultiLanguageString GetLocalizedAttributeName(string attributeName)
		{
			return null;
		}

		public MultiLanguageString GetLocalizedTypeName(bool plural)
		{
			return null;
		}

		public string GetNameOfNameAttribute()
		{
			// Matches the "Name" key that the subclasses' property containers serve.
			return "Name";
		}

		public IWorkingContext WorkingContext
		{
			// Fetched from the root's IWorkingContextProvider service on each access, with no null
			// check on that service.
			get { return RootObject.GetService<IWorkingContextProvider>().WorkingContext; }
		}

		public virtual object GetService(Type serviceType)
		{
			// Only IWorkingContextProvider is answered here; subclasses check their own service
			// types before calling this method.
			if (serviceType == typeof(IWorkingContextProvider))
			{
				return this;
			}

			return null;
		}
	}
}
