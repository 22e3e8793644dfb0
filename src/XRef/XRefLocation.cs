using Siemens.Welrator.Lang.Model.Idents;
using IdentAccessKind = Siemens.Welrator.Lang.Model.Idents.XRefAccessKind;

namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager
{
    /// <summary>
    /// Location of a reference to a symbol; compares by value over all its fields
    /// </summary>
    public sealed record XRefLocation(XRefAccessKind AccessKind, int LineNo, string Name, int NetID, int OperationID, int UID, bool XRefHidden)
    {
        /// <summary>
        /// Converts a location of the ident manager
        /// </summary>
        public static explicit operator XRefLocation(IIdentXRefLocation location)
        {
            return new XRefLocation((XRefAccessKind)location.AccessKind, location.LineNo, location.Name,
                location.NetID, location.OperationID, location.UID, location.XRefHidden);
        }

        /// <summary>
        /// Converts to a location of the ident manager
        /// </summary>
        public static implicit operator IIdentXRefLocation(XRefLocation location)
        {
            if (location == null)
                return default(IIdentXRefLocation);

            return new IIdentXRefLocation((IdentAccessKind)location.AccessKind, location.LineNo, location.Name,
                location.NetID, location.OperationID, location.UID, location.XRefHidden);
        }
    }
}
