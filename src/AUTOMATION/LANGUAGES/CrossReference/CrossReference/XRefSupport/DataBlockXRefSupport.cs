using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Automation.XRef.ServiceContract;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation;
using Siemens.Welrator.Lang.CrossReference.Services.ResultMatching;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable;
using Siemens.Welrator.Lang.CrossReference.XRefSupport.IndirectRelations;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.StructureProvider;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
using Siemens.Welrator.Lang.CrossReference.Services.IndexReference;
using BlockClass = Siemens.Welrator.Lang.API.TypeSystem.BlockClass;
using ITracePosition = Siemens.Welrator.Lang.API.TypeSystem.ITracePosition;

namespace Siemens.Welrator.Lang.CrossReference.XRefSupport
{
    /// <summary>
    /// DataBlockXRefSupport class. Supports DB cross reference for block call flow, member program view.
    /// </summary>
    [BrowsableTypeMapping("Siemens.Welrator.Lang.Model.Blocks.DataBlockData")]
    [XRefObjectTypeMapping("IecplDataBlock", typeof(SPLXRefObjectType))]
    [XRefOptimize(XRefOptimization.ProvidesFilterData)]
    internal class DataBlockXRefSupport : XRefSupportBase, IXRefSupportChecker
    {
        /// <summary>
        /// Validates the input parameter and initializes the <see cref="WorkingContext"/> for the member. It will support the working context should be not null. 
        /// </summary>
        /// <param name="workingContext">The working context. from which the dlc service can load the service.</param>
        /// <exception cref="ArgumentNullException">if <paramref name="workingContext" /> is null.</exception>
        public DataBlockXRefSupport(IWorkingContext workingContext) : base(workingContext)
        {
        }

        /// <summary>
        /// Gets the display information of the DB hierarchy object.
        /// </summary>
        /// <param name="source">The source hierarchy object</param>
        /// <param name="sourceDetails">Source Details</param>
        /// <returns>
        /// Returns the detailed display info for DB hierarchy objects.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">if any of the input parameters is null</exception>
        public override IDetailedDisplayInformation GetDisplayInformation(IXRefHierarchyObject source, ReferenceInfo sourceDetails)
        {
            // Checked first because the location is read from source before any display object is
            // built.
            if (source == null)
                throw new ArgumentNullException("source");

            //check if an id path is encoded in the location => interface member present
            if (LocationConverter.HasIdPathEncoded(source.GetLocation()))
            {
                // An encoded id path means the reference points at a member of the DB interface,
                // so member display information is used instead of the DB-level one.
                return new CodeBlockInterfaceDetailedDisplayInformation(WorkingContext, source, sourceDetails);
            }
            else
            {
                // The location text service is loaded only in this branch, on every call; the
                // interface-member branch does not use it.
                ILocationTextService locationTextService = WorkingContext.DlcManager.LoadByDlcId<ILocationTextService>(DlcIds.Iecpl.CrossRef.LocationTextService,
                                                                                                                        ThrowOnError.Yes);
              
                // Both branches pass sourceDetails through unchecked; only source is validated
                // here.
                return new DataBlockDetailedDisplayInformation(WorkingContext, source, sourceDetails, locationTextService);
            }
        }

        /// <summary>
        /// Gets the display information of the DB hierarchy object.
        /// </summary>
        /// <param name="hierarchyObject">The reference to DB</param>
        /// <returns>
        /// Returns the simple display info for the reference to DB.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">if any of the input parameters is <b>null</b></exception>
        public override IDisplayInformation GetDisplayInformation(IXRefHierarchyObject hierarchyObject)
        {
            if (hierarchyObject == null)
                throw new ArgumentNullException("hierarchyObject");
            
            // There is no location check here, so every DB hierarchy object, even one with an
            // encoded id path, gets DB-level simple display information.
            return new DataBlockDisplayInformation(WorkingContext, hierarchyObject);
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

            // Support is decided by the shared utility mapping and not by this class's attributes.
            // The check is the same as in UdtXRefSupport, so both classes give the same answer for
            // a given browsable.
            return IecplXRefSupportUtil.GetSupportedXRefObjectType(browsable) != XRefObjectType.Unspecified;
        }
    }
}
