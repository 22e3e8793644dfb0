namespace Siemens.Welrator.PlcLanguages.CrossReference
{
  using Siemens.Automation.Basics.Browsing;
  using Siemens.Automation.XRef.Data;

  /// <summary>
  /// Lookups for clients of the XRef data of the PLC languages.
  /// </summary>
  public interface IIECPL_XRefClientSupport
  {
    /// <summary>
    /// The source hierarchy object of a block with the location of one of its interface members.
    /// </summary>
    IXRefHierarchyObject GetXRefHierarchyObjectForSourceObjectWithInterfaceLocation(IBrowsable sourceBrowsable, IBrowsable memberBrowsable);
  }
}
