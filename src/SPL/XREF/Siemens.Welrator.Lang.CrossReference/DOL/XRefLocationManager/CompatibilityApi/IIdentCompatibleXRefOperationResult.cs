namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi
{
    using System.Collections.Generic;

    /// <summary>
    /// Result of a call to the ident based location manager: the operations it executed
    /// </summary>
    public interface IIdentCompatibleXRefOperationResult
    {
        IEnumerable<IIdentCompatibleXRefOperation> ExectutedOperations { get; }
    }
}
