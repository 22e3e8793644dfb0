// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.DomainServices.
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;

namespace Siemens.Automation.DomainServices
{
    /// <summary>The business logic of a PLC tag.</summary>
    public interface IBLTag : IBusinessLogicObject
    {
        /// <summary>The data type (a PLC data type for a structured tag).</summary>
        IBusinessLogicObject DataType { get; }
        string DataTypeName { get; }
        string LogicalAddress { get; }
        string Comment { get; }
    }

    /// <summary>The stand-in's tag logic; the tag's <see cref="IBusinessLogicConnector"/> gives it under "Siemens.Automation.DomainServices.TagService".</summary>
    public class BLTag : IBLTag, IBusinessLogicConnector
    {
        public const string TagServiceId = "Siemens.Automation.DomainServices.TagService";

        public BLTag(ICoreObject tag, string dataTypeName, string logicalAddress, ICoreObject dataType = null)
        {
            CoreObject = tag;
            DataTypeName = dataTypeName;
            LogicalAddress = logicalAddress;
            DataType = dataType == null ? null : new BusinessLogicObject(dataType);
        }

        public ICoreObject CoreObject { get; }
        public IBusinessLogicObject DataType { get; }
        public string DataTypeName { get; }
        public string LogicalAddress { get; }
        public string Comment { get; set; } = string.Empty;

        public IBusinessLogicObject GetBusinessLogic(string businessLogicId) => businessLogicId == TagServiceId ? this : null;

        private sealed class BusinessLogicObject : IBusinessLogicObject
        {
            public BusinessLogicObject(ICoreObject coreObject) { CoreObject = coreObject; }
            public ICoreObject CoreObject { get; }
        }
    }
}
