namespace Siemens.Welrator.PlcLanguages.CrossReference
{
  using Siemens.Automation.ObjectFrame;

  /// <summary>
  /// The performance trace of the PLC languages' cross-reference.
  /// </summary>
  public interface IIECPL_XRefPerformanceTrace
  {
    /// <summary>
    /// Gets or sets a value indicating whether the trace is written.
    /// </summary>
    bool EnableCrossReferencePerformanceLogging { get; set; }

    /// <summary>
    /// Appends a message about the object to the trace file.
    /// </summary>
    void AddPerformanceTrace(string message, ICoreObject coreObject);
  }
}
