/*
 * Builds the readable location text for a cross-reference hit inside a block, and is exported as a
 * DLC under the location text service id. The repositories are created in OnPostAttach, so the
 * service only works once it has been attached as a DLC. For a given block, network id and uid, it
 * tries a block-level provider chosen by the block's language, then a compile-unit provider chosen
 * by the network's programming language. If neither applies, DefaultLocationText composes the
 * text. Locked protected code blocks skip both providers and get a text with '?' as the usage.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation._LocationNavigator;
using Siemens.Welrator.Lang.CrossReference.Resources;
using Siemens.Welrator.Lang.CrossReference.Services.ResultMatching;
using Siemens.Welrator.Lang.CrossReference.Utilities;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using System;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation.LocationTextService
{
    [ExportDlc(DlcIds.Iecpl.CrossRef.LocationTextService)]
    internal class LocationTextProviderService : AbstractDlc, ILocationTextService
    {
        private EnumKeyedProviderRepository<IXRefLocationTextByCompileUnitProvider, SupportedProgrammingLanguageAttribute> m_TextByUnitRepository;

        private EnumKeyedProviderRepository<IXRefLocationTextByBlockProvider, SupportedProgrammingLanguageAttribute> m_TextByBlockRepository;

        protected override void OnPostAttach()
        {
            // Both repositories use the working context's DLC manager, which is available only
            // after attaching.
            m_TextByBlockRepository = new EnumKeyedProviderRepository<IXRefLocationTextByBlockProvider, SupportedProgrammingLanguageAttribute>(base.WorkingContext.DlcManager);
            m_TextByUnitRepository = new EnumKeyedProviderRepository<IXRefLocationTextByCompileUnitProvider, SupportedProgrammingLanguageAttribute>(base.WorkingContext.DlcManager);
        }

        internal bool TryGetLocationUITextFromBlock(IBlock sourceBlockBl, int netid, int uid, out MultilingualText locationText)
        {
            // Throws InvalidOperationException if this method is called before OnPostAttach has
            // created the block repository.
            if (m_TextByBlockRepository == null)
            {
                throw new InvalidOperationException("Missing text service repository, please check if properly loaded as DLC");
            }

            // Block providers take precedence, and a provider found here is used even if it
            // returns an empty text.
            if (m_TextByBlockRepository.TryGetProvider(sourceBlockBl.Language, out IXRefLocationTextByBlockProvider provider))
            {
                locationText = provider.GetLocationUIText(sourceBlockBl, netid, uid);
                return true;
            }

            locationText = string.Empty;
            return false;
        }

        internal bool TryGetLocationUITextFromCompileUnit(IBlock sourceBlockBl, int netid, int uid, out MultilingualText locationText)
        {
            ICompileUnit compileUnit = sourceBlockBl.CompileUnits.TryGetCompileUnit(netid);
            // Succeeds only when there is a compile unit for netid and a provider for that unit's
            // programming language; otherwise it returns false with an empty text.
            if (compileUnit != null && m_TextByUnitRepository.TryGetProvider(compileUnit.ProgrammingLanguage, out IXRefLocationTextByCompileUnitProvider provider))
            {
                locationText = provider.GetLocationUIText(compileUnit, uid);
                return true;
            }

            locationText = string.Empty;
            return false;
        }

        MultilingualText ILocationTextService.GetXRefLocationUIText(ICoreObject coreSourceBlock, int netid, int uid)
        {
            if (coreSourceBlock == null)
            {
                throw new ArgumentNullException("coreSourceBlock");
            }

            // Returns empty text when the core object has no business-logic block or that block is
            // not an IBlock.
            object businessLogicBlock = IecplUtilities.GetBusinessLogicBlock(coreSourceBlock);
            if (businessLogicBlock == null)
            {
                return "";
            }

            IBlock sourceBlockBl = businessLogicBlock as IBlock;
            if (sourceBlockBl == null)
            {
                return "";
            }

            bool isLockedProtected = false;
            if (sourceBlockBl is ICodeBlock)
            {
                // Only code blocks are checked for locked protection; every other block counts as
                // unprotected.
                isLockedProtected = KhpMatching.Instance.IsBlockKnowHowProtectedAndLocked(coreSourceBlock);
            }

            if (!isLockedProtected)
            {
                if (TryGetLocationUITextFromBlock(sourceBlockBl, netid, uid, out MultilingualText result))
                {
                    return result;
                }
                if (TryGetLocationUITextFromCompileUnit(sourceBlockBl, netid, uid, out result))
                {
                    return result;
                }
            }

            // This line is reached when the block is locked protected or when neither provider
            // applies.
            return DefaultLocationText.GetUIText(sourceBlockBl, netid, isLockedProtected);
        }
    }
    internal class DefaultLocationText
    {
        public static MultilingualText GetUIText(IBlock sourceBlockBl, int netid, bool isLockedProtected)
        {
            if (sourceBlockBl == null)
            {
                throw new ArgumentNullException("sourceBlockBl");
            }

            // The builder is set up with '@', '^' and the XRefBrowsable separators. The unit and
            // root names are set before the usage part.
            XRefStringBuilder xRefStringBuilder = new XRefStringBuilder("@", XRefBrowsable.Separator.Unit, XRefBrowsable.Separator.Path, "^", XRefBrowsable.Separator.Usage);
            // The unit name is added only when the block belongs to a unit with a non-empty name,
            // and it is quoted only if it contains special characters.
            string unitName = sourceBlockBl.UnitCodeElement?.Unit.Name;
            if (!string.IsNullOrEmpty(unitName))
            {
                xRefStringBuilder.SetUnitName(unitName, XRefStringBuilder.Quote.OnSpecialCharacter);
            }

            xRefStringBuilder.SetRootName(sourceBlockBl.Name, XRefStringBuilder.Quote.Never);
            if (isLockedProtected)
            {
                // For locked protected blocks the network is not shown, and the usage is just '?'.
                xRefStringBuilder.SetUsageKind("?");
                return xRefStringBuilder.ToMultilingualText();
            }

            ICompileUnit compileUnit = sourceBlockBl.CompileUnits.TryGetCompileUnit(netid);
            string networkTitleSuffix = string.Empty;
            // Network numbers are 1-based positions in the block's compile unit list. For example,
            // the third unit with the title Init produces the NetworkAbbr resource text followed
            // by 3 (Init).
            int networkNumber = sourceBlockBl.CompileUnits.IndexOf(compileUnit) + 1;
            // The title suffix is added only for a found compile unit with a non-empty title.
            if (compileUnit != null && compileUnit.Title.IsNotEmpty())
            {
                networkTitleSuffix = " (" + compileUnit.Title + ")";
            }

            MultilingualText networkAbbreviation = MultilingualTextFactory.CreateResourceBased("NetworkAbbr", typeof(DisplayInformationResources));
            xRefStringBuilder.SetUsageKind(MultilingualTextFactory.Concat(networkAbbreviation, networkNumber + networkTitleSuffix));
            return xRefStringBuilder.ToMultilingualText();
        }
    }
}
