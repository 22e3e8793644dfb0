// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.PlcLanguages.Public.BlockInterface.
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.API.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>The data type of a member.</summary>
    public interface ITypeData
    {
        bool IsArray { get; }
        bool IsType(TypeClass typeClass);
    }

    /// <summary>A member (or section) of a block interface view.</summary>
    public interface IMember : IServiceProvider
    {
        ITypeData TypeData { get; }
        IList<IMember> Children { get; }
        bool IsSection { get; }
    }

    /// <summary>A type of one class; for an array the class is that of its elements.</summary>
    public class TypeData : ITypeData
    {
        private readonly TypeClass m_TypeClass;
        public TypeData(TypeClass typeClass, bool isArray = false) { m_TypeClass = typeClass; IsArray = isArray; }
        public bool IsArray { get; }
        public bool IsType(TypeClass typeClass) => m_TypeClass == typeClass;
    }

    public class Member : IMember
    {
        private readonly Dictionary<Type, object> m_Services = new Dictionary<Type, object>();

        public Member(string name, ITypeData typeData, bool isSection = false)
        {
            Name = name;
            TypeData = typeData;
            IsSection = isSection;
        }

        public string Name { get; }
        public ITypeData TypeData { get; }
        public IList<IMember> Children { get; } = new List<IMember>();
        public bool IsSection { get; }

        public Member AddService<T>(T service) where T : class { m_Services[typeof(T)] = service; return this; }
        public object GetService(Type serviceType) =>
            m_Services.TryGetValue(serviceType, out var service) ? service : serviceType.IsInstanceOfType(this) ? this : null;

        public override string ToString() => Name;
    }
}
