using System;

namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    /// <summary>
    /// Names a detail type that a detail information provider serves.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class SupportedDetailTypeAttribute : EnumerableIdentityAttribute
    {
        private readonly DetailType m_DetailType;

        public SupportedDetailTypeAttribute(DetailType detailType)
        {
            m_DetailType = detailType;
        }

        public override Enum GetEnum()
        {
            return m_DetailType;
        }
    }
}
