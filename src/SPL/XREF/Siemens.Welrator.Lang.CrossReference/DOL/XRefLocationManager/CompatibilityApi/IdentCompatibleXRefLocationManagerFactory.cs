namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager.IdentCompatibilityApi
{
    using System;
    using Siemens.Automation.Features;
    using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    /// <summary>
    /// XRefLocationMangerFactory
    /// </summary>
    [Siemens.Automation.ObjectFrame.ExportDlc("Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager.IdentCompatibilityApi.IdentCompatibleXRefLocationManagerFactory")]
    public class IdentCompatibleXRefLocationManagerFactory : DlcBase, IIdentCompatibleXRefLocationManagerFactory
    {
        /// <summary>
        /// Gets a XRefLocationManagerInterface with the given featureset
        /// </summary>
        /// <param name="featureSet">FeatureSet for which a XRefLocationManager should be loaded</param>
        /// <returns>XRefLocationManagerInterface with the properties of the given featureset</returns>
        public IIdentCompatibleXRefLocationManager GetXRefLocationManager(IFeatureSet featureSet)
        {
            // Checked eagerly, so a missing feature set fails here rather than inside the internal
            // factory.
            if (featureSet == null)
            {
                throw new ArgumentNullException(nameof(featureSet));
            }
            // A new internal factory is used per call, so each returned adapter has its own symbol
            // cache and suspension state; nothing is shared between calls.
            var xrefLocationManagerFactory = new XRefLocationManagerFactory();
            return new IdentCompatibleXRefLocationManager(xrefLocationManagerFactory.GetXRefLocationManagerInternal(featureSet));
        }

    }
}
