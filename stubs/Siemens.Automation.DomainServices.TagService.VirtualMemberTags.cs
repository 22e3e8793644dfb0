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

        public IBrowsableTypeInfo GetBrowsableType() => this;
        public ImageResource GetIcon() => Icon;
        public MultiLanguageString GetLocalizedTypeName(bool plural) => null;

        public object GetService(Type serviceType) =>
            serviceType == typeof(IBLTag) ? m_MemberTag : serviceType.IsInstanceOfType(this) ? this : null;
    }
}
