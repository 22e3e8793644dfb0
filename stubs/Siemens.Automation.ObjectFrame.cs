// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.ObjectFrame.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame.Meta;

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
        IMetaInfo Meta { get; }
    }

    /// <summary>How linked objects are looked up.</summary>
    [Flags]
    public enum GetLinkedObjectsFlags
    {
        None = 0,
        RecursiveUp = 1,
        OneOnly = 2,
        UseSubstitute = 4,
        DoNotLinkTraceDependencies = 8,
        EndObjectWithCoreReference = 16,
        EndObjectNotLocked = 32,
        IgnoreDeleted = 64,
        IgnoreNotFollowed = 128
    }

    /// <summary>Identifies a relation of the object model by name.</summary>
    public struct RelationId : IEquatable<RelationId>
    {
        public RelationId(string name) { Name = name; }
        public string Name { get; }
        public bool Equals(RelationId other) => other.Name == Name;
        public override bool Equals(object obj) => obj is RelationId other && Equals(other);
        public override int GetHashCode() => Name?.GetHashCode() ?? 0;
        public override string ToString() => Name;
        public static implicit operator string(RelationId relation) => relation.Name;
    }

    /// <summary>Objects the object model hands out; disposing releases them.</summary>
    public interface ICoreObjectCollection : IReadOnlyCollection<ICoreObject>, IDisposable
    {
        ICoreObject[] ToArray();
    }

    /// <summary>A list of objects that a query gave.</summary>
    public class CoreObjectCollection : List<ICoreObject>, ICoreObjectCollection
    {
        public CoreObjectCollection(IEnumerable<ICoreObject> objects) : base(objects) { }
        public void Dispose() { }
    }

    /// <summary>A text in the languages of the project.</summary>
    public interface ICoreText
    {
        string this[string language] { get; }
    }

    /// <summary>A text attribute of an object; the stand-in keeps one text for every language.</summary>
    public class CoreTextAttribute : ICoreText
    {
        public CoreTextAttribute(string text) { Text = text; }
        public string Text { get; }
        public string this[string language] => Text;
        public override string ToString() => Text;
    }

    /// <summary>An object of the host's object model.</summary>
    public interface ICoreObject : IServiceProvider
    {
        Guid Id { get; }
        bool IsTRef { get; }
        bool IsReadOnly { get; }
        IObjectTypeInfo GetObjectType();
        bool IsTypeOf(string typeName);
        bool IsTypeOf(Type type);
        object GetAttributeSet(Type type, bool mustExist);
        ICoreObject GetLinkedObject(string relation, GetLinkedObjectsFlags flags);
        IEnumerable<ICoreObject> TryGetLinkedObjects(RelationId relation);
        ICoreObjectCollection GetLinkedObjects(RelationId relation);
        IEnumerable<ICoreObject> EnumerateLinkedObjects(RelationId relation, bool recursive);
        object GetCoreService(Type serviceType);
        T GetService<T>() where T : class;
        T AccessService<T>() where T : class;
        string TypeName { get; }
        string Name { get; }
        ICoreContext Context { get; }
        ICoreObject Parent { get; }
        IEnumerable<ICoreObject> Children { get; }
        bool IsDeleted { get; }
        bool IsDeleting { get; }
        T GetAttributeSet<T>() where T : class;
        object GetAttributeSet(Type type);
        object TryGetAttributeSet(Type type);
        ICoreObject GetLinkedObject(string relation);
        IEnumerable<ICoreObject> EnumerateLinkedObjects(string relation);
    }

    /// <summary>Attributes read by name.</summary>
    public interface IGenericAttributeSet
    {
        object GetAttribute(string name);
    }

    /// <summary>Common attributes of every object.</summary>
    public interface ICoreAttributes
    {
        string Name { get; }
        string Subtype { get; }
        CoreTextAttribute Comment { get; }
        bool IsReadOnly { get; }
        Siemens.Welrator.PlcLanguages.Toolbox.eKnowHowProtectionType Protection { get; }
    }

    public class CoreAttributes : ICoreAttributes, IGenericAttributeSet
    {
        public object GetAttribute(string name) => GetType().GetProperty(name)?.GetValue(this);
        public string Name { get; set; }
        public string Subtype { get; set; }
        public CoreTextAttribute Comment { get; set; }
        public bool IsReadOnly { get; set; }
        public Siemens.Welrator.PlcLanguages.Toolbox.eKnowHowProtectionType Protection { get; set; }
    }

    public static class CoreAttributesExtensions
    {
        /// <summary>The object's <see cref="ICoreAttributes"/>; the stand-in makes them from the name when none are set.</summary>
        public static ICoreAttributes GetCoreAttributes(this ICoreObject coreObject) =>
            coreObject.GetAttributeSet<ICoreAttributes>() ?? new CoreAttributes { Name = coreObject.Name };
    }

    public static class CoreObjectFrameExtensions
    {
        /// <summary>The children of the object, their children and so on.</summary>
        public static IEnumerable<ICoreObject> Descendants(this ICoreObject coreObject) =>
            coreObject.Children.SelectMany(c => new[] { c }.Concat(c.Descendants()));

        /// <summary>The controller target the object belongs to: its own or its parents' "Target" link.</summary>
        public static ICoreObject GetTarget(this ICoreObject coreObject) =>
            coreObject?.GetLinkedObject("Target", GetLinkedObjectsFlags.RecursiveUp | GetLinkedObjectsFlags.OneOnly);

        /// <summary>The working context of the object's context.</summary>
        public static IWorkingContext GetWorkingContext(this ICoreObject coreObject) => coreObject?.Context?.WorkingContext;

        /// <summary>The parent of the object.</summary>
        public static ICoreObject GetParent(this ICoreObject coreObject) => coreObject?.Parent;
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
    public class CoreObject : ICoreObject, IBrowsable, IBrowsableTypeInfo, Siemens.Automation.DomainModel.StandardElements.IProgramBlocksFolder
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

        /// <summary>Relation from an object to the object it is derived from (a block to its instruction type).</summary>
        public const string IsDerivedFrom = "Siemens.Automation.ObjectFrame.CoreObject.IsDerivedFrom";

        public Guid Id { get; } = Guid.NewGuid();
        public bool IsTRef { get; set; }
        public bool IsReadOnly { get; set; }
        public string TypeName { get; }
        public string Name { get; set; }
        public ICoreObject Parent { get; private set; }
        IEnumerable<ICoreObject> ICoreObject.Children => m_Children;

        /// <summary>The relation from an object to its children.</summary>
        public const string Children = "Children";
        public ICoreContext Context => m_Context ?? Parent?.Context;
        public bool IsDeleted { get; set; }
        public bool IsDeleting { get; set; }

        /// <summary>Stores an attribute set, keyed by its interface type.</summary>
        public CoreObject With<T>(T attributeSet) where T : class { m_AttributeSets[typeof(T)] = attributeSet; return this; }
        public T GetAttributeSet<T>() where T : class => (T)GetAttributeSet(typeof(T));
        public object GetAttributeSet(Type type) =>
            m_AttributeSets.TryGetValue(type, out var set) ? set : type == typeof(ICoreAttributes) ? new CoreAttributes { Name = Name, IsReadOnly = IsReadOnly } : null;
        public object TryGetAttributeSet(Type type) => GetAttributeSet(type);
        public object GetAttributeSet(Type type, bool mustExist) =>
            GetAttributeSet(type) ?? (mustExist ? throw new InvalidOperationException(Name + " has no attribute set " + type.Name + ".") : (object)null);

        public IObjectTypeInfo GetObjectType() => new ObjectTypeInfo(TypeName);
        public bool IsTypeOf(string typeName) => ObjectTypeInfo.IsTypeOf(TypeName, typeName);
        public bool IsTypeOf(Type type) => type != null && IsTypeOf(type.FullName);
        public T GetService<T>() where T : class => GetService(typeof(T)) as T;
        public T AccessService<T>() where T : class => GetService<T>();
        public object GetCoreService(Type serviceType) => GetService(serviceType);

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
            if (serviceType == typeof(Siemens.Automation.Basics.DataBinding.IPropertyContainer))
                return Properties;
            return null;
        }

        /// <summary>The object's properties as the generic browser shows them (those the model sets).</summary>
        public Siemens.Automation.Basics.DataBinding.PropertyContainer Properties { get; } = new Siemens.Automation.Basics.DataBinding.PropertyContainer();

        public void Link(string relation, ICoreObject target)
        {
            if (!m_Links.TryGetValue(relation, out var list))
                m_Links[relation] = list = new List<ICoreObject>();
            list.Add(target);
        }
        public ICoreObject GetLinkedObject(string relation) => EnumerateLinkedObjects(relation).FirstOrDefault();

        /// <summary>The relation to the controller target; the parents' target is the object's own.</summary>
        public const string TargetRelation = "Target";

        /// <summary>The first object linked by <paramref name="relation"/>; with RecursiveUp (and always for the target) also the parents' links.</summary>
        public ICoreObject GetLinkedObject(string relation, GetLinkedObjectsFlags flags)
        {
            var linked = GetLinkedObject(relation);
            if (linked == null && ((flags & GetLinkedObjectsFlags.RecursiveUp) != 0 || relation == TargetRelation))
                linked = Parent?.GetLinkedObject(relation, flags);
            return linked;
        }

        public IEnumerable<ICoreObject> TryGetLinkedObjects(RelationId relation) => EnumerateLinkedObjects(relation.Name);
        public ICoreObjectCollection GetLinkedObjects(RelationId relation) => new CoreObjectCollection(EnumerateLinkedObjects(relation.Name));

        /// <summary>The objects of the relation ("Children" for the children) of the given type; a folder is asked so.</summary>
        public ICoreObjectCollection GetLinkedObjects(string relation, IObjectTypeInfo objectType, GetLinkedObjectsFlags flags)
        {
            var linked = relation == Children ? m_Children : EnumerateLinkedObjects(relation);
            return new CoreObjectCollection(linked.Where(o => (objectType == null || o.IsTypeOf(objectType.FullName))
                && ((flags & GetLinkedObjectsFlags.IgnoreDeleted) == 0 || !o.IsDeleted)));
        }
        public IEnumerable<ICoreObject> EnumerateLinkedObjects(RelationId relation, bool recursive) => EnumerateLinkedObjects(relation.Name);
        public IEnumerable<ICoreObject> EnumerateLinkedObjects(string relation) =>
            m_Links.TryGetValue(relation, out var list) ? list.ToList() : Enumerable.Empty<ICoreObject>();

        public IBrowsableTypeInfo GetBrowsableType() => this;
        /// <summary>The icon of the object's type, if the model gives one.</summary>
        public ImageResource Icon { get; set; }
        /// <summary>The display name of the object's type (e.g. "FB"), if the model gives one.</summary>
        public string TypeDisplayName { get; set; }
        public ImageResource GetIcon() => Icon;
        public MultiLanguageString GetLocalizedTypeName(bool plural) => TypeDisplayName == null ? null : new MultiLanguageString(TypeDisplayName);

        public override string ToString() => Name;

        private sealed class WorkingContextProvider : IWorkingContextProvider
        {
            public WorkingContextProvider(IWorkingContext workingContext) { WorkingContext = workingContext; }
            public IWorkingContext WorkingContext { get; }
        }
    }
}
