/*
 * Maps enum values to provider objects loaded as DLCs. On the first TryGetProvider call, the DLC
 * manager is asked for every DLC whose interface id equals the simple name of RDlcIf. Each one is
 * loaded, cast to RDlcIf and registered under the enum value of every TAttr attribute on its
 * runtime type. Later calls only look up the cached dictionary.
 */
namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    using Siemens.Automation.Basics;
    using Siemens.Welrator.PlcLanguages.CrossReference;

    /// <summary>
    /// Endpoint which automatically resolves a enum value into a provider implemented as a dlc.
    /// </summary>
    /// <typeparam name="RDlcIf">The interface type the dlc has to implement.</typeparam>
    /// <typeparam name="TAttr">The attribute type which wraps the enum value. Needs to implement
    /// <see cref="EnumerableIdentityAttribute"/>.</typeparam>
    internal class EnumKeyedProviderRepository<RDlcIf, TAttr>
        where TAttr : EnumerableIdentityAttribute
    {
        #region fields

        private readonly IDlcManager m_DlcManager;
        /// <summary>
        /// Set once the dictionary is filled, so the DLC search and load are skipped on later
        /// calls.
        /// </summary>
        private bool IsProviderDlcMetaLoaded = false;

        #endregion fields

        #region constructor

        public EnumKeyedProviderRepository(IDlcManager dlcManager)
        {
            if (null == dlcManager)
            {
                throw new ArgumentNullException("dlcManager");
            }

            m_DlcManager = dlcManager;
        }

        #endregion constructor

        #region methods

        internal bool TryGetProvider(Enum enumValue, out RDlcIf provider)
        {
            EnsureServicesAreInitialized();
            return m_ProviderByEnumerable.TryGetValue(enumValue, out provider);
        }

        private void EnsureServicesAreInitialized()
        {
            if (IsProviderDlcMetaLoaded)
            {
                return;
            }
            var plcProviderMetaInfos = this.GetServicesOfInterface(typeof(RDlcIf));
            this.CollectProviders(plcProviderMetaInfos);
            IsProviderDlcMetaLoaded = true;
        }

        private IEnumerable<IDlcMetaInfo> GetServicesOfInterface(Type providerType)
        {
            // The filter matches on the type's short Name, not its namespace-qualified name.
            var businessInterfaceName = providerType.Name;
            DlcLoadFilter filter = new DlcLoadFilter() { InterfaceIds = new[] { businessInterfaceName } };
            return m_DlcManager.FindDlcMetaInfos(filter);
        }

        private void CollectProviders(IEnumerable<IDlcMetaInfo> dlcMetas)
        {
            foreach (var dlcMeta in dlcMetas)
            {
                // A loaded service that does not implement RDlcIf fails here with an
                // InvalidCastException.
                var provider = (RDlcIf)m_DlcManager.Load(dlcMeta.ServiceId);

                foreach (Attribute attribute in Attribute.GetCustomAttributes(provider.GetType(), typeof(TAttr)))
                {
                    // A provider carrying several attributes is registered under each of their
                    // enum values.
                    Enum enumValue = (attribute as EnumerableIdentityAttribute).GetEnum();
                    // Duplicate keys are rejected with ArgumentException. Enum keys compare by
                    // enum type and value, so equal numbers from different enum types do not
                    // collide.
                    if (m_ProviderByEnumerable.ContainsKey(enumValue))
                    {
                        throw new ArgumentException(string.Format("Found two providers for enumeration value '{0}'.", enumValue.ToString()));
                    }
                    m_ProviderByEnumerable.Add(enumValue, provider);
                }
            }
        }
        #endregion methods

        #region inner

        /// <summary>
        /// Keys are boxed enum values; entries are added only by CollectProviders.
        /// </summary>
        IDictionary<Enum, RDlcIf> m_ProviderByEnumerable = new Dictionary<Enum, RDlcIf>();
        #endregion inner
    }
}
