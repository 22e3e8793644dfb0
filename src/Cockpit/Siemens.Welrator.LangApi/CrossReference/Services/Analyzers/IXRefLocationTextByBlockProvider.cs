using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    /// <summary>
    /// Location text of a reference for the programming language of a block.
    /// </summary>
    public interface IXRefLocationTextByBlockProvider
    {
        MultilingualText GetLocationUIText(IBlock sourceBlockBl, int netid, int uid);
    }
}
