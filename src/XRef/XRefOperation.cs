/*
 * Records one cross-reference operation as a plain value: the symbol it touched, the kind of
 * operation and the location where it happened. All three are fixed at construction.
 */
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;
namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager
{
    internal class XRefOperation : IXRefOperation
    {
        internal XRefOperation(IXRefSymbol symbol, XRefOperationKind kind, XRefLocation location)
        {
            Symbol = symbol;
            OperationKind = kind;
            Location = location;
        }

        public XRefLocation Location { get; private set; }
        public XRefOperationKind OperationKind { get; private set; }
        public IXRefSymbol Symbol { get; private set; }
    }
}
