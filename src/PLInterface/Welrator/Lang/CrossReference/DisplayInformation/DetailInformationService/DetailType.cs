namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    /// <summary>
    /// Kind of the detail information of a reference: the highest byte of the encoded detail information.
    /// </summary>
    public enum DetailType
    {
        /// <summary>No detail.</summary>
        None = 0,
    }
}
