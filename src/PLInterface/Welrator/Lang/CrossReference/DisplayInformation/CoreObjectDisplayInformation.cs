/*
 * Supplies the display data for a cross-reference entry (name, icon, device, type, comment and
 * state), reading all of it from the hierarchy entry's primary core object. The constructor
 * resolves that object and its core attribute set once, and the getters read from those two
 * fields. The hierarchy object must therefore already have a primary object with core attributes
 * when this class is constructed. Subclasses override the getters and can reuse GetBlockComment
 * for block sources.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation
{
    public class CoreObjectDisplayInformation : BaseDisplayInformation
    {
        private readonly ICoreObject m_CoreObject;

        private readonly ICoreAttributes m_CoreAttributes;

        public CoreObjectDisplayInformation(IWorkingContext workingContext, IXRefHierarchyObject hieraryObject)
            : base(workingContext, hieraryObject)
        {
            m_CoreObject = base.HierarchyObject.GetPrimaryObject();
            // The core attribute set is fetched once, with false as the second argument, and
            // cached; GetName reads Name from it on every call.
            m_CoreAttributes = (ICoreAttributes)m_CoreObject.GetAttributeSet(typeof(ICoreAttributes), false);
        }

        public override IBrowsable GetBrowsable()
        {
            return m_CoreObject as IBrowsable;
        }

        public override ImageResource GetIcon()
        {
            IPropertyContainer propertyContainer = m_CoreObject.GetService<IPropertyContainer>();
            if (propertyContainer != null)
            {
                // FinalIcon takes precedence over Icon. If neither property exists, or the value
                // is not an ImageResource, the icon of the browsable type is used.
                IPropertyAdapter iconAdapter = propertyContainer["FinalIcon"];
                if (iconAdapter == null)
                {
                    iconAdapter = propertyContainer["Icon"];
                }

                if (iconAdapter != null)
                {
                    ImageResource imageResource = iconAdapter.PropertyValue as ImageResource;
                    if (imageResource != null)
                    {
                        return imageResource;
                    }
                }
            }

            return m_CoreObject.AccessService<IBrowsable>().GetBrowsableType().GetIcon();
        }

        public override string GetName()
        {
            return m_CoreAttributes.Name;
        }

        public override string GetDeviceName()
        {
            // Follows the Target link, keeping only end objects that carry a core reference and
            // are not locked; the device name is the name of that linked object.
            ICoreObject deviceTarget = m_CoreObject.GetLinkedObject("Target", GetLinkedObjectsFlags.EndObjectWithCoreReference | GetLinkedObjectsFlags.EndObjectNotLocked);
            if (deviceTarget == null)
            {
                // A fixed text, not an empty string, is shown when no target link resolves.
                return "No Device name found";
            }

            return GetName(deviceTarget);
        }

        private static string GetName(ICoreObject obj)
        {
            return ((ICoreAttributes)obj.GetAttributeSet(typeof(ICoreAttributes))).Name;
        }

        public override string GetAddress()
        {
            return String.Empty;
        }

        public override MultiLanguageString GetObjectType()
        {
            // Falls back to an empty string when the browsable type has no localized name.
            return ((IBrowsable)m_CoreObject.GetCoreService(typeof(IBrowsable))).GetBrowsableType().GetLocalizedTypeName(false) ?? String.Empty;
        }

        public override MultilingualText GetComment()
        {
            CoreTextAttribute comment = ((ICoreAttributes)m_CoreObject.GetAttributeSet(typeof(ICoreAttributes))).Comment;
            // Only the text for the context's default language is returned. A missing comment, or
            // a missing entry for that language, gives an empty text.
            if (comment != null && comment[m_CoreObject.Context.DefaultLanguage] != null)
            {
                return comment[m_CoreObject.Context.DefaultLanguage];
            }

            return String.Empty;
        }

        /// <summary>
        /// Works like GetComment, but reads the comment from the IGeneralBlockSourceData attribute
        /// set, so it applies to objects that expose that set.
        /// </summary>
        protected MultilingualText GetBlockComment()
        {
            ICoreText blockComment = ((IGeneralBlockSourceData)m_CoreObject.GetAttributeSet(typeof(IGeneralBlockSourceData))).Comment;
            if (blockComment != null && blockComment[m_CoreObject.Context.DefaultLanguage] != null)
            {
                return blockComment[m_CoreObject.Context.DefaultLanguage];
            }

            return String.Empty;
        }

        public override XRefObjectState GetState()
        {
            // An object flagged IsTRef or IsDeleted is reported as OutOfDate; every other object
            // is reported as UpToDate.
            if (m_CoreObject.IsTRef || m_CoreObject.IsDeleted)
            {
                return XRefObjectState.OutOfDate;
            }
            return XRefObjectState.UpToDate;
        }
    }
}
