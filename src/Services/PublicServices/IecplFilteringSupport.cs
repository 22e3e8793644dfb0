using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.Lang.CrossReference.XRefSupport.FilteringSupport;

namespace Siemens.Welrator.Lang.CrossReference.Services
{
    /// <summary>
    /// Provides filter-related information for a particular <see cref="IXRefUsageObjectContextProvider"/>.
    /// </summary>
    /// <threadsafety static="true" instance="false" />
    internal class IecplFilteringSupport : IXRefFilteringSupport
    {
        /// <summary>
        /// Maps each attribute to its provision. A lookup casts the stored object to
        /// IAttributeProvision&lt;T&gt;, so each entry must implement it for the T its callers
        /// request.
        /// </summary>
        private Dictionary<FilterableAttribute, object> m_AttributeProvisions;

        /// <summary>
        /// Initializes an instance of <see cref="IecplFilteringSupport"/> that provides the
        /// provision for the given ULC type.
        /// </summary>
        /// <param name="filterableAttribute">The type for which the provision is given.</param>
        /// <param name="provision">The attribute provision.</param>
        /// <remarks>
        /// The given attribute provision will be provided to filters if the application point
        /// is the filterable object or its net. Otherwise, the provider is not used.
        /// </remarks>
        public IecplFilteringSupport(FilterableAttribute filterableAttribute, object provision)
        {
            this.m_AttributeProvisions = new Dictionary<FilterableAttribute, object>();
            this.m_AttributeProvisions.Add(filterableAttribute, provision);
        }

        /// <summary>
        /// Creates an instance of <see cref="IecplFilteringSupport"/> that provides the
        /// given object to filters for attribute values assuming that the filterable object
        /// is also the filter application point.
        /// </summary>
        /// <param name="supportedAttributeProvisions">
        /// The attribute provisions that are provided to filters
        /// if the filterable object is also its filter application point.
        /// </param>
        public IecplFilteringSupport(Dictionary<FilterableAttribute, object> supportedAttributeProvisions)
        {
            // The caller's dictionary is kept by reference, not copied, so later changes to it are
            // seen by every lookup.
            this.m_AttributeProvisions = supportedAttributeProvisions;
        }

        private bool TryGetProvision<T>(FilterableAttribute attribute, out IAttributeProvision<T> provision)
        {
            object storedProvision;
            bool result = this.m_AttributeProvisions.TryGetValue(attribute, out storedProvision);
            // An entry stored for a different T throws InvalidCastException here. A stored null
            // still returns true with a null provision.
            provision = result ? (IAttributeProvision<T>) storedProvision : null;

            return result;
        }

        /// <summary>
        /// Retrieves a value for a certain filterable attribute.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="attribute">The attribute.</param>
        /// <param name="objectRole">The role of the object for which the attribute is requested.</param>
        /// <param name="affectedObject">The reference to the addressed object (cannot be <b>null</b>)</param>
        /// <param name="value">The retrieved value or a default value.</param>
        /// <returns><b>true</b>, if the attribute has been retrieved successfully.</returns>
        public bool TryGetFilteringAttribute<T>(FilterableAttribute attribute,
                                                XRefRuleApplicationPoint objectRole,
                                                IDisplayInformation affectedObject,
                                                out T value)
        {
            value = default(T);
            bool result = false;
            IAttributeProvision<T> provision;
            if (this.TryGetProvision(attribute, out provision))
            {
                // objectRole is not passed on, so the provision returns the same value for every
                // application point.
                value = provision.GetAttributeValue(affectedObject);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Retrieves the default values for a certain filterable attribute.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="attribute">The attribute.</param>
        /// <param name="scopeObject">The scope object, for which the default are requested.</param>
        /// <param name="values">The default values.</param>
        /// <returns><b>true</b>, if the retrieval succeeded.</returns>
        public bool TryGetDefaultValues<T>(FilterableAttribute attribute, ICoreObject scopeObject, out IReadOnlyList<DefaultValue<T>> values)
        {
            values = null;
            bool result = false;
            IAttributeProvision<T> provision;
            if (this.TryGetProvision(attribute, out provision))
            {
                // Returns true whenever the attribute is known, even if the provision hands back
                // null.
                values = provision.GetDefaultValues(scopeObject);
                result = true;
            }

            return result;
        }
    }
}
