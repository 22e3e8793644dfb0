using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.CrossReference.XRefUndoRedo
{
    using Automation.ObjectFrame.Notification;

    /// <summary>
    /// The changes of an object that has just been created: used to fill the XRef data of existing objects as if they were new.
    /// </summary>
    internal class CreateObjectChanges : IObjectChanges
    {
        /// <summary>
        /// Only IsCreated is true, so consumers take their creation path. No link or attribute
        /// changes are reported, and both lists below are empty, not null.
        /// </summary>
        public bool IsChanged { get { return false; } }

        public bool IsCreated { get { return true; } }

        public bool IsDeleted { get { return false; } }

        public bool IsLinksChanged { get { return false; } }

        public bool IsAttributesChanged { get { return false; } }

        public IEnumerable<ILinkChange> GetChangedLinks()
        {
            return Enumerable.Empty<ILinkChange>();
        }

        public IEnumerable<IAttributeChange> GetChangedAttributes()
        {
            return Enumerable.Empty<IAttributeChange>();
        }
    }
}
