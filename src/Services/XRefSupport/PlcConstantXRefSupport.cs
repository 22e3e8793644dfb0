/*
 * Gives PLC constant tags cross-reference display information by reusing PlcTagDisplayInformation,
 * the same display type PlcTagXRefSupport returns for plain tags. The attributes bind it to the
 * IecplPlcConstant object type and the WelratorConstantTagData browsable type.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.Lang.CrossReference.XRefSupport;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

namespace Siemens.Welrator.Lang.CrossReference
{
    [XRefObjectTypeMapping("IecplPlcConstant", typeof(SPLXRefObjectType))]
    [BrowsableTypeMapping("Siemens.Automation.DomainModel.WelratorConstantTagData")]
    internal class PlcConstantXRefSupport : XRefSupportBase
    {
        public PlcConstantXRefSupport(IWorkingContext workingContext)
            : base(workingContext)
        {
        }

        /// <summary>
        /// Only this single-argument overload is overridden here; a null destination throws before
        /// any display object is built.
        /// </summary>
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
