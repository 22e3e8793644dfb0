// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.Basics.Browsing.
using System;
using Siemens.Automation.Basics;

namespace Siemens.Automation.Basics.Browsing
{
    public enum BrowsableCollectionBehavior { Default }

    public interface IBrowsingFilter { }

    public interface IBrowsingSorter { }

    public interface IBrowsableCollection { }

    /// <summary>The type of a browsable object.</summary>
    public interface IBrowsableTypeInfo
    {
        string TypeName { get; }
        IBrowsableTypeInfo[] GetBaseTypes();
        ImageResource GetIcon();
        MultiLanguageString GetLocalizedAttributeName(string attributeName);
        MultiLanguageString GetLocalizedTypeName(bool plural);
        string GetNameOfNameAttribute();
    }

    /// <summary>An object the generic browser shows.</summary>
    public interface IBrowsable : IServiceProvider
    {
        IBrowsableTypeInfo GetBrowsableType();
        IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter,
            string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior);
        bool IsDeleted { get; }
        bool IsLink { get; }
        bool SupportsMultiRelationQuery { get; }
    }

    public static class BrowsableExtensions
    {
        /// <summary>The service of type T of the browsable, or null.</summary>
        public static T GetService<T>(this IBrowsable browsable) where T : class => browsable?.GetService(typeof(T)) as T;
    }
}
