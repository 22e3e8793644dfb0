namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager
{
    using System.Collections.Generic;

    /// <summary>
    /// Symbol of the location manager with its dependency graph
    /// </summary>
    public interface IXRefSymbol
    {
        /// <summary>
        /// Unique identifier
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Symbols this symbol uses as dependency; they get its transformed locations
        /// </summary>
        IEnumerable<IXRefSymbol> UsesAsDependency { get; }

        /// <summary>
        /// Symbols this symbol uses as index; they get its locations as index locations
        /// </summary>
        IEnumerable<IXRefSymbol> UsesAsIndex { get; }

        /// <summary>
        /// Strategy to transform the locations propagated to the dependencies
        /// </summary>
        IXRefPropagationTransformationStrategy GetXRefPropagationTransformationStrategy();
    }
}
