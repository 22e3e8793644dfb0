// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.IdentManager.DOLExternal.DependencyStructures.
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.DependencyStructures
{
    /// <summary>Which idents of an ident manager refer to an object outside the block (a service of the ident manager).</summary>
    public interface IIdentManagerExternalReferenceAccess
    {
        IEnumerable<int> GetIdentRefIds_ForExternalObject(ICoreObject externalObject);
    }
}
