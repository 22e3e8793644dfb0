// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.Basics.Browsing.
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics;

namespace Siemens.Automation.Basics.Browsing
{
    public enum BrowsableCollectionBehavior { Default, None = Default }

    public interface IBrowsingFilter { }

    public interface IBrowsingSorter { }

    public interface IBrowsableCollection : IEnumerable<IBrowsable>
    {
        int Count { get; }
    }

    /// <summary>Browsables in the order added.</summary>
    public class BrowsableCollection : IBrowsableCollection
    {
        private readonly List<IBrowsable> m_Items = new List<IBrowsable>();
        public BrowsableCollection(BrowsableCollectionBehavior behavior) { Behavior = behavior; }
        public BrowsableCollectionBehavior Behavior { get; }
        public int Count => m_Items.Count;
        public void Add(IBrowsable browsable) => m_Items.Add(browsable);
        public IEnumerator<IBrowsable> GetEnumerator() => m_Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A browsable that stands for another one and shows that one's type.</summary>
    public interface ITextualReference
    {
        IBrowsableTypeInfo GetSubstituteBrowsableType();
    }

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
}
