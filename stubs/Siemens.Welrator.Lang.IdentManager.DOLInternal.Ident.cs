// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>The dependency graph of an ident, as the ident manager keeps it.</summary>
    public interface IIdentDependencyInfo
    {
        int RefId { get; }
        IList<IIdent> GetIdentsDependingOnThisIdent();
        IList<IIdent> GetIdentsThisIdentUsesAsDirectDependency();
        IList<IIdent> GetIdentsThisIdentUsesAsIndexDependency();
    }

    /// <summary>An access to a member of a structured tag.</summary>
    public interface IStructuredTagAccess : IIdent
    {
    }
}
