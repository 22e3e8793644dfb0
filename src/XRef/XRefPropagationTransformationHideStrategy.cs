/*
 * Propagation strategy that returns a copy of the location with every field kept except the hidden
 * flag, which it always sets to true.
 */
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;
namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager
{
    internal class XRefPropagationTransformationHideStrategy : IXRefPropagationTransformationStrategy
    {
        public XRefLocation TransformXRef(XRefLocation xRefLocation)
        {
            return new XRefLocation(xRefLocation.AccessKind, xRefLocation.LineNo, xRefLocation.Name,
                xRefLocation.NetID, xRefLocation.OperationID, xRefLocation.UID, true);
        }
    }
}
