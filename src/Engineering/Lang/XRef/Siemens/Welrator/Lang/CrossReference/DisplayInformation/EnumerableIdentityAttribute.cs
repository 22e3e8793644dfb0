namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    using System;

    /// <summary>
    /// An attribute that keys a provider DLC by an enum value.
    /// </summary>
    public abstract class EnumerableIdentityAttribute : Attribute
    {
        /// <summary>
        /// The enum value the provider is keyed by.
        /// </summary>
        public abstract Enum GetEnum();
    }
}
