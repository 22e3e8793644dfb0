/*
 * Display information for a UDT version object from the project library, overriding the
 * core-object defaults with values taken from its IVersionObject service. The name comes from the
 * version's full-name adapter, with the core Name as fallback. The icon comes from the version's
 * Icon adapter. The object type comes from the localized browsable type name, or else from a
 * shortened core object type name. The device name resolves the library target and uses the
 * target's parent when that parent is an HMI device.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.PlcLanguages.CrossReference;
using System;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation
{
    internal class UdtVersionDisplayInformation : CoreObjectDisplayInformation
    {
        private const string s_IconString = "Icon";

        /// <summary>
        /// This is the unique id of the generic core-object Name text. A localized type name
        /// carrying this id is treated as unusable and replaced by the derived type name.
        /// </summary>
        private const string s_CoreObjectNameProperty = "Siemens.Automation.ObjectFrame:Siemens.Automation.ObjectFrame.CoreObject:$this.Name";

        private const string s_Point = ".";

        private readonly ICoreObject m_UdtVersionFromProjectLib;

        public UdtVersionDisplayInformation(IWorkingContext workingContext, IXRefHierarchyObject hierarchyObject)
            : base(workingContext, hierarchyObject)
        {
            // Throws IECPL_XRefException when the hierarchy object has no primary object.
            if (hierarchyObject.GetPrimaryObject() == null)
            {
                throw new IECPL_XRefException("HierarchyObject has no PrimaryObject");
            }

            m_UdtVersionFromProjectLib = hierarchyObject.GetPrimaryObject();
        }

        /// <summary>
        /// The service is resolved on each access and is not cached.
        /// </summary>
        protected IVersionObject VersionObject => m_UdtVersionFromProjectLib.AccessService<IVersionObject>();

        public override ImageResource GetIcon()
        {
            // The Icon adapter value is returned when it is set. The browsable type icon is used
            // only when the adapter is missing or its value is null.
            IPropertyAdapter iconAdapter = ((ILogicObject)VersionObject).GetAdapter(s_IconString);
            if (iconAdapter != null && iconAdapter.PropertyValue != null)
            {
                return iconAdapter.PropertyValue as ImageResource;
            }

            return ((IBrowsable)m_UdtVersionFromProjectLib).GetBrowsableType().GetIcon();
        }

        public override string GetName()
        {
            return GetName(m_UdtVersionFromProjectLib);
        }

        public string GetName(ICoreObject coreObject)
        {
            string name = "";
            IVersionObject versionObject = coreObject.AccessService<IVersionObject>();
            if (versionObject != null)
            {
                // The version full-name adapter supplies the displayed name. A null, non-string or
                // empty value falls back to the core Name attribute, and to an empty string when
                // there are no core attributes.
                IPropertyAdapter nameAdapter = ((ILogicObject)versionObject).GetAdapter("Siemens.Automation.CommonServices.Library.AdapterExtender.VersionFullNameAsString");
                if (nameAdapter != null)
                {
                    name = nameAdapter.PropertyValue as string;
                }
            }

            if (string.IsNullOrEmpty(name))
            {
                ICoreAttributes coreAttributes = coreObject.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
                name = coreAttributes != null ? coreAttributes.Name : "";
            }

            return name;
        }

        public override string GetDeviceName()
        {
            ICoreObject target = m_UdtVersionFromProjectLib.GetTarget();
            if (target == null)
            {
                return string.Empty;
            }

            // Reads the Subtype attribute of the target's parent. When it equals HMI.Device, the
            // parent's name is returned; otherwise the target's own name is returned.
            string subtype = (string)(target.GetParent().GetAttributeSet(typeof(ICoreAttributes)) as IGenericAttributeSet).GetAttribute("Subtype");
            return GetName(subtype == "HMI.Device" ? target.GetParent() : target);
        }

        public override string GetAddress()
        {
            return string.Empty;
        }

        public override MultiLanguageString GetObjectType()
        {
            return GetBrowsableType(m_UdtVersionFromProjectLib as IBrowsable);
        }

        public override MultilingualText GetComment()
        {
            CoreTextAttribute comment = ((ICoreAttributes)m_UdtVersionFromProjectLib.GetAttributeSet(typeof(ICoreAttributes))).Comment;
            // Unlike the base class, a missing comment gives null, and a missing default-language
            // entry is returned exactly as the indexer gives it.
            if (comment == null)
            {
                return null;
            }

            return comment[m_UdtVersionFromProjectLib.Context.DefaultLanguage];
        }

        public override XRefObjectState GetState()
        {
            if (m_UdtVersionFromProjectLib.IsTRef || m_UdtVersionFromProjectLib.IsDeleted)
            {
                return XRefObjectState.OutOfDate;
            }
            return XRefObjectState.UpToDate;
        }

        public override IBrowsable GetBrowsable()
        {
            return (IBrowsable)m_UdtVersionFromProjectLib;
        }

        private MultiLanguageString GetBrowsableType(IBrowsable browsableObject)
        {
            string typeName = string.Empty;
            ITextualReference textualReference = browsableObject as ITextualReference;
            // Textual references report their substitute type instead of their own browsable type.
            IBrowsableTypeInfo typeInfo = textualReference != null ? textualReference.GetSubstituteBrowsableType() : browsableObject.GetBrowsableType();
            if (typeInfo != null)
            {
                MultiLanguageString localizedTypeName = typeInfo.GetLocalizedTypeName(false);
                // The localized name is used only if it is non-null, valid and not the generic
                // Name text.
                if (localizedTypeName != null && localizedTypeName.IsValid && localizedTypeName.UniqueId.CompareTo(s_CoreObjectNameProperty) != 0)
                {
                    return localizedTypeName;
                }
            }

            // Fallback trace: a type name such as A.B.StructData becomes StructData after the last
            // dot, then Struct once the Data suffix is removed. A dot at position 0 is not
            // stripped.
            typeName = ((ICoreObject)browsableObject).GetObjectType().Name;
            int pointIndex = typeName.LastIndexOf(s_Point);
            if (pointIndex > 0)
            {
                typeName = typeName.Substring(pointIndex + 1);
            }

            if (typeName.EndsWith("Data"))
            {
                typeName = typeName.Substring(0, typeName.Length - 4);
            }

            return typeName;
        }
    }
}
