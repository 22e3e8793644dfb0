// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.Basics.Goto.
using System;
using System.Collections;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Automation.Basics.Goto
{
    /// <summary>What a standard navigator runs: a command on objects with arguments.</summary>
    public class StandardLocationNavigatorData
    {
        public string CommandId { get; set; }
        public ICoreObject[] CommandObjects { get; set; }
        public NameObjectCollection CommandArguments { get; set; }
        public ILocationNavigator ForwardNavigator { get; set; }
        public string LocationText { get; set; }
    }

    /// <summary>The host's navigator that runs a command of the command processor.</summary>
    public sealed class StandardLocationNavigator : ILocationNavigator
    {
        private StandardLocationNavigator(StandardLocationNavigatorData data) { Data = data; }

        public StandardLocationNavigatorData Data { get; }
        public MultiLanguageString LocationText => Data.LocationText;

        public static ILocationNavigator Create(StandardLocationNavigatorData data) => new StandardLocationNavigator(data);

        public bool CanGoto(IWorkingContext workingContext)
        {
            var processor = workingContext?.DlcManager.LoadByDlcId<ICommandProcessor>(DlcIds.Platform.CommonServices.CommandProcessor);
            if (processor == null)
                return false;
            var update = new CommandUIUpdate();
            processor.UpdateUI(update, processor.CreateCommand(Data.CommandId));
            return update.Enabled;
        }

        public void Goto(IWorkingContext workingContext, IMessageCell message)
        {
            var processor = workingContext.DlcManager.LoadByDlcId<ICommandProcessor>(DlcIds.Platform.CommonServices.CommandProcessor);
            var command = processor.CreateCommand(Data.CommandId);
            command.CommandObjects = new ArrayList(Data.CommandObjects ?? new ICoreObject[0]);
            command.Arguments = Data.CommandArguments;
            command.WorkingContext = workingContext;
            processor.Execute(command);
        }

        public event EventHandler Changed { add { } remove { } }

        private sealed class CommandUIUpdate : ICommandUIUpdate
        {
            public MultiLanguageString Text { get; set; }
            public System.Drawing.Icon Icon { get; set; }
            public bool Visible { get; set; }
            public bool Enabled { get; set; }
            public bool Checked { get; set; }
            public bool RadioChecked { get; set; }
        }
    }
}
