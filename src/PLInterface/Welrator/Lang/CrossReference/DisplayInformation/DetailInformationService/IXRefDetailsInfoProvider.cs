using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    /// <summary>
    /// Gives the "more detail" text of a reference for one detail type.
    /// </summary>
    public interface IXRefDetailsInfoProvider
    {
        /// <summary>
        /// The text of the encoded detail information of the reference at the unit of the network.
        /// </summary>
        MultilingualText GetDetailInfoUIText(ICompileUnit compileUnit, int encodedDetailInfo, int uid);
    }
}
