namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi
{
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Model.Idents;

    /// <summary>
    /// Ident based location manager with look-ups by network and UID and a reset
    /// </summary>
    public interface IIdentCompatibleXRefLocationManagerInternal : IIdentCompatibleXRefLocationManager
    {
        IEnumerable<IIdentXRefLocation> GetLocationsWithNetId(IIdent ident, int netId);
        IEnumerable<IIdentXRefLocation> GetLocationsWithNetIdUid(IIdent ident, int netId, int uId);
        IEnumerable<IIdentXRefLocation> GetPersistentLocationsWithNetIdUid(IIdent ident, int netId, int uid);
        void Reset();
    }
}
