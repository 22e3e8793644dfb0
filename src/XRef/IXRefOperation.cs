namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager
{
    /// <summary>
    /// An operation executed on the location of a symbol
    /// </summary>
    public interface IXRefOperation
    {
        XRefLocation Location { get; }
        XRefOperationKind OperationKind { get; }
        IXRefSymbol Symbol { get; }
    }
}
