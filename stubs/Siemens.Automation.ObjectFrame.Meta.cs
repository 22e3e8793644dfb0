// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.ObjectFrame.Meta.
namespace Siemens.Automation.ObjectFrame.Meta
{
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
