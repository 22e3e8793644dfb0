// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.PlcLanguages.TechnologicalService.
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
    /// <summary>Tells which technology service handles an object.</summary>
    public interface ITechnologicalService
    {
        /// <summary>The DLC id of the technology service of the object, or null.</summary>
        string GetServiceId(ICoreObject coreObject);
    }

    /// <summary>The stand-in's technological service: objects have no technology unless registered.</summary>
    [ExportDlc("Siemens.Welrator.PlcLanguages.TechnologicalService.TechnologicalService")]
    public class TechnologicalService : ITechnologicalService
    {
        public System.Collections.Generic.Dictionary<ICoreObject, string> ServiceIds { get; } = new System.Collections.Generic.Dictionary<ICoreObject, string>();
        public string GetServiceId(ICoreObject coreObject) => coreObject != null && ServiceIds.TryGetValue(coreObject, out var id) ? id : null;
    }
}
