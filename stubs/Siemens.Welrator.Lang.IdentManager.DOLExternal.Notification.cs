// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification
{
    /// <summary>Kinds of ident changes a subscriber asks for.</summary>
    [Flags]
    public enum ExtendedIdentChangeTypes
    {
        None = 0,
        IdentChanged = 1,
        BodyLabelChangedMask = 2,
        AllMask = IdentChanged | BodyLabelChangedMask
    }

    /// <summary>A subscription; disposing it ends it.</summary>
    public interface IIdentManagerNotificationCookie : IDisposable
    {
    }

    /// <summary>The idents one ident manager changed, as one subscriber sees them.</summary>
    public interface IGlobalIdentChanges
    {
        IIdentManagerExternal GetAccordingIdentManager();
        int[] GetChangedIdents(IIdentManagerNotificationCookie cookie);
        ExtendedIdentChangeTypes GetExtendedChangeTypes(int refId);
    }

    public delegate void GlobalIdentNotificationHandler(NotificationType notificationType, ExtendedIdentChangeTypes extendedIdentChangeType,
        IGlobalIdentChanges globalIdentChanges);

    /// <summary>Tells of the ident changes of every ident manager of the working context.</summary>
    public interface IGlobalIdentManagerEvents
    {
        IIdentManagerNotificationCookie SubscribeForIdents(NotificationType notificationType, ExtendedIdentChangeTypes changeTypes,
            GlobalIdentNotificationHandler handler);
    }

    /// <summary>
    /// The global ident notification service: keeps the subscriptions and, when an ident manager reports changed idents
    /// after a write or read, calls each subscriber of that notification whose mask takes one of the changes.
    /// </summary>
    public class GlobalIdentNotificationService : IGlobalIdentManagerEvents
    {
        private readonly List<Subscription> m_Subscriptions = new List<Subscription>();

        public int SubscriptionCount => m_Subscriptions.Count;

        public IIdentManagerNotificationCookie SubscribeForIdents(NotificationType notificationType, ExtendedIdentChangeTypes changeTypes,
            GlobalIdentNotificationHandler handler)
        {
            var subscription = new Subscription(this, notificationType, changeTypes, handler);
            m_Subscriptions.Add(subscription);
            return subscription;
        }

        /// <summary>Reports changed idents (ref id and kind of change) of an ident manager.</summary>
        public void Fire(NotificationType notificationType, IIdentManagerExternal identManager, IDictionary<int, ExtendedIdentChangeTypes> changedIdents)
        {
            var changes = new GlobalIdentChanges(identManager, changedIdents);
            foreach (var subscription in m_Subscriptions.Where(s => s.NotificationType == notificationType).ToList())
            {
                var kinds = changedIdents.Values.Aggregate(ExtendedIdentChangeTypes.None, (all, k) => all | k) & subscription.ChangeTypes;
                if (kinds != ExtendedIdentChangeTypes.None)
                    subscription.Handler(notificationType, kinds, changes);
            }
        }

        /// <summary>Reports idents changed as <see cref="ExtendedIdentChangeTypes.IdentChanged"/>.</summary>
        public void Fire(NotificationType notificationType, IIdentManagerExternal identManager, params int[] refIds) =>
            Fire(notificationType, identManager, refIds.ToDictionary(r => r, r => ExtendedIdentChangeTypes.IdentChanged));

        private sealed class Subscription : IIdentManagerNotificationCookie
        {
            private readonly GlobalIdentNotificationService m_Owner;

            public Subscription(GlobalIdentNotificationService owner, NotificationType notificationType, ExtendedIdentChangeTypes changeTypes,
                GlobalIdentNotificationHandler handler)
            {
                m_Owner = owner;
                NotificationType = notificationType;
                ChangeTypes = changeTypes;
                Handler = handler;
            }

            public NotificationType NotificationType { get; }
            public ExtendedIdentChangeTypes ChangeTypes { get; }
            public GlobalIdentNotificationHandler Handler { get; }

            public bool IsActive => m_Owner.m_Subscriptions.Contains(this);

            public void Dispose() => m_Owner.m_Subscriptions.Remove(this);
        }

        private sealed class GlobalIdentChanges : IGlobalIdentChanges
        {
            private readonly IIdentManagerExternal m_IdentManager;
            private readonly IDictionary<int, ExtendedIdentChangeTypes> m_Changes;

            public GlobalIdentChanges(IIdentManagerExternal identManager, IDictionary<int, ExtendedIdentChangeTypes> changes)
            {
                m_IdentManager = identManager;
                m_Changes = changes;
            }

            public IIdentManagerExternal GetAccordingIdentManager() => m_IdentManager;

            /// <summary>The changed idents the subscription of <paramref name="cookie"/> asked for; none for an ended one.</summary>
            public int[] GetChangedIdents(IIdentManagerNotificationCookie cookie) =>
                cookie is Subscription s && s.IsActive
                    ? m_Changes.Where(c => (c.Value & s.ChangeTypes) != 0).Select(c => c.Key).ToArray()
                    : new int[0];

            public ExtendedIdentChangeTypes GetExtendedChangeTypes(int refId) =>
                m_Changes.TryGetValue(refId, out var kind) ? kind : ExtendedIdentChangeTypes.None;
        }
    }
}
