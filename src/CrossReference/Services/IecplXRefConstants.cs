namespace Siemens.Welrator.PlcLanguages.CrossReference
{
  /// <summary>
  /// Constants of the PLC languages' cross-reference.
  /// </summary>
  public static class IecplXRefConstants
  {
    /// <summary>
    /// Update context of link changes that keep the incoming links of the object.
    /// </summary>
    public const XRefUpdateContext XRefUpdateContext_KeepIncomings = XRefUpdateContext.KeepIncomings;
  }
}
