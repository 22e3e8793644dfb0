// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.Basics.Browsing.
using System;
using Siemens.Automation.Basics;

namespace Siemens.Automation.Basics.Browsing
{
    public enum BrowsableCollectionBehavior { Default, None = Default }

    public interface IBrowsingFilter { }

    public interface IBrowsingSorter { }

    public interface IBrowsableCollection : System.Collections.Generic.IEnumerable<IBrowsable> { }

    /// <summary>A list of browsables.</summary>
    public class BrowsableCollection : IBrowsableCollection
    {
        private readonly System.Collections.Generic.List<IBrowsable> m_Items = new System.Collections.Generic.List<IBrowsable>();
        public BrowsableCollection(BrowsableCollectionBehavior behavior) { Behavior = behavior; }
        public BrowsableCollectionBehavior Behavior { get; }
        public int Count => m_Items.Count;
        public void Add(IBrowsable browsable) => m_Items.Add(browsable);
        public System.Collections.Generic.IEnumerator<IBrowsable> GetEnumerator() => m_Items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A browsable that stands for another object and shows that object's type.</summary>
    public interface ITextualReference
    {
        IBrowsableTypeInfo GetSubstituteBrowsableType();
    }

    /// <summary>The type of a browsable object.</summary>
    public interface IBrowsableTypeInfo
    {
        string TypeName { get; }
        ImageResource GetIcon();
        MultiLanguageString GetLocalizedTypeName(bool plural);
    }

    /// <summary>An object the generic browser shows.</summary>
    public interface IBrowsable : IServiceProvider
    {
        IBrowsableTypeInfo GetBrowsableType();
    }
}
