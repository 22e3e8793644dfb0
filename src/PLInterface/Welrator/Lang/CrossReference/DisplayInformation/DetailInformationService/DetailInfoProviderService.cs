/*
 * Turns an encoded cross-reference detail value into display text by choosing a provider by detail
 * type. The repository built in the constructor from the DLC manager maps DetailType values to
 * IXRefDetailsInfoProvider implementations. GetXRefDetailInfoUIText decodes the type, looks up the
 * compile unit of the network and hands the work to the matching provider.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using System;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation.DetailInformationService
{
    internal class DetailInfoProviderService : IDetailInfoProviderService
    {
        private readonly EnumKeyedProviderRepository<IXRefDetailsInfoProvider, SupportedDetailTypeAttribute> m_DetailInfoProviders;

        internal DetailInfoProviderService(IDlcManager dlcManager)
        {
            if (dlcManager == null)
            {
                throw new ArgumentNullException("dlcManager");
            }
            m_DetailInfoProviders = new EnumKeyedProviderRepository<IXRefDetailsInfoProvider, SupportedDetailTypeAttribute>(dlcManager);
        }

        public MultilingualText GetXRefDetailInfoUIText(IBlock sourceBlockBl, int netId, int uid, int encodedDetailInfo)
        {
            if (sourceBlockBl == null)
            {
                throw new ArgumentNullException("sourceBlockBl");
            }

            // A value of zero carries no detail information, so no lookup is done.
            if (encodedDetailInfo == 0)
            {
                return "";
            }

            ICompileUnit compileUnit = sourceBlockBl.CompileUnits.TryGetCompileUnit(netId);
            if (compileUnit != null)
            {
                DetailType detailTypeFromDetailInfo = GetDetailTypeFromDetailInfo(encodedDetailInfo);
                if (m_DetailInfoProviders.TryGetProvider(detailTypeFromDetailInfo, out IXRefDetailsInfoProvider provider))
                {
                    // The provider receives the full encoded value and not just the decoded type.
                    return provider.GetDetailInfoUIText(compileUnit, encodedDetailInfo, uid);
                }
            }

            // Empty text is returned when the network id has no compile unit or no provider is
            // registered for the decoded type.
            return string.Empty;
        }

        private DetailType GetDetailTypeFromDetailInfo(int encodedDetailInfo)
        {
            // The detail type is stored in the top eight bits; for example, 0x05000012 >> 24 gives
            // 5.
            return (DetailType)(encodedDetailInfo >> 24);
        }
    }
}
