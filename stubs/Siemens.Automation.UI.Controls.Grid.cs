// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.UI.Controls.Grid.
namespace Siemens.Automation.UI.Controls.Grid
{
    /// <summary>Provides the solutions of an auto-completion.</summary>
    public interface IAutoCompletionSolutionProvider
    {
    }

    /// <summary>Provides the session of an auto-completion.</summary>
    public interface IAutoCompletionSessionInfoProvider
    {
    }
}
