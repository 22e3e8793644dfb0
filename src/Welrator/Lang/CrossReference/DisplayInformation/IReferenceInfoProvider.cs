using Siemens.Automation.XRef.Data;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation
{
  /// <summary>
  /// Provides additional display information for a reference.
  /// </summary>
  public interface IReferenceInfoProvider
  {
    /// <summary>
    /// Both methods take no arguments, so each provider answers for one fixed reference.
    /// </summary>
    UsageKind GetUsageKind();
    XRefRelationType GetXRefRelationType();
  }
}
