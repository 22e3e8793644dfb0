// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.XRef.Data.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.XRef.Data
{
    /// <summary>Immutable byte blob compared by value; writers and readers are little-endian.</summary>
    public sealed class Binary : IEquatable<Binary>
    {
        public static readonly Binary Empty = new Binary(new byte[0]);
        private readonly byte[] m_Bytes;

        public Binary(byte[] bytes) { m_Bytes = bytes ?? new byte[0]; }

        public byte[] Bytes => (byte[])m_Bytes.Clone();
        public bool IsEmpty => m_Bytes.Length == 0;
        public int Length => m_Bytes.Length;

        public static IBinaryWriter CreateWriter() => new BinaryWriter();
        public static IBinaryWriter CreateWriter(int capacity) => new BinaryWriter();
        public BinaryReader CreateReader() => new BinaryReader(m_Bytes);

        public bool Equals(Binary other) => !ReferenceEquals(other, null) && m_Bytes.SequenceEqual(other.m_Bytes);
        public override bool Equals(object obj) => Equals(obj as Binary);
        public override int GetHashCode() => m_Bytes.Aggregate(17, (h, b) => h * 31 + b);
        public static bool operator ==(Binary a, Binary b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        public static bool operator !=(Binary a, Binary b) => !(a == b);
        public override string ToString() => BitConverter.ToString(m_Bytes);
    }

    public interface IBinaryWriter
    {
        void AppendByte(byte value);
        void AppendBytes(byte[] value);
        void AppendInt16(short value);
        void AppendUInt16(ushort value);
        void AppendInt32(int value);
        Binary ToBinary();
    }

    internal sealed class BinaryWriter : IBinaryWriter
    {
        private readonly List<byte> m_Bytes = new List<byte>();
        public void AppendByte(byte value) => m_Bytes.Add(value);
        public void AppendBytes(byte[] value) => m_Bytes.AddRange(value);
        public void AppendInt16(short value) => m_Bytes.AddRange(BitConverter.GetBytes(value));
        public void AppendUInt16(ushort value) => m_Bytes.AddRange(BitConverter.GetBytes(value));
        public void AppendInt32(int value) => m_Bytes.AddRange(BitConverter.GetBytes(value));
        public Binary ToBinary() => new Binary(m_Bytes.ToArray());
    }

    /// <summary>Reads a <see cref="Binary"/> from the front; reading past the end throws InvalidOperationException.</summary>
    public sealed class BinaryReader
    {
        private readonly byte[] m_Bytes;
        private int m_Position;
        internal BinaryReader(byte[] bytes) { m_Bytes = bytes; }

        private byte[] Take(int count)
        {
            if (m_Position + count > m_Bytes.Length)
                throw new InvalidOperationException("Read past the end of the binary.");
            var result = new byte[count];
            Array.Copy(m_Bytes, m_Position, result, 0, count);
            m_Position += count;
            return result;
        }

        public byte ReadByte() => Take(1)[0];
        public int ReadInt32() => BitConverter.ToInt32(Take(4), 0);
        public byte[] ReadBytes() => Take(m_Bytes.Length - m_Position);
    }

    /// <summary>Object type of an XRef row; converts from any enum value and to short.</summary>
    public struct XRefObjectType : IEquatable<XRefObjectType>
    {
        public static readonly XRefObjectType Unspecified = new XRefObjectType(0);
        private readonly short m_Value;
        public XRefObjectType(short value) { m_Value = value; }
        public static implicit operator XRefObjectType(Enum value) => new XRefObjectType(Convert.ToInt16(value));
        public static explicit operator short(XRefObjectType value) => value.m_Value;
        public static bool operator ==(XRefObjectType a, XRefObjectType b) => a.m_Value == b.m_Value;
        public static bool operator !=(XRefObjectType a, XRefObjectType b) => a.m_Value != b.m_Value;
        public bool Equals(XRefObjectType other) => m_Value == other.m_Value;
        public override bool Equals(object obj) => obj is XRefObjectType other && Equals(other);
        public override int GetHashCode() => m_Value;
        public override string ToString() => m_Value.ToString();
    }

    /// <summary>One side of an XRef row.</summary>
    public interface IXRefHierarchyObject
    {
        XRefObjectType GetXRefObjectType();
        ICoreObject GetScopeObject();
        ICoreObject GetPrimaryObject();
        Binary GetSubObject();
        Binary GetPrimaryLocation();
        Binary GetLocation();
        Binary GetFilterData();
    }

    /// <summary>Hierarchy object that keeps what it is given.</summary>
    public class PlainHierarchyObject : IXRefHierarchyObject
    {
        private readonly XRefObjectType m_Type;
        private readonly ICoreObject m_Scope, m_Primary;
        private readonly Binary m_SubObject, m_PrimaryLocation, m_Location, m_FilterData;

        public PlainHierarchyObject(XRefObjectType type, ICoreObject scope, ICoreObject primary, Binary subObject,
            Binary primaryLocation, Binary location, Binary filterData)
        {
            m_Type = type; m_Scope = scope; m_Primary = primary;
            m_SubObject = subObject ?? Binary.Empty; m_PrimaryLocation = primaryLocation ?? Binary.Empty;
            m_Location = location ?? Binary.Empty; m_FilterData = filterData ?? Binary.Empty;
        }

        public PlainHierarchyObject(XRefObjectType type, ICoreObject scope, ICoreObject primary, Binary subObject,
            Binary primaryLocation, Binary location)
            : this(type, scope, primary, subObject, primaryLocation, location, Binary.Empty)
        {
        }

        public XRefObjectType GetXRefObjectType() => m_Type;
        public ICoreObject GetScopeObject() => m_Scope;
        public ICoreObject GetPrimaryObject() => m_Primary;
        public Binary GetSubObject() => m_SubObject;
        public Binary GetPrimaryLocation() => m_PrimaryLocation;
        public Binary GetLocation() => m_Location;
        public Binary GetFilterData() => m_FilterData;

        public override bool Equals(object obj) => obj is IXRefHierarchyObject o && o.GetXRefObjectType() == m_Type
            && Equals(o.GetScopeObject(), m_Scope) && Equals(o.GetPrimaryObject(), m_Primary) && o.GetSubObject() == m_SubObject
            && o.GetPrimaryLocation() == m_PrimaryLocation && o.GetLocation() == m_Location && o.GetFilterData() == m_FilterData;
        public override int GetHashCode() => HashCode.Combine(m_Type, m_Primary, m_SubObject, m_Location, m_FilterData);

        public override string ToString() => m_Type + " " + m_Primary + (m_SubObject.IsEmpty ? "" : " sub=" + m_SubObject)
            + (m_Location.IsEmpty ? "" : " loc=" + m_Location) + (m_FilterData.IsEmpty ? "" : " filter=" + m_FilterData);
    }

    /// <summary>How a reference uses its object.</summary>
    public enum UsageKind
    {
        None, Read, Write, RW, Call, UC, CC, Open, Jump, Pointer, Definition, Declaration, Usage, Reference, Instruction, Interface, InstanceDB, Actions, ArrayBoundary, CreateReference, CreateReferenceAndSymbol, DefaultValue, Force, InstanceAlarm, InstanceAndSymbol, Interlock, Modify, Monitor, Multiinstance, MultiinstanceAndSymbol, Parameterinstance, ParameterinstanceAndSymbol, Pheripherie, ProDiagSupervision, ReadAndSymbol, ReadWriteAndSymbol, StringLength, Supervision, Transition, TypeAlarm, WriteAndSymbol, Extended, Unknown,
        NoValue, AddressComment, AddressLocationMap, BasicInstructionCall, Bit, DocumentationOnly, FirmwareVersion, GlobalTagCall, InOut, Input,
        LocalTagCall, LocalVariableInitialValue, Lock, Meta, Output, Raw, Return, Stay, SystemConstantOperation, SystemFlagOperation, Time,
        UnassignableSystemConstantOperation, UnassignableSystemFlagOperation, WriteProtection,
        CallFbGeneratedInstanceDb, UtGeneratedInstanceDb
    }

    /// <summary>Attributes of one XRef row: relation, usage and a detail number; compared by value.</summary>
    public class ReferenceInfo : IEquatable<ReferenceInfo>
    {
        public ReferenceInfo(XRefRelationType relation, UsageKind usage, int detailInfo)
        {
            Relation = relation;
            Usage = usage;
            DetailInfo = detailInfo;
        }

        public XRefRelationType Relation { get; }
        public UsageKind Usage { get; }
        public int DetailInfo { get; }

        public bool Equals(ReferenceInfo other) => other != null && other.Relation == Relation && other.Usage == Usage && other.DetailInfo == DetailInfo;
        public override bool Equals(object obj) => Equals(obj as ReferenceInfo);
        public override int GetHashCode() => HashCode.Combine(Relation, Usage, DetailInfo);
        public override string ToString() => Relation + "/" + Usage + (DetailInfo != 0 ? "/" + DetailInfo : string.Empty);
    }

    /// <summary>Relation of an XRef row; Undefined (also None, Unknown) is no relation.</summary>
    public enum XRefRelationType
    {
        Undefined = 0,
        None = Undefined,
        Unknown = Undefined,
        Plain,
        Reference,
        Definition,
        Usage,
        TypeReference,
        WriteAccess,
        HardConstraint,
        SoftConstraint
    }

    /// <summary>State of an object or reference shown in the XRef view.</summary>
    public enum XRefObjectState { Default = 0, Exists, ExistsNot, OutOfDate, UpToDate }

    /// <summary>Maps an XRef support to the object type named <paramref name="name"/> of the enum <paramref name="enumType"/>.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class XRefObjectTypeMappingAttribute : Attribute
    {
        public XRefObjectTypeMappingAttribute(string name, Type enumType)
        {
            XRefObjectTypeInfo = new XRefObjectTypeInfo((Enum)Enum.Parse(enumType, name));
        }

        public XRefObjectTypeInfo XRefObjectTypeInfo { get; }
    }

    /// <summary>An XRef object type given by an enum value.</summary>
    public class XRefObjectTypeInfo
    {
        public XRefObjectTypeInfo(Enum value) { XRefObjectType = value; Name = value.ToString(); }
        public XRefObjectType XRefObjectType { get; }
        public string Name { get; }
    }

    /// <summary>Maps an XRef support to browsable type names.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class BrowsableTypeMappingAttribute : Attribute
    {
        public BrowsableTypeMappingAttribute(params string[] browsableTypes) { BrowsableTypes = browsableTypes; }
        public string[] BrowsableTypes { get; }
    }

    public enum XRefOptimization { None = 0, ProvidesFilterData = 1, PreventParentResolving = 2 }

    /// <summary>Tells the XRef store what a support provides.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class XRefOptimizeAttribute : Attribute
    {
        public XRefOptimizeAttribute(XRefOptimization optimization) { Optimization = optimization; }
        public XRefOptimization Optimization { get; }
    }

    /// <summary>Address range of a tag in the XRef store: operand range and the first and last bit.</summary>
    public sealed class AddressData : IEquatable<AddressData>
    {
        public AddressData(int operandRange, int startBit, int endBit) { OperandRange = operandRange; StartBit = startBit; EndBit = endBit; }
        public int OperandRange { get; }
        public int StartBit { get; }
        public int EndBit { get; }
        public bool Equals(AddressData other) => other != null && other.OperandRange == OperandRange && other.StartBit == StartBit && other.EndBit == EndBit;
        public override bool Equals(object obj) => Equals(obj as AddressData);
        public override int GetHashCode() => HashCode.Combine(OperandRange, StartBit, EndBit);
        public override string ToString() => OperandRange + ":" + StartBit + "-" + EndBit;
    }

    /// <summary>What the XRef view shows of an object.</summary>
    public interface IDisplayInformation
    {
        Siemens.Automation.Basics.Browsing.IBrowsable GetBrowsable();
        Siemens.Automation.Basics.ImageResource GetIcon();
        string GetName();
        string GetDeviceName();
        string GetAddress();
        Siemens.Automation.Basics.MultiLanguageString GetObjectType();
        Siemens.Automation.Basics.MultilingualText GetComment();
        XRefObjectState GetState();
        Siemens.Automation.CommonServices.ILocationNavigator GetLocationProvider();
        bool CanBeDeleted();
    }

    /// <summary>What the XRef view shows of a usage: location, access and more detail.</summary>
    public interface IDetailedDisplayInformation : IDisplayInformation, IServiceProvider
    {
        Siemens.Automation.Basics.MultilingualText GetDetailedLocationDescription();
        Siemens.Automation.CommonServices.ILocationNavigator GetDetailedLocationProvider();
        Siemens.Automation.Basics.MultilingualText GetAccess();
        Siemens.Automation.Basics.MultilingualText GetMoreDetail();
        XRefObjectState GetState(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referencedObject, ReferenceInfo referenceInfo);
    }

    public class DataCorruptedException : Exception
    {
        public DataCorruptedException(string message) : base(message) { }
    }
}
