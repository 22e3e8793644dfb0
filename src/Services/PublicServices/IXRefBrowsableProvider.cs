using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.CrossReference.Services
{
    /// <summary>
    /// Gives the browsables that the XRef view navigates to for idents and for instruction proxies.
    /// </summary>
    public interface IXRefBrowsableProvider
    {
        IEnumerable<IBrowsable> GetXRefBrowsables(IEnumerable<IIdent> idents);

        IBrowsable GetXRefBrowsable(IIdent ident);

        IBrowsable GetXRefBrowsable(IIdent ident, bool resolveIdentsWithHiddenLocations);

        IBrowsable GetXRefBrowsable(ICoreObject controllerTarget, Guid typeGuid, Guid versionGuid);
    }
}
