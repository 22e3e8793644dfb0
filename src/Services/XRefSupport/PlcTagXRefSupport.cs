/*
 * Builds cross-reference display information for PLC tags and is bound by its attributes to the
 * IecplPlcTag object type and the EAMTZTagData browsable type. Both overloads wrap the working
 * context and the given hierarchy object in tag-specific display types.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation;
using Siemens.Welrator.Lang.CrossReference.XRefSupport;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

namespace Siemens.Welrator.Lang.CrossReference
{
    [XRefObjectTypeMapping("IecplPlcTag", typeof(SPLXRefObjectType))]
    [BrowsableTypeMapping("Siemens.Automation.DomainModel.EAMTZTagData")]
    internal class PlcTagXRefSupport : XRefSupportBase
    {
        public PlcTagXRefSupport(IWorkingContext workingContext)
            : base(workingContext)
        {
        }

        /// <summary>
        /// Passes source and sourceDetails straight to PlcTagDetailedDisplayInformation together
        /// with the working context.
        /// </summary>
        public override IDetailedDisplayInformation GetDisplayInformation(IXRefHierarchyObject source, ReferenceInfo sourceDetails)
        {
            return new PlcTagDetailedDisplayInformation(WorkingContext, source, sourceDetails);
        }

        public override IDisplayInformation GetDisplayInformation(IXRefHierarchyObject destination)
        {
            if (destination == null)
            {
                throw new ArgumentNullException("destination");
            }

            return new PlcTagDisplayInformation(WorkingContext, destination);
        }
    }
}
