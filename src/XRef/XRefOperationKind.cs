namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager
{
    /// <summary>
    /// Kind of an operation executed on the location table
    /// </summary>
    public enum XRefOperationKind
    {
        Added,
        Removed
    }
}
