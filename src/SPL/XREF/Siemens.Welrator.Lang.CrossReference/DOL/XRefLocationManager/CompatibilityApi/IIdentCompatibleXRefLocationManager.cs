/*
 * Ident-based counterpart of the symbol location store, working on IIdent and IIdentXRefLocation.
 * It has the same add, remove, dependency and read members. The one member without a counterpart
 * in the symbol store is SuspendActionForwarding.
 */
namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Model.Idents;

    /// <summary>
    /// Ident based location manager: stores the locations of idents and propagates them along their dependencies
    /// </summary>
    public interface IIdentCompatibleXRefLocationManager
    {
        IDisposable SuspendActionForwarding();
        /// <summary>
        /// Each operation in the result carries its own ident, kind and location, which is how the
        /// example prints them.
        /// </summary>
        IIdentCompatibleXRefOperationResult AddLocation(IIdent ident, IIdentXRefLocation identXRefLocation);
        IIdentCompatibleXRefOperationResult RemoveLocation(IIdent ident, IIdentXRefLocation identXRefLocation);
        /// <summary>
        /// Counterpart of RemoveXRefSymbol, taking an ident.
        /// </summary>
        IIdentCompatibleXRefOperationResult RemoveIdent(IIdent ident);
        IIdentCompatibleXRefOperationResult HandleDependencyChanged(IIdent ident, IIdent newDependency);
        IIdentCompatibleXRefOperationResult HandleDependencyDeleted(IIdent ident, IIdent dependency);
        /// <summary>
        /// Locations of one ident. GetPersistentLocations is the persistent variant.
        /// </summary>
        IEnumerable<IIdentXRefLocation> GetLocations(IIdent ident);
        IEnumerable<IIdentXRefLocation> GetPersistentLocations(IIdent ident);
        IEnumerable<KeyValuePair<IIdent, IEnumerable<IIdentXRefLocation>>> GetAllXRefLocations();
        IEnumerable<KeyValuePair<IIdent, IEnumerable<IIdentXRefLocation>>> GetPersistentXRefLocations();
    }
}
