namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager.CompatibilityApi
{
    using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;
    using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Model.Idents;

    /// <summary>
    ///  Represents a executed operation of the XRefLocationManager plus the required additional data
    ///  The additional information is used for notifications in the xref view.
    /// </summary>
    internal class IdentCompatibleXRefOperation : IIdentCompatibleXRefOperation
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="operation">wrapped xref operation</param>
        internal IdentCompatibleXRefOperation(IXRefOperation operation)
        {
            // operation.Symbol must be an ICompatibleXRefSymbol and operation.Location an
            // IIdentXRefLocation, or these casts throw InvalidCastException. Values are read once
            // here, so later changes to the wrapped operation are not seen.
            Ident = ((ICompatibleXRefSymbol) operation.Symbol).Ident;
            Location = (IIdentXRefLocation) operation.Location;
            OperationKind = operation.OperationKind;
        }

        /// <summary>
        /// Ident referenced in the xref symbol
        /// </summary>
        public IIdent Ident { get; }

        /// <summary>
        /// Reference of the xref Symbol
        /// </summary>
        public IIdentXRefLocation Location { get; }

        /// <summary>
        /// Operation Kind of the xref operation
        /// </summary>
        public XRefOperationKind OperationKind { get; }
    }
}
