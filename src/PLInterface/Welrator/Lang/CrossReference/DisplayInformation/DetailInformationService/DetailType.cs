namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    /// <summary>
    /// Kind of the detail information of a reference: the top byte of the encoded detail information.
    /// </summary>
    public enum DetailType
    {
        None = 0,
        Operator = 1,
        Edge = 2,
        Parameter = 3
    }
}
