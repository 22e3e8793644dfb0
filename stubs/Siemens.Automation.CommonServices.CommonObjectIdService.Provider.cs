// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.CommonServices.CommonObjectIdService.Provider.
namespace Siemens.Automation.CommonServices.CommonObjectIdService.Provider
{
    /// <summary>Writes the common object id of an object.</summary>
    public interface ICommonObjectIdSupport
    {
    }
}
