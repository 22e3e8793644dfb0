// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.Basics.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.Basics
{
    /// <summary>A text in the languages of the project; the stand-in has one language.</summary>
    public class MultilingualText
    {
        private readonly Func<string> m_Text;
        public MultilingualText(Func<string> text) { m_Text = text; }
        public override string ToString() => m_Text() ?? string.Empty;
        public static implicit operator MultilingualText(string text) => new MultilingualText(() => text ?? string.Empty);
    }

    /// <summary>Creates texts from strings or from the resources of a type.</summary>
    public static class MultilingualTextFactory
    {
        public static MultilingualText CreateStringBased(string text) => text;

        /// <summary>Looks the key up in the ResourceManager of <paramref name="resourceType"/> when read; a missing key gives empty text.</summary>
        public static MultilingualText CreateResourceBased(string key, Type resourceType) => new MultilingualText(() => Lookup(key, resourceType));

        public static MultilingualText Concat(MultilingualText first, MultilingualText second) =>
            new MultilingualText(() => first?.ToString() + second?.ToString());

        /// <summary>Looks the key up in the resources named <paramref name="typeFullName"/> of the assembly when read; missing resources give empty text.</summary>
        public static MultilingualText CreateResourceBased(string key, string assemblyFullName, string typeFullName) =>
            new MultilingualText(() => Lookup(key, assemblyFullName, typeFullName));

        internal static string Lookup(string key, string assemblyFullName, string typeFullName)
        {
            try
            {
                var assembly = Assembly.Load(new AssemblyName(assemblyFullName));
                var type = assembly.GetType(typeFullName);
                if (type != null && type.GetProperty("ResourceManager", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic) != null)
                    return Lookup(key, type);
                return new ResourceManager(typeFullName, assembly).GetString(key) ?? string.Empty;
            }
            catch (Exception e) when (e is MissingManifestResourceException || e is System.IO.IOException || e is ArgumentException)
            {
                return string.Empty;
            }
        }

        internal static string Lookup(string key, Type resourceType)
        {
            var property = resourceType?.GetProperty("ResourceManager", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            var manager = property?.GetValue(null) as ResourceManager;
            try
            {
                return manager?.GetString(key) ?? string.Empty;
            }
            catch (MissingManifestResourceException)
            {
                return string.Empty;
            }
        }
    }

    /// <summary>A display string; like <see cref="MultilingualText"/>, with one language.</summary>
    public class MultiLanguageString
    {
        private readonly Func<string> m_Text;
        public MultiLanguageString(string key, Type resourceType) { m_Text = () => MultilingualTextFactory.Lookup(key, resourceType); }
        public MultiLanguageString(string text) { m_Text = () => text ?? string.Empty; }
        private MultiLanguageString(Func<string> text) { m_Text = text; }
        public override string ToString() => m_Text() ?? string.Empty;

        /// <summary>True if the text is given.</summary>
        public bool IsValid => !string.IsNullOrEmpty(ToString());

        /// <summary>The text itself; the stand-in has no resource ids.</summary>
        public string UniqueId => ToString();
        public static implicit operator MultiLanguageString(string text) => new MultiLanguageString(() => text ?? string.Empty);
        public static MultiLanguageString operator +(MultiLanguageString first, MultiLanguageString second) =>
            new MultiLanguageString(() => first?.ToString() + second?.ToString());
        public static explicit operator MultiLanguageString(MultilingualText text) => text == null ? null : new MultiLanguageString(text.ToString);
    }

    /// <summary>An icon; nothing draws it here. Icons with the same name are equal.</summary>
    public class ImageResource
    {
        public ImageResource(string name) { Name = name; }
        public ImageResource(Type resourceType, string name) : this(name) { ResourceType = resourceType; }
        public ImageResource(object image) : this(image?.ToString()) { }
        public string Name { get; }
        public Type ResourceType { get; }
        public override bool Equals(object obj) => obj is ImageResource other && other.Name == Name;
        public override int GetHashCode() => Name?.GetHashCode() ?? 0;
        public override string ToString() => Name;
    }

    /// <summary>The host's common icons.</summary>
    public static class Icons
    {
    }

    public static class MultilingualTextExtensions
    {
        public static bool IsNotEmpty(this MultilingualText text) => !string.IsNullOrEmpty(text?.ToString());
    }

    /// <summary>Where a working context lives.</summary>
    public enum WorkingContextEnvironment { Project, LibraryElement }

    public static class ServiceProviderHelper
    {
        /// <summary>The object itself if it is a <typeparamref name="T"/>, else the service it provides.</summary>
        public static T AccessService<T>(object serviceProvider) where T : class =>
            serviceProvider as T ?? (serviceProvider as IServiceProvider)?.GetService(typeof(T)) as T;
    }

    public static class WorkingContextExtensions
    {
        /// <summary>A common service of the working context, loaded under its type's full name.</summary>
        public static T GetCommonService<T>(this IWorkingContext workingContext) where T : class =>
            workingContext?.DlcManager.Load(typeof(T).FullName) as T;
    }

    /// <summary>What the DLC manager knows of one loadable DLC.</summary>
    public interface IDlcMetaInfo
    {
        string ServiceId { get; }
    }

    public class DlcLoadFilter
    {
        public string[] InterfaceIds { get; set; }
    }

    /// <summary>Loads DLCs of a working context by id.</summary>
    public interface IDlcManager
    {
        object Load(string id);
        T LoadByDlcId<T>(string id) where T : class;
        T LoadByDlcId<T>(string id, bool mustExist) where T : class;
        IEnumerable<IDlcMetaInfo> FindDlcMetaInfos(DlcLoadFilter filter);
    }

    public interface IWorkingContext
    {
        IDlcManager DlcManager { get; }
        WorkingContextEnvironment WorkingContextEnvironment { get; }
    }

    public interface IWorkingContextProvider
    {
        IWorkingContext WorkingContext { get; }
    }

    /// <summary>Implemented by DLCs that the manager attaches to a working context.</summary>
    public interface IAttachableDlc
    {
        /// <summary>Attaches the DLC; false when it could not attach, and the manager refuses it.</summary>
        bool Attach(IWorkingContext workingContext);
        void PostAttach();
    }

    /// <summary>
    /// The stand-in's working context: its DLC manager creates one instance per id on first use, from a registered host
    /// service or from the class that carries <see cref="ExportDlcAttribute"/> with that id, and attaches it.
    /// </summary>
    public class WorkingContext : IWorkingContext, IDlcManager, ICoreContext
    {
        private readonly Dictionary<string, object> m_Instances = new Dictionary<string, object>();
        private static readonly Dictionary<string, Type> s_Exported = new Dictionary<string, Type>();

        /// <summary>
        /// The exported DLC classes are read once per assembly, for every working context; the host loads its plug-in
        /// assemblies, those beside the program, first.
        /// </summary>
        static WorkingContext()
        {
            AppDomain.CurrentDomain.AssemblyLoad += (s, e) => Scan(e.LoadedAssembly);
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                Scan(assembly);
            foreach (var file in System.IO.Directory.GetFiles(AppContext.BaseDirectory, "Siemens.*.dll"))
                Assembly.Load(AssemblyName.GetAssemblyName(file));
        }

        public WorkingContext()
        {
            RegisterHostServices();
        }

        /// <summary>The host's own services, under the ids its DLCs use.</summary>
        private void RegisterHostServices()
        {
            var addressService = new Siemens.Automation.DomainServices.AddressService();
            Register(Siemens.Welrator.PlcLanguages.Utilities.DlcIds.Iecpl.BlockLogic.BlockService, new Siemens.Welrator.PlcLanguages.BlockLogic.BlockService());
            Register(Siemens.Welrator.PlcLanguages.Utilities.DlcIds.Platform.DomainServices.AddressService, addressService);
            Register(Siemens.Welrator.PlcLanguages.Utilities.DlcIds.Platform.DomainServices.AddressFinder, addressService);
            Register("PlcLanguages.IdentManager.GlobalNotificationService", new Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.GlobalIdentNotificationService());
            Register(typeof(Siemens.Automation.DomainServices.ITagService).FullName, new Siemens.Automation.DomainServices.RootTagService());
        }

        private static bool TryGetExported(string id, out Type type)
        {
            lock (s_Exported)
                return s_Exported.TryGetValue(id, out type);
        }

        private static void Scan(Assembly assembly)
        {
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            foreach (var type in types)
                foreach (ExportDlcAttribute export in type.GetCustomAttributes(typeof(ExportDlcAttribute), false))
                    lock (s_Exported)
                        s_Exported[export.Id] = type;
        }

        public IDlcManager DlcManager => this;
        IWorkingContext IDlc.WorkingContext => this;
        public EnvironmentType EnvironmentType { get; set; } = EnvironmentType.Offline;
        public Siemens.Automation.ObjectFrame.Meta.IMetaInfo Meta { get; } = new Siemens.Automation.ObjectFrame.Meta.MetaInfo();
        public string DefaultLanguage { get; set; } = "en-US";
        public WorkingContextEnvironment WorkingContextEnvironment { get; set; } = WorkingContextEnvironment.Project;

        /// <summary>Registers a host service under an id.</summary>
        public void Register(string id, object service) => m_Instances[id] = service;

        public object Load(string id)
        {
            if (m_Instances.TryGetValue(id, out var instance))
                return instance;
            if (TryGetExported(id, out var type))
                instance = Activator.CreateInstance(type, true);
            else
                return null;
            m_Instances[id] = instance;
            if (instance is IAttachableDlc dlc)
            {
                if (!dlc.Attach(this))
                {
                    m_Instances.Remove(id);
                    return null;
                }
                dlc.PostAttach();
            }
            return instance;
        }

        public T LoadByDlcId<T>(string id) where T : class => LoadByDlcId<T>(id, true);

        public T LoadByDlcId<T>(string id, bool mustExist) where T : class
        {
            var result = Load(id) as T;
            if (result == null && mustExist)
                throw new InvalidOperationException("No DLC '" + id + "' of type " + typeof(T).Name + ".");
            return result;
        }

        /// <summary>The DLCs (exported classes and registered services) that implement one of the interfaces named in the filter.</summary>
        public IEnumerable<IDlcMetaInfo> FindDlcMetaInfos(DlcLoadFilter filter)
        {
            var ids = new HashSet<string>(filter?.InterfaceIds ?? new string[0]);
            List<KeyValuePair<string, Type>> exported;
            lock (s_Exported)
                exported = s_Exported.ToList();
            return exported.Select(e => (e.Key, Type: e.Value))
                .Concat(m_Instances.Where(e => e.Value != null).Select(e => (e.Key, Type: e.Value.GetType())))
                .Where(e => e.Type.GetInterfaces().Any(i => ids.Contains(i.Name)))
                .Select(e => e.Key).Distinct()
                .Select(id => (IDlcMetaInfo)new DlcMetaInfo(id)).ToList();
        }

        private sealed class DlcMetaInfo : IDlcMetaInfo
        {
            public DlcMetaInfo(string serviceId) { ServiceId = serviceId; }
            public string ServiceId { get; }
        }
    }

    public static class ServiceProviderExtensions
    {
        /// <summary>The service of type T, or the object itself when it is one.</summary>
        public static T AccessService<T>(this object provider) where T : class =>
            provider as T ?? (provider as IServiceProvider)?.GetService(typeof(T)) as T;
    }
}
