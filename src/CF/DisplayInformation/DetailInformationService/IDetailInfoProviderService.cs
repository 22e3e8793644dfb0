using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation.DetailInformationService
{
  /// <summary>
  /// Provides language specific display information for a reference.
  /// </summary>
  internal interface IDetailInfoProviderService
  {
    /// <summary>
    /// Returns multilingual text for one reference, given by its source block, network id and uid.
    /// </summary>
    MultilingualText GetXRefDetailInfoUIText( IBlock sourceBlockBl, int netId, int uid, int encodedDetailInfo );
  }
}
