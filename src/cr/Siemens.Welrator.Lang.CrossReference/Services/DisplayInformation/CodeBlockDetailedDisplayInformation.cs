/*
 * Describes a single reference found inside a code block's logic for the detailed cross-reference
 * view. The constructor validates its services and reference info, decodes the hierarchy object's
 * location once into a network id and a unit id, and builds a navigator aimed at that spot. The
 * location text, navigator and extra detail all reuse those two ids. Usage kind and relation come
 * straight from the stored ReferenceInfo, and GetService hands out this object only for
 * IReferenceInfoProvider.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation._LocationNavigator;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation.DetailInformationService;
using Siemens.Welrator.Lang.CrossReference.Services.ResultMatching;
using Siemens.Welrator.Lang.CrossReference.Resources;
using Extensions = Siemens.Automation.ObjectFrame.Extensions.CoreObjectExtensions;
using ModelIEcplUtilities = Siemens.Welrator.PlcLanguages.BlockLogic.IecplUtilities;
using Siemens.Welrator.Lang.CrossReference.Services;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation
{
    /// <summary>
    /// Adds reference-specific data on top of the block-level display of its base class.
    /// </summary>
    internal class CodeBlockDetailedDisplayInformation : CodeBlockDisplayInformation, IDetailedDisplayInformation, IReferenceInfoProvider
    {
        /// <summary>
        /// Fixed navigator for the network and unit of the reference, separate from the lazily
        /// created block navigator in the base class.
        /// </summary>
        protected readonly ILocationNavigator m_BlockLocationNavigator;
        private readonly IXRefHierarchyObject m_HierarchyObject;
        private readonly int m_NetId;
        private readonly int m_UId;
        private readonly ILocationTextService m_LocationTextService;
        private readonly IDetailInfoProviderService m_DetailInfoTextService;
        private readonly ReferenceInfo m_ReferenceInfo;

        public CodeBlockDetailedDisplayInformation(IWorkingContext workingContext, IXRefHierarchyObject hierarchyObject, ReferenceInfo referenceInfo, ILocationTextService locationTextService, IDetailInfoProviderService detailInfoService)
            : base(workingContext, hierarchyObject)
        {
            if (hierarchyObject == null)
                throw new ArgumentNullException("hierarchyObject");
            // A reference without a relation type is rejected, so GetXRefRelationType never
            // returns Undefined for an instance.
            if (referenceInfo.Relation == XRefRelationType.Undefined)
                throw new ArgumentException("Unknown relation type", "referenceInfo");
            if (locationTextService == null)
                throw new ArgumentNullException("locationTextService");
            if (detailInfoService == null)
                throw new ArgumentNullException("detailInfoService");

            m_LocationTextService = locationTextService;
            m_DetailInfoTextService = detailInfoService;
            m_HierarchyObject = hierarchyObject;
            m_ReferenceInfo = referenceInfo;

            // Decoded once here; every location-dependent method uses these ids rather than the
            // binary location.
            LocationConverter.BinaryToNetIdUId(hierarchyObject.GetLocation(), out m_NetId, out m_UId);

            m_BlockLocationNavigator = new StandardDetailedLocationNavigator(workingContext.DlcManager,
                hierarchyObject.GetPrimaryObject(), m_NetId, m_UId);
        }

        /// <summary>
        /// See <see cref="IDetailedDisplayInformation.GetDetailedLocationDescription"/> for documentation.
        /// </summary>
        public MultilingualText GetDetailedLocationDescription()
        {
            // Delegates to the location text service with the primary object and the decoded ids.
            return m_LocationTextService.GetXRefLocationUIText(m_HierarchyObject.GetPrimaryObject(), m_NetId, m_UId);
        }

        /// <summary>
        /// See <see cref="IDetailedDisplayInformation.GetDetailedLocationProvider"/> for documentation.
        /// </summary>
        public ILocationNavigator GetDetailedLocationProvider()
        {
            return m_BlockLocationNavigator;
        }

        /// <summary>
        /// <see cref="IDetailedDisplayInformation.GetMoreDetail"/> for documentation.
        /// </summary>
        public MultilingualText GetMoreDetail()
        {
            // Resolves the business logic block behind the primary object and passes it, with the
            // ids and the reference's detail value, to the detail service.
            var codeBlock = (PlcLanguages.BlockLogic.ICodeBlock)ModelIEcplUtilities.GetBusinessLogicBlock(m_HierarchyObject.GetPrimaryObject());
            return m_DetailInfoTextService.GetXRefDetailInfoUIText(codeBlock, m_NetId, m_UId, m_ReferenceInfo.DetailInfo);
        }

        /// <summary>
        /// See <see cref="IDetailedDisplayInformation.GetState"/> for documentation.
        /// </summary>
        public XRefObjectState GetState(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referencedObject, ReferenceInfo referenceInfo)
        {
            // The state does not depend on the arguments; every result is reported as Default.
            return XRefObjectState.Default;
        }

        /// <summary>
        /// See <see cref="IDetailedDisplayInformation.GetAccess"/> for documentation.
        /// </summary>
        public MultilingualText GetAccess()
        {
            ICoreObject sourceCodeBlock = m_HierarchyObject.GetPrimaryObject();

            // Know-how protected, locked blocks show no access kind.
            if (KhpMatching.Instance.IsBlockKnowHowProtectedAndLocked(sourceCodeBlock))
                return string.Empty;

            // The resource key is AccessKind_ followed by the usage enum name, so a usage value
            // named X looks up AccessKind_X in the DisplayInformationResources resources.
            return MultilingualTextFactory.CreateResourceBased("AccessKind_" + m_ReferenceInfo.Usage.ToString(), typeof(DisplayInformationResources).Assembly.FullName, typeof(DisplayInformationResources).FullName);
        }

        public object GetService(Type serviceType)
        {
            // Only IReferenceInfoProvider is served, by this object itself; any other type yields
            // null.
            if (serviceType == typeof(IReferenceInfoProvider))
                return this;
            return null;
        }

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
