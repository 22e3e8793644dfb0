// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.Basics.Goto.
using System;
using System.Collections;
using Siemens.Automation.CommonServices;

namespace Siemens.Automation.Basics.Goto
{
    /// <summary>What a standard navigator runs: an editor command on objects with arguments.</summary>
    public class StandardLocationNavigatorData
    {
        public string CommandId { get; set; }
        public IList CommandObjects { get; set; }
        public NameObjectCollection CommandArguments { get; set; }
        public ILocationNavigator ForwardNavigator { get; set; }
        public MultiLanguageString LocationText { get; set; }
    }

    /// <summary>Navigator that runs a command of the working context's command processor.</summary>
    public sealed class StandardLocationNavigator : ILocationNavigator
    {
        private StandardLocationNavigator(StandardLocationNavigatorData data) { Data = data; }

        public static ILocationNavigator Create(StandardLocationNavigatorData data) => new StandardLocationNavigator(data);

        public StandardLocationNavigatorData Data { get; }
        public MultiLanguageString LocationText => Data.LocationText;
        public event EventHandler Changed { add { } remove { } }

        public bool CanGoto(IWorkingContext workingContext)
        {
            var processor = Processor(workingContext);
            if (processor == null)
                return false;
            var update = new CommandUIUpdate();
            processor.UpdateUI(update, CreateCommand(processor, workingContext));
            return update.Enabled;
        }

        public void Goto(IWorkingContext workingContext, IMessageCell message)
        {
            var processor = Processor(workingContext);
            if (processor != null)
                processor.Execute(CreateCommand(processor, workingContext));
            else
                Data.ForwardNavigator?.Goto(workingContext, message);
        }

        private static ICommandProcessor Processor(IWorkingContext workingContext) =>
            workingContext?.DlcManager.Load(Siemens.Welrator.PlcLanguages.Utilities.DlcIds.Platform.CommonServices.CommandProcessor) as ICommandProcessor;

        private sealed class CommandUIUpdate : ICommandUIUpdate
        {
            public MultiLanguageString Text { get; set; }
            public System.Drawing.Icon Icon { get; set; }
            public bool Visible { get; set; }
            public bool Enabled { get; set; }
            public bool Checked { get; set; }
            public bool RadioChecked { get; set; }
        }

        private ICommand CreateCommand(ICommandProcessor processor, IWorkingContext workingContext)
        {
            var command = processor.CreateCommand(Data.CommandId);
            command.CommandObjects = Data.CommandObjects;
            command.Arguments = Data.CommandArguments;
            command.WorkingContext = workingContext;
            return command;
        }
    }
}
