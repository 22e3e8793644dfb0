// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.ObjectFrame.Notification.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame.Notification
{
    /// <summary>When in a transaction a notification is sent.</summary>
    public enum NotificationType { BeforeRead, AfterRead, BeforeWrite, AfterWrite, PriTxAction, PriTxActionCommitted, PostSave }

    /// <summary>A link of an object that was added or removed.</summary>
    public interface ILinkChange
    {
        bool IsAdded { get; }
        bool IsRemoved { get; }
        IRelationInfo Relation { get; }
        ICoreObject LinkDestination { get; }
    }

    /// <summary>An attribute of an object that was changed.</summary>
    public interface IAttributeChange
    {
        string AttributeName { get; }
        IAttributeSetInfo AttributeSetInfo { get; }
    }

    /// <summary>What changed on one object in a transaction.</summary>
    public interface IObjectChanges
    {
        bool IsChanged { get; }
        bool IsCreated { get; }
        bool IsDeleted { get; }
        bool IsLinksChanged { get; }
        bool IsAttributesChanged { get; }
        IEnumerable<ILinkChange> GetChangedLinks();
        IEnumerable<IAttributeChange> GetChangedAttributes();
    }

    /// <summary>The changes of a transaction, per object.</summary>
    public interface IModelChanges
    {
        IObjectChanges GetObjectChanges(Guid id);
    }

    public class LinkChange : ILinkChange
    {
        public LinkChange(bool isAdded, RelationId relation, ICoreObject linkDestination)
        {
            IsAdded = isAdded;
            IsRemoved = !isAdded;
            Relation = new RelationInfo(relation);
            LinkDestination = linkDestination;
        }

        public bool IsAdded { get; }
        public bool IsRemoved { get; }
        public IRelationInfo Relation { get; }
        public ICoreObject LinkDestination { get; }
    }

    public class AttributeChange : IAttributeChange
    {
        public AttributeChange(string attributeSetName, string attributeName)
        {
            AttributeSetInfo = new AttributeSetInfo(attributeSetName);
            AttributeName = attributeName;
        }

        public string AttributeName { get; }
        public IAttributeSetInfo AttributeSetInfo { get; }
    }

    /// <summary>The changes of one object as the object model reports them: flags, changed links and attributes.</summary>
    public class ObjectChanges : IObjectChanges
    {
        public List<ILinkChange> Links { get; } = new List<ILinkChange>();
        public List<IAttributeChange> Attributes { get; } = new List<IAttributeChange>();
        public bool IsCreated { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsChanged => IsLinksChanged || IsAttributesChanged;
        public bool IsLinksChanged => Links.Count > 0;
        public bool IsAttributesChanged => Attributes.Count > 0;
        public IEnumerable<ILinkChange> GetChangedLinks() => Links;
        public IEnumerable<IAttributeChange> GetChangedAttributes() => Attributes;

        public static ObjectChanges Created() => new ObjectChanges { IsCreated = true };
        public static ObjectChanges Deleted() => new ObjectChanges { IsDeleted = true };
        public static ObjectChanges Linked(bool isAdded, RelationId relation, ICoreObject destination) =>
            new ObjectChanges { Links = { new LinkChange(isAdded, relation, destination) } };
        public static ObjectChanges Attribute(string attributeSetName, string attributeName) =>
            new ObjectChanges { Attributes = { new AttributeChange(attributeSetName, attributeName) } };
    }

    /// <summary>The changes of one transaction; objects without changes have none (null).</summary>
    public class ModelChanges : IModelChanges
    {
        private readonly Dictionary<Guid, IObjectChanges> m_Changes = new Dictionary<Guid, IObjectChanges>();

        public ModelChanges Add(ICoreObject coreObject, IObjectChanges changes) { m_Changes[coreObject.Id] = changes; return this; }

        public IObjectChanges GetObjectChanges(Guid id) => m_Changes.TryGetValue(id, out var changes) ? changes : null;
    }
}
