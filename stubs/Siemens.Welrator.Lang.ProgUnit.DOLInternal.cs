// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.ProgUnit.DOLInternal.
using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
    /// <summary>Gives the unit services of a PLC.</summary>
    public interface ICoreExtensionServiceFacade
    {
        T GetUnitService<T>(ICoreObject target) where T : class;
    }

    /// <summary>The unit services are the services of the PLC target.</summary>
    public sealed class CoreExtensionFacade : ICoreExtensionServiceFacade
    {
        public static object Instance { get; } = new CoreExtensionFacade();

        public T GetUnitService<T>(ICoreObject target) where T : class => (target as IServiceProvider)?.GetService(typeof(T)) as T;
    }
}
