// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.DomainServices.
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Automation.DomainServices
{
    /// <summary>Looks up the object that typed operand text names.</summary>
    public interface IObjectLookup
    {
        IBrowsable LookUp(ICoreObject target, string memberPath);
        IBrowsable LookUp(ICoreObject target, string memberPath, bool useEditableXref);
    }

    /// <summary>Tags of a controller target.</summary>
    public interface ITagService
    {
        ICoreObject FindRootTagByName(string name, ICoreObject target, string tagTableName, bool caseSensitive);
    }

    /// <summary>Finds the tags (objects with tag logic) below a target, as the host's tag service does.</summary>
    public class RootTagService : ITagService
    {
        public ICoreObject FindRootTagByName(string name, ICoreObject target, string tagTableName, bool caseSensitive) =>
            Tags(target).FirstOrDefault(o => string.Equals(o.Name, name, caseSensitive ? System.StringComparison.Ordinal : System.StringComparison.OrdinalIgnoreCase));

        internal static IEnumerable<ICoreObject> Tags(ICoreObject root) =>
            root.Descendants().Where(o => TagOf(o) != null);

        internal static IBLTag TagOf(ICoreObject coreObject) =>
            coreObject.GetService(typeof(IBusinessLogicConnector)) is IBusinessLogicConnector connector
                ? connector.GetBusinessLogic(BLTag.TagServiceId) as IBLTag : null;
    }

    /// <summary>Parsed address; the stand-in keeps the normalised text.</summary>
    public class AddressDescriptor
    {
        public AddressDescriptor(string address) { Address = address; }
        public string Address { get; }
    }

    public interface IAddressService
    {
        AddressDescriptor GetAddressDescriptor(object addressScope, string tagDataType, string address, IBLDataType dataType);
    }

    public interface IAddressFinder
    {
        IList<IBrowsable> FindTagsByAddressDeep(ICoreObject target, AddressDescriptor addressDescriptor);
    }

    /// <summary>Parses addresses and finds the tags of a target that carry one.</summary>
    public class AddressService : IAddressService, IAddressFinder
    {
        public AddressDescriptor GetAddressDescriptor(object addressScope, string tagDataType, string address, IBLDataType dataType) =>
            new AddressDescriptor(address?.ToUpperInvariant());

        public IList<IBrowsable> FindTagsByAddressDeep(ICoreObject target, AddressDescriptor addressDescriptor) =>
            RootTagService.Tags(target)
                .Where(o => string.Equals(RootTagService.TagOf(o).LogicalAddress, addressDescriptor.Address, System.StringComparison.OrdinalIgnoreCase))
                .OfType<IBrowsable>().ToList();
    }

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
