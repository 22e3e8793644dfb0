namespace Siemens.Welrator.PlcLanguages.Crossreference
{
    /// <summary>
    /// Synchronization state of the XRef database.
    /// </summary>
    public enum XRefDataBaseSynchronizationState
    {
        /// <summary>The database does not follow the model yet; nothing is written.</summary>
        Initial = 0,

        /// <summary>The objects are considered; changes are written.</summary>
        ObjectsAreConsidered = 1,
    }
}
