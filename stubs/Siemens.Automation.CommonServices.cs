// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.CommonServices.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Automation.CommonServices
{
    /// <summary>A place the XRef view can navigate to.</summary>
    public interface ILocationNavigator
    {
        MultiLanguageString LocationText { get; }
        void Goto(IWorkingContext workingContext, IMessageCell message);
        bool CanGoto(IWorkingContext workingContext);
        event EventHandler Changed;
    }

    /// <summary>Receives messages of a navigation.</summary>
    public interface IMessageCell
    {
    }

    /// <summary>A command of the engineering system.</summary>
    public interface ICommand
    {
        string CommandID { get; }
        NameObjectCollection Arguments { get; set; }
        IList CommandObjects { get; set; }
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

    /// <summary>Arguments of the command processor's events.</summary>
    public class CommandCancelEventArgs : EventArgs
    {
        public CommandCancelEventArgs(ICommand rootCommand) { RootCommand = rootCommand; }
        public ICommand RootCommand { get; }
        public bool Cancel { get; set; }
    }

    /// <summary>Creates and executes commands.</summary>
    public interface ICommandProcessor
    {
        ICommand CreateCommand(string commandId);
        void Execute(ICommand command);
        void UpdateUI(ICommandUIUpdate update, ICommand command);
        event EventHandler<CommandCancelEventArgs> Executing;
        event EventHandler<CommandCancelEventArgs> Executed;
    }

    /// <summary>Merges icons.</summary>
    public interface IIconService
    {
        ImageResource Merge(ImageResource baseImage, ImageResource overlay);
    }

    /// <summary>The stand-in's command: what a handler would get; <see cref="Handler"/> runs on execution.</summary>
    public class Command : ICommand
    {
        public Command(string commandId) { CommandID = commandId; }
        public string CommandID { get; }
        public NameObjectCollection Arguments { get; set; }
        public IList CommandObjects { get; set; }
        public IWorkingContext WorkingContext { get; set; }
        public Action<ICommand> Handler { get; set; }
    }

    /// <summary>The stand-in's command processor: raises Executing, runs the command's handler, raises Executed, and keeps the executed commands.</summary>
    [ExportDlc(DlcIds.Platform.CommonServices.CommandProcessor)]
    public class CommandProcessor : ICommandProcessor
    {
        public List<ICommand> ExecutedCommands { get; } = new List<ICommand>();
        public event EventHandler<CommandCancelEventArgs> Executing;
        public event EventHandler<CommandCancelEventArgs> Executed;

        public ICommand CreateCommand(string commandId) => new Command(commandId);

        public void Execute(ICommand command)
        {
            var args = new CommandCancelEventArgs(command);
            Executing?.Invoke(this, args);
            if (args.Cancel)
                return;
            (command as Command)?.Handler?.Invoke(command);
            ExecutedCommands.Add(command);
            Executed?.Invoke(this, args);
        }

        /// <summary>Ids of commands that are not enabled now.</summary>
        public HashSet<string> Disabled { get; } = new HashSet<string>();

        public void UpdateUI(ICommandUIUpdate update, ICommand command) => update.Enabled = command != null && !Disabled.Contains(command.CommandID);
    }

    /// <summary>The stand-in's icon service: a merged icon is named after both parts.</summary>
    [ExportDlc("Siemens.Automation.CommonServices.IconService")]
    public class IconService : IIconService
    {
        public ImageResource Merge(ImageResource baseImage, ImageResource overlay) =>
            baseImage == null ? overlay : overlay == null ? baseImage : new ImageResource(baseImage.Name + "+" + overlay.Name);
    }

    /// <summary>Browses the object tree the way a view shows it.</summary>
    public interface IGenericBrowser
    {
        void InitBrowser(string viewName);
        void DefineViewScope(string viewScope);
        IEnumerable<IBrowsable> GetChildren(IBrowsable parent);
    }

    /// <summary>The stand-in's generic browser: once initialized, it lists the children of an object that are not deleted.</summary>
    [ExportDlc(DlcIds.Platform.CommonServices.GenericBrowser)]
    public class GenericBrowserService : IGenericBrowser
    {
        public string ViewName { get; private set; }
        public string ViewScope { get; private set; }

        public void InitBrowser(string viewName) { ViewName = viewName; }
        public void DefineViewScope(string viewScope) { ViewScope = viewScope; }

        public IEnumerable<IBrowsable> GetChildren(IBrowsable parent)
        {
            if (ViewName == null)
                throw new InvalidOperationException("The generic browser is not initialized.");
            var coreObject = parent.AccessService<ICoreObject>();
            return coreObject == null ? Enumerable.Empty<IBrowsable>() : coreObject.Children.Where(c => !c.IsDeleted).OfType<IBrowsable>().ToList();
        }
    }

    /// <summary>Named command arguments; names are compared without case.</summary>
    public class NameObjectCollection : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        public void Add(string name, object value) => m_Values.Add(name, value);
        public object this[string name] => m_Values.TryGetValue(name, out var value) ? value : null;
        public int Count => m_Values.Count;
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => m_Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
