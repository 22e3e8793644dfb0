// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.ObjectFrame.BusinessLogic.
using System.Collections.Generic;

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

    /// <summary>Business logic objects kept by service id.</summary>
    public class BusinessLogicConnector : IBusinessLogicConnector
    {
        private readonly Dictionary<string, IBusinessLogicObject> m_Objects = new Dictionary<string, IBusinessLogicObject>();
        public BusinessLogicConnector Add(string serviceId, IBusinessLogicObject businessLogic) { m_Objects[serviceId] = businessLogic; return this; }
        public IBusinessLogicObject GetBusinessLogic(string serviceId) => serviceId != null && m_Objects.TryGetValue(serviceId, out var o) ? o : null;
    }
}
