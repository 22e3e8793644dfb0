using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    /// <summary>
    /// Text of the detail information of a reference, for one detail type.
    /// </summary>
    public interface IXRefDetailsInfoProvider
    {
        MultilingualText GetDetailInfoUIText(ICompileUnit compileUnit, int encodedDetailInfo, int uid);
    }
}
