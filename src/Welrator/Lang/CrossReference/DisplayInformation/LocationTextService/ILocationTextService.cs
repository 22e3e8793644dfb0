using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation
{
  /// <summary>
  /// Gives the location texts of the XRef view.
  /// </summary>
  public interface ILocationTextService
  {
    /// <summary>
    /// The text of a location in a block: network and unit; -1 for a location that is the block itself.
    /// </summary>
    MultilingualText GetXRefLocationUIText(ICoreObject coreBlock, int netid, int uid);
  }
}
