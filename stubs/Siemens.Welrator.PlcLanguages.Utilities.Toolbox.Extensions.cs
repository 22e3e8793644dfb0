// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions
{
    /// <summary>Gives the extension services of a target.</summary>
    public interface ICoreExtensionServiceFacade
    {
        T GetUnitService<T>(ICoreObject target) where T : class;
    }

    /// <summary>The stand-in's facade: a unit service is a service of the target object.</summary>
    public sealed class CoreExtensionFacade : ICoreExtensionServiceFacade
    {
        public static object Instance { get; } = new CoreExtensionFacade();

        public T GetUnitService<T>(ICoreObject target) where T : class => target?.GetService<T>();
    }
}
