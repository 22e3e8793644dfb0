// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.XRef.ExtensionContract.XRefSupport.
using System;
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

    public enum XRefOptimization { None, PreventParentResolving, ProvidesFilterData }

    /// <summary>Tells the XRef host which work it may skip for a support or resolver.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class XRefOptimizeAttribute : Attribute
    {
        public XRefOptimizeAttribute(XRefOptimization optimization) { Optimization = optimization; }
        public XRefOptimization Optimization { get; }
    }
}
