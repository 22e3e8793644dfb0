/*
 * Chooses the navigator that jumps from a cross-reference entry to its location in a block. A
 * technology-specific navigator is tried first. The technological service maps the block's core
 * object to a service id, that id is loaded through the DLC manager, and the result is used if it
 * is, or serves, an IXRefLocationNavigator. Otherwise a StandardDetailedLocationNavigator is
 * created for the block's network and element.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation._LocationNavigator;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Crossreference;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation.LocationNavigatorService
{
    internal class LocationNavigatorProviderService
    {
        private readonly IDlcManager m_DlcManager;

        private readonly PlcLanguages.TechnologicalService.ITechnologicalService m_TechnologyService;

        public LocationNavigatorProviderService(IDlcManager dlcManager)
        {
            if (dlcManager == null)
            {
                throw new ArgumentNullException("dlcManager");
            }
            m_DlcManager = dlcManager;
            // The service is loaded by name once, in the constructor; the as cast leaves the field
            // null when the loaded object is not an ITechnologicalService.
            m_TechnologyService = dlcManager.Load("Siemens.Welrator.PlcLanguages.TechnologicalService.TechnologicalService") as PlcLanguages.TechnologicalService.ITechnologicalService;
        }

        public ILocationNavigator GetXRefLocationNavigator(IBlock sourceBlockBl, int netid, int uid)
        {
            if (sourceBlockBl == null)
            {
                throw new ArgumentNullException("sourceBlockBl");
            }

            if (TryGetTechnologyLocationNavigator(sourceBlockBl, netid, uid, out ILocationNavigator locationNavigator))
            {
                return locationNavigator;
            }

            // This fallback navigator carries netid and uid, so Go-to targets the exact network
            // and element.
            return new StandardDetailedLocationNavigator(m_DlcManager, sourceBlockBl.CoreObject, netid, uid);
        }

        private bool TryGetTechnologyLocationNavigator(IBlock sourceBlockBl, int netid, int uid, out ILocationNavigator locationNavigator)
        {
            locationNavigator = null;
            if (TryGetTechnologyXRefLocationNavigator(sourceBlockBl.CoreObject, out IXRefLocationNavigator xRefLocationNavigator))
            {
                // The technology navigator builds the concrete ILocationNavigator from the
                // business-logic block, the network id and the uid.
                locationNavigator = xRefLocationNavigator.GetLocationNavigator(sourceBlockBl, netid, uid);
                return true;
            }

            return false;
        }

        private bool TryGetTechnologyXRefLocationNavigator(ICoreObject codeObject, out IXRefLocationNavigator xRefLocationNavigator)
        {
            xRefLocationNavigator = null;
            string serviceId = m_TechnologyService.GetServiceId(codeObject);
            // A null or empty service id means the object has no technology-specific navigation.
            if (string.IsNullOrEmpty(serviceId))
            {
                return false;
            }

            object loadedDlc = m_DlcManager.Load(serviceId);
            xRefLocationNavigator = loadedDlc as IXRefLocationNavigator;
            if (xRefLocationNavigator != null)
            {
                return true;
            }

            // A loaded DLC that does not implement the interface itself may still expose it as a
            // service.
            if (loadedDlc is IServiceProvider serviceProvider)
            {
                xRefLocationNavigator = serviceProvider.GetService(typeof(IXRefLocationNavigator)) as IXRefLocationNavigator;
                if (xRefLocationNavigator != null)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
