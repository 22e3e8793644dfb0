/*
 * Immutable description of one link relation an analyzer handles. It holds the type the link
 * starts from, the type it must point to, the relation id it must carry, and the delegate
 * ProcessLinkChanges calls with the source object and the link change; the delegate's bool result
 * marks the change as handled.
 */
using System;

namespace Siemens.Welrator.Lang.CrossReference.XRefUndoRedo
{
    using Automation.ObjectFrame;
    using Automation.ObjectFrame.Meta;
    using Automation.ObjectFrame.Notification;

        
    public class ObjectFrameLinkRelation
    {
        public Type SourceLinkObjectType { get; private set; }
        public Type ReferencedLinkObjectType { get; private set; }
        public RelationId ExpectedLinkType { get; private set; }

        public HandleLinkChange ChangeDelegate { get; private set; }

        public ObjectFrameLinkRelation(Type source, Type referenced, RelationId relationId, HandleLinkChange changeDelegate)
        {
            SourceLinkObjectType = source;
            ReferencedLinkObjectType = referenced;
            ExpectedLinkType = relationId;
            ChangeDelegate = changeDelegate;
        }
    }
}
