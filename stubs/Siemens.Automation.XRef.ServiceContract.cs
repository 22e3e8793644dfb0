// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.XRef.ServiceContract.
using System.Collections.Generic;
using Siemens.Automation.XRef.Data;

namespace Siemens.Automation.XRef.ServiceContract
{
    /// <summary>Gives objects related to a hierarchy object only indirectly (through an instance).</summary>
    public interface IIndirectedObjectsProvider
    {
        IEnumerable<IXRefHierarchyObject> GetIndirectedObjects(IXRefHierarchyObject hierarchy);
    }
}
