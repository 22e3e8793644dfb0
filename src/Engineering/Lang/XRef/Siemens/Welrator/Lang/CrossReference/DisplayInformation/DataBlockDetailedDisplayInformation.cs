/*
 * Supplies the detailed cross-reference display of one reference to a data block, on top of the
 * data block display inherited from the base class. The constructor validates and keeps the
 * ReferenceInfo and a location text service. The reference's relation, usage and detail number
 * then feed the relation, usage, access and detail columns. The location text and the navigator
 * both use the network and unit ids from GetNetIdUId, and the navigator is built on first request
 * and cached. GetService hands out this same object when asked for IReferenceInfoProvider.
 */
namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation
{
    using System;
    using System.Globalization;

    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.XRef.Data;
    using Siemens.Welrator.Lang.CrossReference.DisplayInformation._LocationNavigator;
    using Siemens.Welrator.Lang.CrossReference.Resources;

    internal class DataBlockDetailedDisplayInformation : DataBlockDisplayInformation, IDetailedDisplayInformation, IReferenceInfoProvider
    {
        #region Class members

        /// <summary>
        /// Cached navigator, built on the first GetDetailedLocationProvider call; while it is null,
        /// the next call builds it. It is protected, so a derived class may preset it.
        /// </summary>
        protected ILocationNavigator m_DetailedLocationNavigator;
        private ILocationTextService m_LocationTextService;

        private ReferenceInfo m_ReferenceInfo;

        #endregion Class members

        #region Constructors

        public DataBlockDetailedDisplayInformation(
            IWorkingContext workingContext,
            IXRefHierarchyObject xRefHierarchyObject,
            ReferenceInfo referenceInfo,
            ILocationTextService locationTextService)
            : base(workingContext, xRefHierarchyObject)
        {
            if (null == xRefHierarchyObject)
            {
                throw new ArgumentNullException("xRefHierarchyObject");
            }

            // A relation of None is rejected because GetXRefRelationType returns the stored
            // relation unchanged.
            if (XRefRelationType.None == referenceInfo.Relation)
            {
                throw new ArgumentException("Unknown relation type", "referenceInfo");
            }

            if (null == locationTextService)
            {
                throw new ArgumentNullException("locationTextService");
            }

            m_ReferenceInfo = referenceInfo;
            m_LocationTextService = locationTextService;
        }

        #endregion Constructors

        #region IDetailedDisplayInformation implementation

        public MultilingualText GetDetailedLocationDescription()
        {
            // The text service turns the data block plus the network and unit ids written by
            // GetNetIdUId into the location text.
            this.GetNetIdUId(out int netId, out int uId);
            return m_LocationTextService.GetXRefLocationUIText(this.DataBlock, netId, uId);
        }

        public ILocationNavigator GetDetailedLocationProvider()
        {
            if (null == m_DetailedLocationNavigator)
            {
                int netId, uId;
                // When network and unit ids are available, the navigator targets that exact spot;
                // otherwise it only opens the primary object of the hierarchy entry.
                if (this.GetNetIdUId(out netId, out uId))
                {
                    m_DetailedLocationNavigator =
                        new StandardDetailedLocationNavigator(
                            this.WorkingContext.DlcManager,
                            this.HierarchyObject.GetPrimaryObject(),
                            netId,
                            uId);
                }
                else
                {
                    m_DetailedLocationNavigator =
                        new StandardLocationNavigator(
                            this.WorkingContext.DlcManager,
                            this.HierarchyObject.GetPrimaryObject());
                }
            }

            return m_DetailedLocationNavigator;
        }

        public MultilingualText GetAccess()
        {
            // Access text is shown only for references of usage Reference into a technological
            // data block, matched by the type's full name; every other case yields an empty text.
            // The resource key is built from the enum name, e.g. AccessKind_Reference.
            if ((this.DataBlock.GetObjectType().FullName == Siemens.Welrator.Lang.Model.Blocks.TechnologicalDataBlockData.FullName)
                && (m_ReferenceInfo.Usage == UsageKind.Reference))
            {
                return MultilingualTextFactory.CreateResourceBased(
                    "AccessKind_" + m_ReferenceInfo.Usage.ToString(),
                    typeof(DisplayInformationResources).Assembly.FullName,
                    typeof(DisplayInformationResources).FullName);
            }

            return string.Empty;
        }

        public MultilingualText GetMoreDetail()
        {
            // A zero detail value means no detail and shows as empty; any other value is printed
            // with the invariant culture, so 1234 becomes 1234 without group separators.
            return (0 != m_ReferenceInfo.DetailInfo) ? m_ReferenceInfo.DetailInfo.ToString(CultureInfo.InvariantCulture) : string.Empty;
        }

        public XRefObjectState GetState(
            IXRefHierarchyObject sourceObject,
            IXRefHierarchyObject referencedObject,
            ReferenceInfo referenceInfo)
        {
            // The arguments are ignored; every reference shows the default state.
            return XRefObjectState.Default;
        }

        public XRefRelationType GetXRefRelationType()
        {
            return m_ReferenceInfo.Relation;
        }

        #endregion IDetailedDisplayInformation implementation

        #region IReferenceInfoProvider implementation

        public UsageKind GetUsageKind()
        {
            return m_ReferenceInfo.Usage;
        }

        #endregion // IReferenceInfoProvider implementation

        #region IServiceProvider implementation

        public object GetService(Type serviceType)
        {
            // Only IReferenceInfoProvider is served, by this object itself; any other service type
            // yields null.
            if (typeof(IReferenceInfoProvider) == serviceType)
            {
                return this;
            }

            return null;
        }

        #endregion IServiceProvider implementation
    }
}
