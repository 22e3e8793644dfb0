namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi
{
    using Siemens.Automation.Features;

    /// <summary>
    /// Gives the ident based location manager for the host's features
    /// </summary>
    public interface IIdentCompatibleXRefLocationManagerFactory
    {
        IIdentCompatibleXRefLocationManager GetXRefLocationManager(IFeatureSet featureSet);
    }
}
