// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.ObjectFrame.BusinessLogic.
namespace Siemens.Automation.ObjectFrame.BusinessLogic
{
    /// <summary>An object of a business logic, bound to its core object.</summary>
    public interface IBusinessLogicObject
    {
        ICoreObject CoreObject { get; }
    }

    /// <summary>Gives the business logics of an object by id.</summary>
    public interface IBusinessLogicConnector
    {
        IBusinessLogicObject GetBusinessLogic(string businessLogicId);
    }
}
