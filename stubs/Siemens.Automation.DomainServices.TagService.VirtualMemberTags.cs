// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.DomainServices.TagService.VirtualMemberTags.
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.DomainServices.TagService.VirtualMemberTags
{
    /// <summary>The browsable of a member of a structured PLC tag, with the member's tag business logic as service.</summary>
    public class VirtualMemberTagBLObject : IBrowsable, IBrowsableTypeInfo
    {
        private readonly IBLTag m_MemberTag;

        public VirtualMemberTagBLObject(IBLTag memberTag, ImageResource icon = null)
        {
            m_MemberTag = memberTag;
            Icon = icon;
        }

        public ImageResource Icon { get; }
        public string TypeName => GetType().FullName;
        public bool IsDeleted => false;
        public bool IsLink => false;
        public bool SupportsMultiRelationQuery => false;

        public IBrowsableTypeInfo GetBrowsableType() => this;
        public IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter,
            string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior) => null;
        public IBrowsableTypeInfo[] GetBaseTypes() => null;
        public ImageResource GetIcon() => Icon;
        public MultiLanguageString GetLocalizedAttributeName(string attributeName) => null;
        public MultiLanguageString GetLocalizedTypeName(bool plural) => null;
        public string GetNameOfNameAttribute() => "Name";

        public object GetService(Type serviceType) =>
            serviceType == typeof(IBLTag) ? m_MemberTag : serviceType.IsInstanceOfType(this) ? this : null;
    }
}
