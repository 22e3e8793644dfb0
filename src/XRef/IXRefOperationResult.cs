using System.Collections.Generic;

namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager
{
    /// <summary>
    /// Result of a call to the location manager: the operations it executed
    /// </summary>
    public interface IXRefOperationResult
    {
        IEnumerable<IXRefOperation> ExectutedOperations { get; }
    }
}
