/*
 * Navigates from a cross-reference entry to its object by running the Application.EditObject
 * command on the primary core object through the command processor. The constructor requires a DLC
 * manager and a primary object, resolves the command processor and caches a location text for the
 * whole object. CanGoto checks the object and asks the command processor whether the same command
 * would be enabled, and Goto builds and runs that command. Subclasses change the text and the
 * command through the virtual members.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation._LocationNavigator
{
    internal class StandardLocationNavigator : ILocationNavigator, IComparable
    {
        protected ICoreObject m_PrimaryObject;

        protected ICommandProcessor m_CommandProcessorDlc;

        private readonly MultiLanguageString m_LocationUiText;

        protected IDlcManager m_DlcManager;

        public StandardLocationNavigator(IDlcManager dlcManager, ICoreObject primaryObject)
        {
            if (dlcManager == null)
            {
                throw new ArgumentNullException("dlcManager");
            }

            if (primaryObject == null)
            {
                throw new ArgumentNullException("primaryObject");
            }

            m_PrimaryObject = primaryObject;
            // No command can be built without a command processor, so construction fails with
            // ArgumentException.
            m_CommandProcessorDlc = dlcManager.LoadByDlcId<ICommandProcessor>(DlcIds.Platform.CommonServices.CommandProcessor);
            if (m_CommandProcessorDlc == null)
            {
                throw new ArgumentException("Missing command processor. Please check code!");
            }

            ILocationTextService locationTextService = dlcManager.LoadByDlcId<ILocationTextService>(DlcIds.Iecpl.CrossRef.LocationTextService, ThrowOnError.Yes);
            // Ids of -1 request a text for the object as a whole rather than for a single network
            // or element.
            m_LocationUiText = (MultiLanguageString)locationTextService.GetXRefLocationUIText(m_PrimaryObject, -1, -1);
        }

        public virtual MultiLanguageString LocationText => m_LocationUiText;

        public void Goto(IWorkingContext workingContext, IMessageCell message)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            // In a library-element working context, Goto returns without doing anything and
            // without raising an error.
            if (IsWorkingContextEnvironmentOfTypeLibraryElement(workingContext))
            {
                return;
            }

            // CreateGoToCommand is virtual, so any arguments added by a subclass are included here
            // too.
            ICommand goToCommand = CreateGoToCommand(workingContext);
            m_CommandProcessorDlc.Execute(goToCommand);
        }

        protected static bool IsWorkingContextEnvironmentOfTypeLibraryElement(IWorkingContext workingContext)
        {
            return workingContext.WorkingContextEnvironment == WorkingContextEnvironment.LibraryElement;
        }

        protected virtual ICommand CreateGoToCommand(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            // The command carries the primary object as its only command object, together with the
            // caller's working context.
            ICommand command = m_CommandProcessorDlc.CreateCommand("Application.EditObject");
            IList commandObjects = new ArrayList { m_PrimaryObject };
            command.CommandObjects = commandObjects;
            command.WorkingContext = workingContext;
            return command;
        }

        public virtual bool CanGoto(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                return false;
            }

            // Deleted objects cannot be navigated to. Neither can TechnologicalDataBlockData
            // objects that come from a reference project.
            if (m_PrimaryObject.IsDeleted)
            {
                return false;
            }

            if (ProjectStateHelper.IsFromReferenceProject(m_PrimaryObject) && m_PrimaryObject.IsTypeOf(typeof(TechnologicalDataBlockData)))
            {
                return false;
            }

            // The command processor sets the Enabled flag of this throwaway object for a freshly
            // built Go-to command, and that flag is the result.
            ICommandUIUpdate commandUiUpdate = new CommandUiUpdate();
            m_CommandProcessorDlc.UpdateUI(commandUiUpdate, CreateGoToCommand(workingContext));
            return commandUiUpdate.Enabled;
        }

        public event EventHandler Changed
        {
            add
            {
                // Subscribing to or unsubscribing from Changed throws NotSupportedException.
                throw new NotSupportedException();
            }

            remove
            {
                throw new NotSupportedException();
            }
        }

        int IComparable.CompareTo(object obj)
        {
            // Every comparison returns 0.
            return 0;
        }

        /// <summary>
        /// A plain property holder that only records the values UpdateUI writes.
        /// </summary>
        private sealed class CommandUiUpdate : ICommandUIUpdate
        {
            public MultiLanguageString Text { get; set; }

            Icon ICommandUIUpdate.Icon { get; set; }

            bool ICommandUIUpdate.Visible { get; set; }

            bool ICommandUIUpdate.Enabled { get; set; }

            bool ICommandUIUpdate.Checked { get; set; }

            bool ICommandUIUpdate.RadioChecked { get; set; }
        }
    }
}
