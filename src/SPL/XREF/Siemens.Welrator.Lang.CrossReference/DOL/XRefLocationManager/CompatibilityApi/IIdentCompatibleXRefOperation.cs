namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi
{
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Model.Idents;

    /// <summary>
    /// An operation executed on the location of an ident
    /// </summary>
    public interface IIdentCompatibleXRefOperation
    {
        IIdent Ident { get; }
        IIdentXRefLocation Location { get; }
        XRefOperationKind OperationKind { get; }
    }
}
