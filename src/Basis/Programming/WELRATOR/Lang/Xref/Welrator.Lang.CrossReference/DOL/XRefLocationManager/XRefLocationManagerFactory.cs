/*
 * Creates location managers for a host feature set. When the new XRef handling feature switch is
 * enabled, each call builds a fresh XRefLocationManager with its own empty cache; otherwise it
 * returns a NullObjectXRefLocationManager. The public and the internal contract methods share one
 * creation path.
 */
using System;

using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.Features;
using XRefLocationManagerInternal = Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;

namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager
{
    /// <summary>
    /// Factory class for <see cref="IXRefLocationManager"/>
    /// </summary>
    [Siemens.Automation.ObjectFrame.ExportDlc("Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager.XRefLocationManagerFactory")]
    public class XRefLocationManagerFactory : DlcBase, IXRefLocationManagerFactory
    {
        #region interface IXRefLocationManagerFactory

        /// <summary>
        /// To be used by clients of <see cref="XRefLocationManagerInternal.IXRefLocationManager"/> contract.
        /// </summary>
        /// <param name="featureSet">Host featureSet</param>
        /// <returns><see cref="XRefLocationManagerInternal.IXRefLocationManager"/></returns>
        public XRefLocationManagerInternal.IXRefLocationManager GetXRefLocationManager(IFeatureSet featureSet)
        {
            // Goes through the internal method, so both contracts get the same feature check and
            // the same kind of object.
            return GetXRefLocationManagerInternal(featureSet);
        }

        /// <summary>
        /// To be used by clients of <see cref="XRefLocationManagerInternal.IXRefLocationManagerInternal"/> contract.
        /// </summary>
        /// <param name="featureSet">Host featureSet</param>
        /// <returns><see cref="XRefLocationManagerInternal.IXRefLocationManagerInternal"/></returns>
        public XRefLocationManagerInternal.IXRefLocationManagerInternal GetXRefLocationManagerInternal(
            IFeatureSet featureSet)
        {
            if (featureSet == null)
                throw new ArgumentNullException("featureSet");

            if (IsNewXRefHandlingFeatureEnabled(featureSet))
            {
                // Instances are not cached: two calls for the same feature set return separate
                // managers that share no locations.
                return new XRefLocationManager();
            }

            return new NullObjectXRefLocationManager();
        }

        #endregion

        #region private functions

        private bool IsNewXRefHandlingFeatureEnabled(IFeatureSet featureSet)
        {
            // The switch is read on every call, so a change to the feature set affects only
            // managers created afterwards.
            return featureSet.IsEnabled("Welrator-Lang-CrossReference-NewXRefHandling");
        }

        #endregion
    }
}
