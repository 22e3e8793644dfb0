using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.Crossreference
{
    /// <summary>
    /// Navigator to a reference location that a technology service gives for its blocks.
    /// </summary>
    public interface IXRefLocationNavigator
    {
        /// <summary>
        /// Navigator to the location netid/uid inside the given block.
        /// </summary>
        ILocationNavigator GetLocationNavigator(IBlock sourceBlockBl, int netid, int uid);
    }
}
