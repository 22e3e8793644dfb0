// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.XRef.ExtensionContract.XRefSupport.
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;

namespace Siemens.Automation.XRef.ExtensionContract.XRefSupport
{
    public enum FilterMatch { Equal, FilteredEqual, NotEqual }

    /// <summary>Matches the array-index filter data of two hierarchy objects.</summary>
    public interface IXRefArrayIndexMatching
    {
        FilterMatch IsIndexFilterMatching(IXRefHierarchyObject searchObject, IXRefHierarchyObject matchingCandidate);
    }

    /// <summary>Decides whether a relation is shown.</summary>
    public interface IXRefResultMatching
    {
        bool IsRelationMatching(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referencedObject, ReferenceInfo referenceInfo);
    }

    /// <summary>Turns browsables into hierarchy objects and hierarchy objects into what the XRef view shows.</summary>
    public interface IXRefSupport
    {
        IXRefHierarchyObject GetXRefHierarchyObject(IBrowsable browsable);
        IDisplayInformation GetDisplayInformation(IXRefHierarchyObject hierarchyObject);
        IDetailedDisplayInformation GetDisplayInformation(IXRefHierarchyObject source, ReferenceInfo sourceDetails);
    }

    /// <summary>Tells whether a support handles a browsable.</summary>
    public interface IXRefSupportChecker
    {
        bool IsTypeSupported(IBrowsable browsable);
    }

    /// <summary>Creates the supports of a component and finds the one for a browsable or object type.</summary>
    public interface IXRefSupportFactory
    {
        IEnumerable<IXRefSupport> CreateXRefSupports();
        IXRefSupport GetHandlingXRefSupport(IBrowsable browsable);
        IXRefSupport GetHandlingXRefSupport(XRefObjectType xrefObjectType);
    }

    /// <summary>The attributes the XRef view filters by.</summary>
    public enum FilterableAttribute { ReferenceType, ReferenceAccessType }

    /// <summary>The role of the object a filter attribute is asked for.</summary>
    public enum XRefRuleApplicationPoint { FilterableObject, Net }

    /// <summary>A filter value with its display text.</summary>
    public class DefaultValue<T>
    {
        public DefaultValue(T value, MultilingualText displayText) { Value = value; DisplayText = displayText; }
        public T Value { get; }
        public MultilingualText DisplayText { get; }
        public override string ToString() => Value + ": " + DisplayText;
    }

    /// <summary>Gives filter attribute values and their defaults.</summary>
    public interface IXRefFilteringSupport
    {
        bool TryGetFilteringAttribute<T>(FilterableAttribute attribute, XRefRuleApplicationPoint objectRole, IDisplayInformation affectedObject, out T value);
        bool TryGetDefaultValues<T>(FilterableAttribute attribute, ICoreObject scopeObject, out IReadOnlyList<DefaultValue<T>> values);
    }
}
