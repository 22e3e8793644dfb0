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
        /// <summary>The id of the type; the stand-in uses its full name.</summary>
        string Id { get; }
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
        /// <summary>The type each derived type of the stand-in's model derives from.</summary>
        private static readonly System.Collections.Generic.Dictionary<string, string> s_BaseTypes = new System.Collections.Generic.Dictionary<string, string>
        {
            { "Siemens.Automation.DomainModel.EAMTZTagData", "Siemens.Automation.DomainModel.TagData" },
            { "Siemens.Automation.DomainModel.WelratorConstantTagData", "Siemens.Automation.DomainModel.TagData" },
            { "Siemens.Welrator.Lang.Model.Blocks.TechnologicalDataBlockData", "Siemens.Welrator.Lang.Model.Blocks.DataBlockData" },
        };

        /// <summary>True if <paramref name="typeName"/> is <paramref name="expectedTypeName"/> or derives from it.</summary>
        public static bool IsTypeOf(string typeName, string expectedTypeName)
        {
            for (var type = typeName; type != null; type = s_BaseTypes.TryGetValue(type, out var baseType) ? baseType : null)
                if (type == expectedTypeName)
                    return true;
            return false;
        }

        public string Id => FullName;
        public ObjectTypeInfo(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public string Name => FullName?.Substring(FullName.LastIndexOf('.') + 1);
        public IPackageInfo Package => this;
        public string ResourceAssembly => typeof(ObjectTypeInfo).Assembly.FullName;
    }

    /// <summary>A relation of the object model, by id and name.</summary>
    public interface IRelationInfo
    {
        RelationId Id { get; }
        string Name { get; }
    }

    public class RelationInfo : IRelationInfo
    {
        public RelationInfo(RelationId id) { Id = id; }
        public RelationId Id { get; }
        public string Name => Id.ToString();
    }

    /// <summary>The attribute set an attribute belongs to, by name.</summary>
    public interface IAttributeSetInfo
    {
        string Name { get; }
    }

    public class AttributeSetInfo : IAttributeSetInfo
    {
        public AttributeSetInfo(string name) { Name = name; }
        public string Name { get; }
    }
}
