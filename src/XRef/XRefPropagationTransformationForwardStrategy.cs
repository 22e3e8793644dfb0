/*
 * Propagation strategy that leaves a location untouched and returns the same instance it received.
 */
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;
namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager
{
    internal class XRefPropagationTransformationForwardStrategy : IXRefPropagationTransformationStrategy
    {
        public XRefLocation TransformXRef(XRefLocation xRefLocation)
        {
            return xRefLocation;
        }
    }
}
