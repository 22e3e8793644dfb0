using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    /// <summary>
    /// Location text of a reference for the programming language of a compile unit (network).
    /// </summary>
    public interface IXRefLocationTextByCompileUnitProvider
    {
        MultilingualText GetLocationUIText(ICompileUnit compileUnit, int uid);
    }
}
