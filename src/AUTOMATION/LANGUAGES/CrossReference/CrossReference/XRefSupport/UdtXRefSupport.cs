using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using System;

namespace Siemens.Welrator.Lang.CrossReference.XRefSupport
{
    /// <summary>
    /// UDT XRef Support class.
    /// </summary>
    [XRefObjectTypeMapping("IecplUserDataType", typeof(SPLXRefObjectType))]
    [BrowsableTypeMapping("Siemens.Welrator.Lang.Model.Blocks.UserTypeData")]
    internal class UdtXRefSupport : XRefSupportBase, IXRefSupportChecker
    {
        /// <summary>
        /// Validates the input parameter and initializes the <see cref="WorkingContext" /> for the member. It will support the working context should be not null.
        /// </summary>
        /// <param name="workingContext">The working context. from which the dlc service can load the service.</param>
        /// <exception cref="ArgumentNullException">if <paramref name="workingContext" /> is null.</exception>
        public UdtXRefSupport(IWorkingContext workingContext) : base(workingContext)
        {
        }

        /// <inheritdoc/>
        public override IDetailedDisplayInformation GetDisplayInformation(IXRefHierarchyObject source, ReferenceInfo sourceDetails)
        {
            // Unlike DataBlockXRefSupport, there is no branch on an encoded id path. Every UDT
            // reference gets UDT-level detailed display information.
            if (source == null)
                throw new ArgumentNullException("source");

            // sourceDetails is passed on without a null check.
            return new UdtDetailedDisplayInformation(WorkingContext, source, sourceDetails);
        }

        /// <inheritdoc/>
        public override IDisplayInformation GetDisplayInformation(IXRefHierarchyObject hierarchyObject)
        {
            if (hierarchyObject == null)
                throw new ArgumentNullException("hierarchyObject");

            return new UdtDisplayInformation(WorkingContext, hierarchyObject);
        }

        /// <summary>
        /// Determines whether the type is supported by the XRef support implementation
        /// </summary>
        /// <param name="browsable"><see cref="IBrowsable"/> whose type to be checked for XRef support.</param>
        /// <returns>
        ///   <c>true</c> if the type is supported; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">browsable parameter is null.</exception>
        public bool IsTypeSupported(IBrowsable browsable)
        {
            if (browsable == null)
                throw new ArgumentNullException(nameof(browsable));

            // This is the same shared-utility check as DataBlockXRefSupport.IsTypeSupported. Any
            // browsable that maps to a type other than Unspecified counts as supported, not only
            // UDTs.
            return IecplXRefSupportUtil.GetSupportedXRefObjectType(browsable) != XRefObjectType.Unspecified;
        }
    }
}
