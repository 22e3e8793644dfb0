namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager
{
    /// <summary>
    /// Transforms a location of a symbol into the location propagated to its dependencies
    /// </summary>
    public interface IXRefPropagationTransformationStrategy
    {
        XRefLocation TransformXRef(XRefLocation xRefLocation);
    }
}
