using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.Crossreference
{
    /// <summary>
    /// Gives navigators to locations in blocks of a technology.
    /// </summary>
    public interface IXRefLocationNavigator
    {
        /// <summary>
        /// The navigator to the location (network, unit) in the block.
        /// </summary>
        ILocationNavigator GetLocationNavigator(IBlock block, int netid, int uid);
    }
}
