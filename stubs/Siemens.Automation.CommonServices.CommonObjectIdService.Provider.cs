// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.CommonServices.CommonObjectIdService.Provider.
namespace Siemens.Automation.CommonServices.CommonObjectIdService.Provider
{
    /// <summary>Writes the persistent id of an object; the resolver DLC reads it back.</summary>
    public interface ICommonObjectIdSupport
    {
        string ResolverDlcId { get; }

        /// <summary>Writes the id of the object and returns the object the id is relative to.</summary>
        object WriteId(object commonObject, CommonObjectIdFormat format, ICommonObjectIdWriter writer);
    }

    /// <summary>Resolves a persistent id below its parent object.</summary>
    public interface ICommonObjectIdResolver
    {
        object Resolve(CommonObjectIdFormat format, ICommonObjectIdReader reader, object parent);
    }

    /// <summary>Resolves a persistent id below its parent object, whatever its format.</summary>
    public interface IStrongCommonObjectIdResolver
    {
        object Resolve(ICommonObjectIdReader reader, object parent);
    }
}
