// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.ObjectFrame.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.ObjectFrame
{
    public enum EnvironmentType { Offline, Online, ReferenceLib, ProjectLib, GlobalLib }

    /// <summary>A DLC: a plug-in attached to a working context.</summary>
    public interface IDlc
    {
        IWorkingContext WorkingContext { get; }
    }

    /// <summary>The context an object lives in; it is the DLC of its working context.</summary>
    public interface ICoreContext : IDlc
    {
        EnvironmentType EnvironmentType { get; }
        string DefaultLanguage { get; }
    }

    /// <summary>An object of the host's object model.</summary>
    public interface ICoreObject : IServiceProvider
    {
        string TypeName { get; }
        string Name { get; }
        ICoreContext Context { get; }
        ICoreObject Parent { get; }
        IEnumerable<ICoreObject> Children { get; }
        bool IsDeleted { get; }
        bool IsDeleting { get; }
        /// <summary>True for a reference to an object of another project.</summary>
        bool IsTRef { get; }
        bool IsReadOnly { get; }
        T GetAttributeSet<T>() where T : class;
        object GetAttributeSet(Type type);
        object GetAttributeSet(Type type, bool throwIfMissing);
        ICoreObject GetLinkedObject(string relation);
        /// <summary>The linked object; with <see cref="GetLinkedObjectsFlags.RecursiveUp"/> the first one found on the object or its parents.</summary>
        ICoreObject GetLinkedObject(string relation, GetLinkedObjectsFlags flags);
        IEnumerable<ICoreObject> EnumerateLinkedObjects(string relation);
        IObjectTypeInfo GetObjectType();
        bool IsTypeOf(Type type);
        bool IsTypeOf(string typeName);
        /// <summary>The controller target the object belongs to ("Target" link up the parents, else the topmost parent).</summary>
        ICoreObject GetTarget();
        ICoreObject GetParent();
        IWorkingContext GetWorkingContext();
        object GetCoreService(Type serviceType);
    }

    [Flags]
    public enum GetLinkedObjectsFlags
    {
        None = 0, OneOnly = 1, RecursiveUp = 2, UseSubstitute = 4, DoNotLinkTraceDependencies = 8, EndObjectWithCoreReference = 16,
        EndObjectNotLocked = 32, IgnoreDeleted = 64, IgnoreNotFollowed = 128
    }

    /// <summary>The model type of an object.</summary>
    public interface IObjectTypeInfo
    {
        string FullName { get; }
        string Name { get; }
    }

    public class ObjectTypeInfo : IObjectTypeInfo
    {
        public ObjectTypeInfo(string fullName) { FullName = fullName ?? string.Empty; }
        public string FullName { get; }
        public string Name => FullName.Substring(FullName.LastIndexOf('.') + 1);
        public override string ToString() => FullName;
    }

    /// <summary>Common attributes of every object.</summary>
    public interface ICoreAttributes
    {
        string Name { get; }
        bool IsReadOnly { get; }
        Siemens.Welrator.PlcLanguages.Toolbox.eKnowHowProtectionType Protection { get; }
        CoreTextAttribute Comment { get; }
    }

    /// <summary>Attributes read by name.</summary>
    public interface IGenericAttributeSet
    {
        object GetAttribute(string name);
    }

    public class CoreAttributes : ICoreAttributes, IGenericAttributeSet
    {
        public string Name { get; set; }
        public bool IsReadOnly { get; set; }
        public Siemens.Welrator.PlcLanguages.Toolbox.eKnowHowProtectionType Protection { get; set; }
        public CoreTextAttribute Comment { get; set; }
        public string Subtype { get; set; }
        public bool IsFailsafe { get; set; }
        public object GetAttribute(string name) => GetType().GetProperty(name)?.GetValue(this);
    }

    /// <summary>A text per language.</summary>
    public interface ICoreText
    {
        string this[string language] { get; }
    }

    public class CoreTextAttribute : ICoreText
    {
        private readonly Dictionary<string, string> m_Texts = new Dictionary<string, string>();
        public CoreTextAttribute() { }
        public CoreTextAttribute(string language, string text) { m_Texts[language] = text; }
        public string this[string language]
        {
            get => language != null && m_Texts.TryGetValue(language, out var text) ? text : null;
            set => m_Texts[language] = value;
        }
    }

    public static class CoreAttributesExtensions
    {
        /// <summary>The object's <see cref="ICoreAttributes"/>; the stand-in makes them from the name when none are set.</summary>
        public static ICoreAttributes GetCoreAttributes(this ICoreObject coreObject) =>
            coreObject.GetAttributeSet<ICoreAttributes>() ?? new CoreAttributes { Name = coreObject.Name };
    }

    /// <summary>Marks a DLC class with the id it is loaded under.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ExportDlcAttribute : Attribute
    {
        public ExportDlcAttribute(string id) { Id = id; }
        public string Id { get; }
    }

    [Flags]
    public enum TrimDlcInstantiationFlags { None = 0, StaticConstructors = 1, ExportAttributes = 2, ImportDlcViaInterface = 4 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TrimDlcInstantiationAttribute : Attribute
    {
        public TrimDlcInstantiationAttribute(TrimDlcInstantiationFlags flags) { Flags = flags; }
        public TrimDlcInstantiationFlags Flags { get; }
    }

    /// <summary>The stand-in's one object class: type name, attribute sets, named links, parent, services.</summary>
    public class CoreObject : ICoreObject, IBrowsable, IBrowsableTypeInfo
    {
        private readonly Dictionary<Type, object> m_AttributeSets = new Dictionary<Type, object>();
        private readonly Dictionary<Type, object> m_Services = new Dictionary<Type, object>();
        private readonly Dictionary<string, List<ICoreObject>> m_Links = new Dictionary<string, List<ICoreObject>>();
        private readonly List<ICoreObject> m_Children = new List<ICoreObject>();
        private ICoreContext m_Context;

        public CoreObject(string typeName, string name, CoreObject parent = null, ICoreContext context = null)
        {
            TypeName = typeName;
            Name = name;
            Parent = parent;
            m_Context = context;
            parent?.m_Children.Add(this);
        }

        public string TypeName { get; }
        public string Name { get; set; }
        public ICoreObject Parent { get; private set; }
        public IEnumerable<ICoreObject> Children => m_Children;
        public ICoreContext Context => m_Context ?? Parent?.Context;
        public bool IsDeleted { get; set; }
        public bool IsDeleting { get; set; }
        public bool IsTRef { get; set; }
        public bool IsReadOnly => GetAttributeSet<ICoreAttributes>()?.IsReadOnly ?? false;
        public bool IsLink => false;
        public bool SupportsMultiRelationQuery => false;

        /// <summary>Stores an attribute set, keyed by its interface type.</summary>
        public CoreObject With<T>(T attributeSet) where T : class { m_AttributeSets[typeof(T)] = attributeSet; return this; }
        public T GetAttributeSet<T>() where T : class => (T)GetAttributeSet(typeof(T));
        public object GetAttributeSet(Type type) => m_AttributeSets.TryGetValue(type, out var set) ? set
            : type == typeof(ICoreAttributes) ? new CoreAttributes { Name = Name } : null;
        public object GetAttributeSet(Type type, bool throwIfMissing) =>
            GetAttributeSet(type) ?? (throwIfMissing ? throw new InvalidOperationException("No attribute set " + type.Name + ".") : null);
        public IObjectTypeInfo GetObjectType() => new ObjectTypeInfo(TypeName);
        public bool IsTypeOf(Type type) => type != null && IsTypeOf(type.FullName);
        public bool IsTypeOf(string typeName) => TypeName == typeName;
        public ICoreObject GetParent() => Parent;
        public IWorkingContext GetWorkingContext() => Context?.WorkingContext;
        public object GetCoreService(Type serviceType) => GetService(serviceType);
        public ICoreObject GetTarget()
        {
            ICoreObject top = this;
            for (ICoreObject o = this; o != null; top = o, o = o.Parent)
                if (o.GetLinkedObject("Target") is ICoreObject target)
                    return target;
            return top == this ? null : top;
        }

        /// <summary>Registers a service that GetService hands out.</summary>
        public CoreObject AddService<T>(T service) where T : class { m_Services[typeof(T)] = service; return this; }
        public virtual object GetService(Type serviceType)
        {
            if (m_Services.TryGetValue(serviceType, out var service))
                return service;
            if (serviceType.IsInstanceOfType(this))
                return this;
            if (serviceType == typeof(IWorkingContextProvider) && Context != null)
                return new WorkingContextProvider(Context.WorkingContext);
            return null;
        }

        public void Link(string relation, ICoreObject target)
        {
            if (!m_Links.TryGetValue(relation, out var list))
                m_Links[relation] = list = new List<ICoreObject>();
            list.Add(target);
        }
        public void Unlink(string relation, ICoreObject target) { if (m_Links.TryGetValue(relation, out var list)) list.Remove(target); }
        public ICoreObject GetLinkedObject(string relation) => EnumerateLinkedObjects(relation).FirstOrDefault();
        public ICoreObject GetLinkedObject(string relation, GetLinkedObjectsFlags flags) =>
            relation == "Target" ? GetTarget() : (flags & GetLinkedObjectsFlags.RecursiveUp) != 0
                ? GetLinkedObject(relation) ?? Parent?.GetLinkedObject(relation, flags) : GetLinkedObject(relation);
        public IEnumerable<ICoreObject> EnumerateLinkedObjects(string relation) =>
            m_Links.TryGetValue(relation, out var list) ? list.ToList() : Enumerable.Empty<ICoreObject>();

        public void Delete()
        {
            IsDeleted = true;
            (Parent as CoreObject)?.m_Children.Remove(this);
        }

        public IBrowsableTypeInfo GetBrowsableType() => this;
        public IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter,
            string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior) => null;
        public IBrowsableTypeInfo[] GetBaseTypes() => null;
        /// <summary>The icon of the object's type, if the model gives one.</summary>
        public ImageResource Icon { get; set; }
        /// <summary>The display name of the object's type (e.g. "FB"), if the model gives one.</summary>
        public string TypeDisplayName { get; set; }
        public ImageResource GetIcon() => Icon;
        public MultiLanguageString GetLocalizedAttributeName(string attributeName) => null;
        public MultiLanguageString GetLocalizedTypeName(bool plural) => TypeDisplayName == null ? null : new MultiLanguageString(TypeDisplayName);
        public string GetNameOfNameAttribute() => "Name";

        public override string ToString() => Name;

        private sealed class WorkingContextProvider : IWorkingContextProvider
        {
            public WorkingContextProvider(IWorkingContext workingContext) { WorkingContext = workingContext; }
            public IWorkingContext WorkingContext { get; }
        }
    }
}
