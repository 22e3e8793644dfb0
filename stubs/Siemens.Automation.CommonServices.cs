// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.CommonServices.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using Siemens.Automation.Basics;

namespace Siemens.Automation.CommonServices
{
    /// <summary>Where a navigation failure is reported.</summary>
    public interface IMessageCell
    {
    }

    /// <summary>Leads the user to a location (opens an editor there).</summary>
    public interface ILocationNavigator
    {
        MultiLanguageString LocationText { get; }
        void Goto(IWorkingContext workingContext, IMessageCell message);
        bool CanGoto(IWorkingContext workingContext);
        event EventHandler Changed;
    }

    /// <summary>Named command arguments; names compare case-insensitively.</summary>
    public class NameObjectCollection : NameObjectCollectionBase
    {
        public void Add(string name, object value) => BaseAdd(name, value);
        public object this[string name] => BaseGet(name);
        public string[] Names => BaseGetAllKeys();
    }

    /// <summary>A command of the application with its objects and arguments.</summary>
    public interface ICommand
    {
        string CommandId { get; }
        IList CommandObjects { get; set; }
        NameObjectCollection Arguments { get; set; }
        IWorkingContext WorkingContext { get; set; }
    }

    /// <summary>The UI state of a command.</summary>
    public interface ICommandUIUpdate
    {
        MultiLanguageString Text { get; set; }
        Icon Icon { get; set; }
        bool Visible { get; set; }
        bool Enabled { get; set; }
        bool Checked { get; set; }
        bool RadioChecked { get; set; }
    }

    /// <summary>Creates and runs the application's commands.</summary>
    public interface ICommandProcessor
    {
        ICommand CreateCommand(string commandId);
        void Execute(ICommand command);
        void UpdateUI(ICommandUIUpdate update, ICommand command);
    }

    /// <summary>Records the commands it runs; a command is enabled unless its id is disabled.</summary>
    public class CommandProcessor : ICommandProcessor
    {
        public List<ICommand> Executed { get; } = new List<ICommand>();
        public HashSet<string> Disabled { get; } = new HashSet<string>();

        public ICommand CreateCommand(string commandId) => new Command(commandId);
        public void Execute(ICommand command) => Executed.Add(command);
        public void UpdateUI(ICommandUIUpdate update, ICommand command) => update.Enabled = !Disabled.Contains(command.CommandId);

        private sealed class Command : ICommand
        {
            public Command(string commandId) { CommandId = commandId; }
            public string CommandId { get; }
            public IList CommandObjects { get; set; }
            public NameObjectCollection Arguments { get; set; }
            public IWorkingContext WorkingContext { get; set; }
        }
    }

    /// <summary>Draws icons over each other.</summary>
    public interface IIconService
    {
        ImageResource Merge(ImageResource baseImage, ImageResource overlay);
    }

    public class IconService : IIconService
    {
        public ImageResource Merge(ImageResource baseImage, ImageResource overlay) => ImageResource.Merge(baseImage, overlay);
    }
}
