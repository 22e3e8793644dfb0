// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.IdentManager.DOLInternal.Cast.
using System;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Cast
{
    /// <summary>A member as the ident manager's casts hand it out: a service provider of the member's objects.</summary>
    public interface IMember : IServiceProvider
    {
    }
}
