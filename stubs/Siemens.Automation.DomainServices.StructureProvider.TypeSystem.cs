// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.DomainServices.StructureProvider.TypeSystem.
using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Automation.DomainServices.StructureProvider.TypeSystem
{
    /// <summary>The data type of a structure item.</summary>
    public interface IDataType
    {
        string Name { get; }
        bool IsStruct { get; }
        bool IsArray { get; }
        int BitLength { get; }
    }

    public class DataType : IDataType, IStructureDataType
    {
        public DataType(string name, int bitLength, bool isStruct = false, bool isArray = false)
        {
            Name = name;
            BitLength = bitLength;
            IsStruct = isStruct;
            IsArray = isArray;
        }

        public string Name { get; }
        public bool IsStruct { get; }
        public bool IsArray { get; }
        public int BitLength { get; }
    }
}
