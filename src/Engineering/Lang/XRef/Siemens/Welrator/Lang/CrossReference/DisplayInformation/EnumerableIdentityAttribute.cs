namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    using System;

    /// <summary>
    /// Attribute that keys a provider DLC by an enumeration value.
    /// </summary>
    public abstract class EnumerableIdentityAttribute : Attribute
    {
        /// <summary>
        /// The enumeration value the provider is keyed by.
        /// </summary>
        public abstract Enum GetEnum();
    }
}
