/*
 * Settable ILinkChange used to replay the links of created or deleted objects as additions or
 * removals; its Relation stays null unless set.
 */
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Lang.CrossReference.XRefUndoRedo
{
    using Automation.ObjectFrame;
    using Automation.ObjectFrame.Notification;

    internal class SimpleLinkChange: ILinkChange
    {
        public bool IsAdded { get; set; }

        public bool IsRemoved { get; set; }

        public IRelationInfo Relation { get; set; }

        public ICoreObject LinkDestination { get; set; }
    }
}
