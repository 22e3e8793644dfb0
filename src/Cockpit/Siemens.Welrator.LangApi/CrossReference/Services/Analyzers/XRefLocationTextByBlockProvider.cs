/*
 * Builds the text that describes where a cross-reference location lies when the location is
 * identified only by its block. The block's name with unit goes into a fixed string part with a
 * leading "@" and a trailing " ▶ ". That part is joined with a resource-based text keyed
 * "TypeInstanceReference".
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.CrossReference.Resources;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Automation.Basics.ForeignText;
using Siemens.Welrator.Lang.Model.Constants;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.Lang.CrossReference.Services
{
    /// <summary>
    /// Exported under this name and declared for the LAD and CFC languages only.
    /// </summary>
    [ExportDlc("Siemens.Welrator.Lang.CrossReference.Services.XRefLocationTextByBlockProvider")]
    [SupportedProgrammingLanguage(ProgrammingLanguage.LAD)]
    [SupportedProgrammingLanguage(ProgrammingLanguage.CFC)]
    internal class XRefLocationTextByBlockProvider : AbstractDlc, IXRefLocationTextByBlockProvider
    {
        MultilingualText IXRefLocationTextByBlockProvider.GetLocationUIText(IBlock sourceBlockBl, int netid, int uid)
        {
            if (sourceBlockBl == null) throw new ArgumentNullException("sourceBlockBl");

            var unitInfo = String.Format("@{0}{1}", IecplUtilities.GetNameWithUnit(sourceBlockBl), " ▶ ");
            var unitPrefix = MultilingualTextFactory.CreateStringBased(unitInfo);
            // The resource is located by key, the resource assembly's full name and the resource
            // type's full name.
            var typeInstanceReference = MultilingualTextFactory.CreateResourceBased("TypeInstanceReference",
                                                                    typeof(DisplayInformationResources).Assembly.FullName,
                                                                    typeof(DisplayInformationResources).FullName);
            return MultilingualTextFactory.Concat(unitPrefix, typeInstanceReference);
        }
    }  
}
