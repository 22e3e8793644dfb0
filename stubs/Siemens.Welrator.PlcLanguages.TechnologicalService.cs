// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.PlcLanguages.TechnologicalService.
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
    /// <summary>Tells which technology service (a DLC id) owns a block.</summary>
    public interface ITechnologicalService
    {
        string GetServiceId(ICoreObject coreObject);
    }

    /// <summary>Keeps the technology service id of the blocks it is told of; other blocks have none.</summary>
    public class TechnologicalService : ITechnologicalService
    {
        private readonly Dictionary<ICoreObject, string> m_ServiceIds = new Dictionary<ICoreObject, string>();
        public void Assign(ICoreObject coreObject, string serviceId) => m_ServiceIds[coreObject] = serviceId;
        public string GetServiceId(ICoreObject coreObject) => coreObject != null && m_ServiceIds.TryGetValue(coreObject, out var id) ? id : string.Empty;
    }
}
