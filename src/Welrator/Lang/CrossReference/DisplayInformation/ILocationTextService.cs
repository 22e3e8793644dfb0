using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation
{
  /// <summary>
  /// Gives the location text of a reference inside a block (e.g. "@Block ▶ NW2 (title)").
  /// </summary>
  public interface ILocationTextService
  {
    MultilingualText GetXRefLocationUIText(ICoreObject coreSourceBlock, int netid, int uid);
  }
}
