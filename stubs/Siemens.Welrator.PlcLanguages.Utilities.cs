// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.PlcLanguages.Utilities.
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    public static class LazyValue
    {
        /// <summary>Creates the value on first use.</summary>
        public static T Get<T>(ref T field, Func<T> create) where T : class => field ?? (field = create());
    }

    /// <summary>Ids under which the DLC manager loads DLCs.</summary>
    public static class DlcIds
    {
        public static class Iecpl
        {
            public static class BlockLogic
            {
                public const string BlockService = "Siemens.Welrator.PlcLanguages.BlockLogic.BlockService";
            }

            public static class CrossRef
            {
                public const string XRefDataSource = "Siemens.Welrator.Lang.CrossReference.XRefDataSource";
                public const string IecplMenuPerformanceTrace = "Siemens.Welrator.Lang.CrossReference.IecplMenuPerformanceTrace";
                public const string XRefDataBaseSynchronization = "Siemens.Welrator.Lang.CrossReference.XRefDataBaseSynchronization";
                public const string LocationTextService = "Siemens.Welrator.Lang.CrossReference.LocationTextService";
                public const string XRefBrowsableProvider = "Siemens.Welrator.Lang.CrossReference.XRefBrowsableProvider";
                public const string ContainerResolverFactory = "Siemens.Welrator.Lang.CrossReference.ContainerResolverFactory";
            }
        }

        public static class Platform
        {
            public static class CommonServices
            {
                public const string CommandProcessor = "Siemens.Automation.CommonServices.CommandProcessor";
                public const string GenericBrowser = "Siemens.Automation.CommonServices.GenericBrowser";
            }

            public static class DomainServices
            {
                public const string AddressService = "Siemens.Automation.DomainServices.AddressService";
                public const string AddressFinder = "Siemens.Automation.DomainServices.AddressFinder";
            }

            public static class XRef
            {
                public const string XRefDataCollector = "Siemens.Automation.XRef.XRefDataCollector";
            }
        }
    }

    public static class CollectionExtensions
    {
        /// <summary>Adds the items to the list.</summary>
        public static void AddRange<T>(this IList<T> list, IEnumerable<T> items)
        {
            foreach (var item in items)
                list.Add(item);
        }
    }

    /// <summary>Disposables that run an action when disposed.</summary>
    public sealed class OnDispose : IDisposable
    {
        private Action m_Action;

        private OnDispose(Action action) { m_Action = action; }

        /// <summary>A disposable that does nothing.</summary>
        public static IDisposable DoNothing() => new OnDispose(null);

        /// <summary>A disposable that runs <paramref name="action"/> on its first Dispose.</summary>
        public static IDisposable Invoke(Action action) => new OnDispose(action);

        public void Dispose()
        {
            var action = m_Action;
            m_Action = null;
            action?.Invoke();
        }
    }

    /// <summary>Whether a failed load throws.</summary>
    public enum ThrowOnError
    {
        No = 0,
        Yes = 1,
        Throw = Yes
    }

    public static class DlcManagerExtensions
    {
        /// <summary>Loads a DLC; a missing one throws when <paramref name="throwOnError"/> says so.</summary>
        public static T LoadByDlcId<T>(this Siemens.Automation.Basics.IDlcManager dlcManager, string id, ThrowOnError throwOnError) where T : class =>
            dlcManager.LoadByDlcId<T>(id, throwOnError != ThrowOnError.No);
    }

    public static class ProjectStateHelper
    {
        /// <summary>True if the object lives in a reference project (a read-only opened project).</summary>
        public static bool IsFromReferenceProject(Siemens.Automation.ObjectFrame.ICoreObject coreObject) =>
            coreObject?.Context?.EnvironmentType == Siemens.Automation.ObjectFrame.EnvironmentType.ReferenceLib;
    }
}
