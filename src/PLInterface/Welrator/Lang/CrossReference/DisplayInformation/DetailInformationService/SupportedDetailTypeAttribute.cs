using System;

namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    /// <summary>
    /// Names the detail type a details info provider handles.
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
