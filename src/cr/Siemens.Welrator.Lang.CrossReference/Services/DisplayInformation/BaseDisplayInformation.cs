/*
 * Provides the shared part of the cross-reference display objects. Subclasses supply name,
 * address, icon, type, comment and state. This class holds the working context and hierarchy
 * object checked in the constructor, and derives a navigator and a device name from the hierarchy
 * object's primary object. The navigator is created on first request and kept in the public
 * LocationNavigator property, which subclasses and callers may also set, so whatever is stored
 * there first is what GetLocationProvider returns. GetNetIdUId and ProcessLocation decode the
 * hierarchy object's binary location for subclasses that show detailed results.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation._LocationNavigator;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Welrator.PlcLanguages.CrossReference;
using System;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation
{
    public abstract class BaseDisplayInformation : IDisplayInformation
    {
        /// <summary>
        /// Backing store for LocationNavigator; null until GetLocationProvider or a setter fills
        /// it.
        /// </summary>
        private ILocationNavigator m_LocationNavigator;
        private string m_DeviceName;

        protected IWorkingContext WorkingContext { get; private set; }
        protected IXRefHierarchyObject HierarchyObject { get; private set; }

        public abstract IBrowsable GetBrowsable();
        public abstract ImageResource GetIcon();
        public abstract string GetName();
        public abstract string GetAddress();
        public abstract MultiLanguageString GetObjectType();
        public abstract MultilingualText GetComment();
        public abstract XRefObjectState GetState();

        public ILocationNavigator LocationNavigator
        {
            get { return m_LocationNavigator; } 
            set { m_LocationNavigator = value; }
        }

        protected BaseDisplayInformation(IWorkingContext workingContext, IXRefHierarchyObject hierarchyObject)
        {
            if (workingContext == null)
                throw new ArgumentNullException("workingContext");
            if (hierarchyObject == null)
                throw new ArgumentNullException("hierarchyObject");
            WorkingContext = workingContext;            
            HierarchyObject = hierarchyObject;
        }

        public virtual ILocationNavigator GetLocationProvider()
        {
            // Created lazily and cached, so later calls reuse the same navigator unless the
            // property is set back to null.
            if (LocationNavigator == null)
            {
                LocationNavigator = new StandardLocationNavigator(WorkingContext.DlcManager, this.HierarchyObject.GetPrimaryObject());
            }

            return LocationNavigator;
        }

        public virtual string GetDeviceName()
        {
            // An empty string counts as not yet computed, so a device without a name, or no linked
            // Target object at all, makes the lookup run again on every call.
            if (string.IsNullOrEmpty(m_DeviceName))
            {
                // Walks up the links of the primary object for a single Target object and reads
                // its core attributes; the null-conditional stops at a missing link.
                ICoreAttributes device = (ICoreAttributes)this.HierarchyObject.GetPrimaryObject().GetLinkedObject("Target", GetLinkedObjectsFlags.RecursiveUp | GetLinkedObjectsFlags.OneOnly)?.GetAttributeSet(typeof(ICoreAttributes), false);
                m_DeviceName = device?.Name ?? string.Empty;
            }
            return m_DeviceName;
        }

        /// <summary>
        /// Returns false with both outputs set to -1 when the hierarchy object has no location;
        /// otherwise decodes the location into network and unit ids and returns true.
        /// </summary>
        protected bool GetNetIdUId(out int netId, out int uId)
        {
            Binary locationBinary = this.HierarchyObject.GetLocation();
            if (locationBinary.IsEmpty)
            {
                netId = -1;
                uId = -1;
                return false;
            }
            
            LocationConverter.BinaryToNetIdUId(locationBinary, out netId, out uId);
            return true;
        }

        public bool CanBeDeleted()
        {
            return true;
        }

        /// <summary>
        /// Converts the location of the given hierarchy object to the engineering representation.
        /// </summary>
        /// <param name="hierarchyObject">The hierarchy object holding the location to convert.</param>
        /// <param name="memberPath"> is the output parameter and holds a valid array after return.</param>
        /// <returns>The encoded representation of the location of a hierarchy object.</returns>
        protected XRefIndexInformation ProcessLocation(IXRefHierarchyObject hierarchyObject, out uint[] memberPath)
        {
            XRefIndexInformation indexInformation = new XRefIndexInformation();
            Binary encodedInformationBinary = LocationConverter.GetEncodedIndexInformationBinary(hierarchyObject, out memberPath);
            // The member path always comes from the location, but filter data, when present,
            // replaces the encoded index information.
            if (hierarchyObject.GetFilterData() != Binary.Empty)
                encodedInformationBinary = hierarchyObject.GetFilterData();

            if (encodedInformationBinary != Binary.Empty)
            {
                // Non-empty index information needs a member path, because its length tells the
                // converter how many entries to decode.
                if (memberPath == null)
                    throw new ArgumentNullException("memberPath");

                XRefIndexInformation encodedInformation = Siemens.Welrator.Lang.CrossReference.Services.IndexInformation.IndexInformationConverter.ToArray(encodedInformationBinary, memberPath.Length);
                indexInformation = new XRefIndexInformation(encodedInformation);
            }

            // With no encoded data, a default XRefIndexInformation is returned.
            return indexInformation;
        }
    }
}
