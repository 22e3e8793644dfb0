/*
 * Extends the standard navigator so that both the location text and the Go-to command target one
 * network and element inside the code object. The constructor stores the two ids as NetID and UID
 * command arguments and requests a location text for them. CreateGoToCommand then attaches those
 * arguments to the base EditObject command.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation._LocationNavigator
{
    internal class StandardDetailedLocationNavigator : StandardLocationNavigator
    {
        private readonly MultiLanguageString m_LocationUiText;

        private readonly NameObjectCollection m_LocationArguments;

        public StandardDetailedLocationNavigator(IDlcManager dlcManager, ICoreObject codeObject, int netid, int uid)
            : base(dlcManager, codeObject)
        {
            m_LocationArguments = new NameObjectCollection();
            m_LocationArguments.Add("NetID", netid);
            m_LocationArguments.Add("UID", uid);

            ILocationTextService locationTextService = dlcManager.LoadByDlcId<ILocationTextService>(DlcIds.Iecpl.CrossRef.LocationTextService, ThrowOnError.Yes);
            // The base constructor has already computed an object-level text with ids of -1; the
            // LocationText override makes this network-level text the one that is shown.
            m_LocationUiText = (MultiLanguageString)locationTextService.GetXRefLocationUIText(codeObject, netid, uid);
        }

        public override MultiLanguageString LocationText => m_LocationUiText;

        protected override ICommand CreateGoToCommand(IWorkingContext workingContext)
        {
            ICommand command = base.CreateGoToCommand(workingContext);
            command.Arguments = m_LocationArguments;
            return command;
        }
    }
}
