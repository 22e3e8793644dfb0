namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    /// <summary>
    /// Usage kinds of the PLC languages that the XRef infrastructure does not know; they are stored as <c>UsageKind</c>
    /// and so take values beyond the infrastructure's own.
    /// </summary>
    public enum SPLUsageKind
    {
        /// <summary>A structured tag that has a user data type as its data type.</summary>
        SpecificType = 1000
    }
}
