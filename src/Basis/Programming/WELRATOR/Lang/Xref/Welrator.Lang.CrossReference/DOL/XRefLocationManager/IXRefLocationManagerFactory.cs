using Siemens.Automation.Features;

namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager
{
    /// <summary>
    /// Gives the location manager for the host's features
    /// </summary>
    public interface IXRefLocationManagerFactory
    {
        IXRefLocationManager GetXRefLocationManager(IFeatureSet featureSet);
        IXRefLocationManagerInternal GetXRefLocationManagerInternal(IFeatureSet featureSet);
    }
}
