using System.Collections.Generic;

namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager
{
    /// <summary>
    /// Location manager with look-ups by network and UID and a reset
    /// </summary>
    public interface IXRefLocationManagerInternal : IXRefLocationManager
    {
        IEnumerable<XRefLocation> GetLocationsWithNetId(IXRefSymbol xRefSymbol, int netId);
        IEnumerable<XRefLocation> GetLocationsWithNetIdUid(IXRefSymbol xRefSymbol, int netId, int uid);
        IEnumerable<XRefLocation> GetPersistentLocationsWithNetIdUid(IXRefSymbol xRefSymbol, int netId, int uid);
        void Reset();
    }
}
