/*
 * Supplies cross-reference display information and helper services for code blocks; the attributes
 * tie the six code-block XRef object type names and the CodeBlockData browsable type to this
 * class. Detailed display requests are split by whether the source location encodes an id path,
 * and GetService hands out matching and filtering helpers on demand.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation.DetailInformationService;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Welrator.Lang.CrossReference.Services.ResultMatching;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.CrossReference
{
    [BrowsableTypeMapping(CodeBlockData.FullName)]
    [XRefObjectTypeMapping("IecplCodeBlockOB", typeof(SPLXRefObjectType))]
    [XRefObjectTypeMapping("IecplCodeBlockFB", typeof(SPLXRefObjectType))]
    [XRefObjectTypeMapping("IecplCodeBlockFC", typeof(SPLXRefObjectType))]
    [XRefObjectTypeMapping("IecplCodeBlockSFC", typeof(SPLXRefObjectType))]
    [XRefObjectTypeMapping("IecplCodeBlockSFB", typeof(SPLXRefObjectType))]
    [XRefObjectTypeMapping("IecplCodeBlock", typeof(SPLXRefObjectType))]
    internal class CodeBlockXRefSupport : XRefSupport.XRefSupportBase, IXRefSupportChecker
    {
        /// <summary>
        /// Loaded once through workingContext.DlcManager in the constructor and shared by every
        /// code-block detailed display object this instance creates, as is the detail info provider
        /// below.
        /// </summary>
        private readonly ILocationTextService m_LocationTextProviderService;
        private readonly IDetailInfoProviderService m_DetailInfoProviderService;

        public CodeBlockXRefSupport(IWorkingContext workingContext)
            : base(workingContext)
        {
            m_LocationTextProviderService = workingContext.DlcManager.LoadByDlcId<ILocationTextService>(DlcIds.Iecpl.CrossRef.LocationTextService);
            m_DetailInfoProviderService = new DetailInfoProviderService(workingContext.DlcManager);
        }

        /// <summary>
        /// Locations carrying an encoded id path get the interface display object, which is given
        /// neither service. All other locations get the code-block display object with the two
        /// services built in the constructor.
        /// </summary>
        public override IDetailedDisplayInformation GetDisplayInformation(IXRefHierarchyObject source, ReferenceInfo sourceDetails)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (LocationConverter.HasIdPathEncoded(source.GetLocation()))
            {
                return new CodeBlockInterfaceDetailedDisplayInformation(WorkingContext, source, sourceDetails);
            }
            
            return new CodeBlockDetailedDisplayInformation(WorkingContext, source, sourceDetails, m_LocationTextProviderService, m_DetailInfoProviderService);
        }

        public override IDisplayInformation GetDisplayInformation(IXRefHierarchyObject hierarchyObject)
        {
            if (hierarchyObject == null)
            {
                throw new ArgumentNullException("hierarchyObject");
            }

            return new CodeBlockDisplayInformation(WorkingContext, hierarchyObject);
        }

        /// <summary>
        /// A browsable counts as supported when IecplXRefSupportUtil maps it to any XRef object
        /// type other than Unspecified; null is passed as the second argument.
        /// </summary>
        public bool IsTypeSupported(IBrowsable browsable)
        {
            if (browsable == null)
            {
                throw new ArgumentNullException("browsable");
            }

            return IecplXRefSupportUtil.GetSupportedXRefObjectType(browsable, null) != XRefObjectType.Unspecified;
        }

        /// <summary>
        /// The two matching services are built fresh on each call, the filtering support is the
        /// single m_FilteringSupport instance, and any other requested type yields null.
        /// </summary>
        public override object GetService(Type serviceType)
        {
            if (serviceType == typeof(IXRefArrayIndexMatching))
            {
                return new XRefArrayIndexMatching();
            }

            if (serviceType == typeof(IXRefResultMatching))
            {
                return new XRefResultMatching(KhpMatching.Instance);
            }

            if (serviceType == typeof(IXRefFilteringSupport))
            {
                return m_FilteringSupport;
            }

            return null;
        }
    }
}
