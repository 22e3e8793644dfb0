using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation._LocationNavigator;
using Siemens.Welrator.Lang.CrossReference.Utilities;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable;
using System;
namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation
{
    

    /// <summary>
    /// This is the detailedinformation class for plctags.
    /// </summary>
    internal sealed class PlcTagDetailedDisplayInformation : PlcTagDisplayInformation, IDetailedDisplayInformation, IReferenceInfoProvider
    {
        /// <summary>
        /// Detailed entry for a PLC tag usage. The text holds only the unit, the tag name and the
        /// usage, with no access parts.
        /// </summary>
        private readonly IXRefHierarchyObject m_HierarchyObject;
        private readonly ILocationNavigator m_StandardLocationNavigator;
        private ReferenceInfo m_ReferenceInfo;

        public PlcTagDetailedDisplayInformation(IWorkingContext workingContext, IXRefHierarchyObject hierarchyObject, ReferenceInfo referenceInfo)
            : base(workingContext, hierarchyObject)
        {
            // The relation is stored without a check, so GetXRefRelationType returns whatever the
            // caller passed in.
            m_ReferenceInfo = referenceInfo;
            m_HierarchyObject = hierarchyObject;
            // The navigator opens the tag object itself, with no network or element position.
            m_StandardLocationNavigator = new StandardLocationNavigator(workingContext.DlcManager, hierarchyObject.GetPrimaryObject());
        }

        /// <summary>
        /// Returns a textual description of the result.
        /// </summary>
        /// <returns>A text that represents the result.</returns>
        public MultilingualText GetDetailedLocationDescription()
        {
            var tag = m_HierarchyObject.GetPrimaryObject();
            var builder = new XRefStringBuilder("@", Separator.Unit, Separator.Path, "^", Separator.Usage);

            var unitName = BrowsableHelper.TryGetUnitName(tag);
            // Only a null unit name is skipped. An empty one is still passed to the builder.
            if (unitName != null)
            {
                builder.SetUnitName(unitName, XRefStringBuilder.Quote.OnSpecialCharacter);
            }

            var name = tag.GetName();

            // The root is quoted only when the tag name contains special characters.
            builder.SetRootName(name, XRefStringBuilder.Quote.OnSpecialCharacter);

            builder.SetUsageKind(m_ReferenceInfo.Usage);

            //// nothing more to add for PlcTags

            return builder.ToMultilingualText();
        }

        /// <summary>
        /// Returns a detailed information for the result.
        /// </summary>
        /// <returns>A location navigator for detailed information of the results.</returns>
        public ILocationNavigator GetDetailedLocationProvider()
        {
            return m_StandardLocationNavigator;
        }

        /// <summary>
        /// Returns the access for the result.
        /// </summary>
        /// <returns>A text about how the result is used.</returns>
        public MultilingualText GetAccess()
        {
            // Tags report no access kind. GetMoreDetail is likewise always empty.
            return "";
        }

        /// <summary>
        /// Returns more detail information for the result.
        /// </summary>
        /// <returns>Additional information about the result.</returns>
        public MultilingualText GetMoreDetail()
        {
            return "";
        }

        /// <summary>
        /// Returns the state for the result.
        /// </summary>
        /// <returns>Current state of the result,i.e Unchanged, modified, deleted etc.</returns>
        public XRefObjectState GetState(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referencedObject, ReferenceInfo referenceInfo)
        {
            return XRefObjectState.Default;
        }

        public object GetService(Type serviceType)
        {
            // Only IReferenceInfoProvider is served, as this instance. Every other service type
            // gives null.
            if (serviceType == typeof(IReferenceInfoProvider))
                return this;
            return null;
        }

        /// <summary>
        /// Returns the usagekind about how the result's tag is used.
        /// </summary>
        /// <returns>Access used for the result.</returns>
        public UsageKind GetUsageKind()
        {
            return m_ReferenceInfo.Usage;
        }

        public XRefRelationType GetXRefRelationType()
        {
            return m_ReferenceInfo.Relation;
        }
    }
}
