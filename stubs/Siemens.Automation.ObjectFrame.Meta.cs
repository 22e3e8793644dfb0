// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.ObjectFrame.Meta.
namespace Siemens.Automation.ObjectFrame.Meta
{
    /// <summary>The meta model: object types by name.</summary>
    public interface IMetaInfo
    {
        IObjectTypeInfo GetObjectType(string typeName);
    }

    /// <summary>An object type of the meta model.</summary>
    public interface IObjectTypeInfo
    {
        string FullName { get; }
        string Name { get; }
        IPackageInfo Package { get; }
    }

    /// <summary>The package that defines object types.</summary>
    public interface IPackageInfo
    {
        /// <summary>Full name of the assembly holding the resources of the package's types.</summary>
        string ResourceAssembly { get; }
    }

    /// <summary>The stand-in's meta model: every type name is known; its resources are in the stand-in's assembly.</summary>
    public class MetaInfo : IMetaInfo
    {
        public IObjectTypeInfo GetObjectType(string typeName) => new ObjectTypeInfo(typeName);
    }

    public class ObjectTypeInfo : IObjectTypeInfo, IPackageInfo
    {
        public ObjectTypeInfo(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public string Name => FullName?.Substring(FullName.LastIndexOf('.') + 1);
        public IPackageInfo Package => this;
        public string ResourceAssembly => typeof(ObjectTypeInfo).Assembly.FullName;
    }
}
