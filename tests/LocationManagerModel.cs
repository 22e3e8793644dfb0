/*
 * These are test doubles for the ident-compatible cross-reference location manager: ident classes
 * that carry their own dependency graph in three lists, one subclass for each marker interface,
 * and helpers that load the manager, wire the graph and build locations. The helpers also turn
 * results into sorted strings for comparison. The graph is kept by the tests alone, and the
 * manager reads it through IIdentDependencyInfo. Link and Unlink must therefore be paired with the
 * manager's dependency-change calls.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Features;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Model.Idents;

namespace Siemens.Welrator.Lang.CrossReference.Tests.LocationManager
{
    /// <summary>An ident of the host's ident manager with its dependency graph.</summary>
    internal class Ident : IdentBase, IIdentDependencyInfo
    {
        /// <summary>
        /// This is a shared static counter, so each new ident gets a larger RefId than any made
        /// before it, and it is never reset between tests.
        /// </summary>
        private static int s_NextRefId;
        public Ident(string name) { Name = name; RefId = ++s_NextRefId; }
        public string Name { get; }
        public List<IIdent> Deps { get; } = new List<IIdent>();
        public List<IIdent> Index { get; } = new List<IIdent>();
        public List<IIdent> UsedBy { get; } = new List<IIdent>();
        public IList<IIdent> GetIdentsDependingOnThisIdent() => UsedBy;
        public IList<IIdent> GetIdentsThisIdentUsesAsDirectDependency() => Deps;
        public IList<IIdent> GetIdentsThisIdentUsesAsIndexDependency() => Index;
        public override string ToString() => Name;
    }

    /// <summary>
    /// The four subclasses differ only in the marker interface they implement, which the tests use
    /// to check how a propagated location is transformed.
    /// </summary>
    internal class RefOperand : Ident, IReferenceOperand { public RefOperand(string name) : base(name) { } }
    internal class TagAccess : Ident, IStructuredTagAccess
    {
        public TagAccess(string name) : base(name) { }
        /// <summary>
        /// TagRef is null and the path and index array are empty, and HasStructureInformation
        /// reports false.
        /// </summary>
        public Siemens.Automation.ObjectFrame.ICoreObject TagRef => null;
        public uint[] IdPath => new uint[0];
        public bool HasStructureInformation() => false;
        public int[][] GetIndexArray() => new int[0][];
    }
    internal class Addr : Ident, IAddress { public Addr(string name) : base(name) { } }
    internal class Storage : Ident, IWelratorStorage { public Storage(string name) : base(name) { } }

    /// <summary>Builds idents and locations and loads the location manager as the host does.</summary>
    internal static class LocationManagerModel
    {
        public const string Feature = "Welrator-Lang-CrossReference-NewXRefHandling";
        public const string FactoryId = "Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager.IdentCompatibilityApi.IdentCompatibleXRefLocationManagerFactory";
        public const string SymbolFactoryId = "Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager.XRefLocationManagerFactory";

        /// <summary>
        /// Each call makes a fresh working context and manager. Without the feature in the set, the
        /// returned manager records nothing, as the feature test shows.
        /// </summary>
        public static IIdentCompatibleXRefLocationManagerInternal Manager(bool featureOn = true)
        {
            var factory = (IIdentCompatibleXRefLocationManagerFactory)new WorkingContext().DlcManager.Load(FactoryId);
            return (IIdentCompatibleXRefLocationManagerInternal)factory.GetXRefLocationManager(featureOn ? new FeatureSet(Feature) : new FeatureSet());
        }

        /// <summary>Makes <paramref name="to"/> a dependency (or index) of <paramref name="from"/>.</summary>
        public static T Link<T>(Ident from, T to, bool index = false) where T : Ident
        {
            (index ? from.Index : from.Deps).Add(to);
            // The reverse edge keeps UsedBy matching Deps and Index. Returning the target lets
            // calls nest, as in Link(Link(s, m), t).
            to.UsedBy.Add(from);
            return to;
        }

        public static void Unlink(Ident from, Ident to)
        {
            // Removing from both lists covers links made with or without index.
            from.Deps.Remove(to);
            from.Index.Remove(to);
            to.UsedBy.Remove(from);
        }

        /// <summary>
        /// Every location gets the text "x" and the value 7, which show as /x/ and /Op7 in
        /// ToString, so L(Read, 3, 1, 10) prints Read/L3/x/N1/Op7/U10/H=False.
        /// </summary>
        public static IIdentXRefLocation L(XRefAccessKind kind, int line, int net, int uid, bool hidden = false) =>
            new IIdentXRefLocation(kind, line, "x", net, 7, uid, hidden);

        public static string[] Ops(IIdentCompatibleXRefOperationResult result) =>
            result.ExectutedOperations.Select(o => $"{o.Ident} {o.OperationKind} {o.Location}").ToArray();

        /// <summary>
        /// Sorting makes comparisons independent of the order the manager returns locations in.
        /// </summary>
        public static string[] Locs(IEnumerable<IIdentXRefLocation> locations) => locations.Select(l => l.ToString()).OrderBy(s => s).ToArray();

        /// <summary>
        /// Produces sorted name=count pairs, such as "A=1; B=1" when A and B each hold one
        /// location.
        /// </summary>
        public static string Table(IEnumerable<KeyValuePair<IIdent, IEnumerable<IIdentXRefLocation>>> table) =>
            string.Join("; ", table.Select(p => $"{p.Key}={p.Value.Count()}").OrderBy(s => s));
    }
}
