/*
 * Exercises the ident-compatible location manager end to end. It covers adding and removing
 * locations, the copies propagated along the dependency graph, queries, dependency changes,
 * suspension, ident removal, reset, the feature switch and the refusal of idents without
 * dependency information. Each test loads a fresh manager, builds a small graph with Link, and
 * compares results as strings through Ops, Locs or Table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Features;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Xunit;
using static Siemens.Welrator.Lang.CrossReference.Tests.LocationManager.LocationManagerModel;
using XRefAccessKind = Siemens.Welrator.Lang.Model.Idents.XRefAccessKind;

namespace Siemens.Welrator.Lang.CrossReference.Tests.LocationManager
{
    public class LocationManagerTests
    {
        private const string Read3 = "Read/L3/x/N1/Op7/U10/H=False";
        private const string Ref3 = "KindCreateRef/L3/x/N1/Op7/U10/H=False";
        private const string Ref9 = "KindCreateRef/L9/x/N4/Op7/U40/H=False";

        [Fact]
        public void RecordsQueriesAndWithdrawsAReferencePropagatedAlongTheDependencies()
        {
            var m = Manager();
            var a = new RefOperand("A");
            var b = Link(a, new Storage("B"));
            var read = L(XRefAccessKind.Read, 3, 1, 10);

            // The propagated copy on the dependency is reported before the source's own location,
            // and removal keeps the same order.
            Assert.Equal(new[] { "B Added " + Ref3, "A Added " + Read3 }, Ops(m.AddLocation(a, read)));
            // Adding an equal location again reports no operation.
            Assert.Empty(Ops(m.AddLocation(a, read)));

            Assert.Equal(new[] { Ref3 }, Locs(m.GetLocations(b)));
            // Propagated copies are not persistent: B's copy appears in GetLocations but not in
            // the persistent queries, while A's own Read does.
            Assert.Empty(m.GetPersistentLocations(b));
            Assert.Equal(new[] { Ref3 }, Locs(m.GetLocationsWithNetId(b, 1)));
            Assert.Equal(new[] { Ref3 }, Locs(m.GetLocationsWithNetIdUid(b, 1, 10)));
            Assert.Empty(m.GetLocationsWithNetIdUid(b, 1, 11));
            Assert.Equal(new[] { Read3 }, Locs(m.GetPersistentLocationsWithNetIdUid(a, 1, 10)));
            Assert.Equal("A=1; B=1", Table(m.GetAllXRefLocations()));
            Assert.Equal("A=1", Table(m.GetPersistentXRefLocations()));

            Assert.Equal(new[] { "B Removed " + Ref3, "A Removed " + Read3 }, Ops(m.RemoveLocation(a, read)));
            Assert.Empty(m.GetAllXRefLocations());
        }

        [Fact]
        public void FollowsDependencyChangesSuspendsForgetsAndResets()
        {
            var m = Manager();
            var a = new RefOperand("A");
            var c = new Storage("C");
            // The location exists before C becomes a dependency, so C gets nothing until
            // HandleDependencyChanged is told of the new link.
            m.AddLocation(a, L(XRefAccessKind.Read, 9, 4, 40));

            Link(a, c);
            Assert.Equal(new[] { "C Added " + Ref9 }, Ops(m.HandleDependencyChanged(a, c)));
            Assert.Equal("A=1; C=1", Table(m.GetAllXRefLocations()));
            Assert.Equal("A=1", Table(m.GetPersistentXRefLocations()));

            // The manager is told of the deletion while the link still exists, and the graph is
            // unwired afterwards.
            Assert.Equal(new[] { "C Removed " + Ref9 }, Ops(m.HandleDependencyDeleted(a, c)));
            Unlink(a, c);
            Assert.Empty(m.GetLocations(c));

            // With two nested suspensions, the add reports nothing, and the Write is not kept on A
            // afterwards either.
            using (m.SuspendActionForwarding())
            using (m.SuspendActionForwarding())
                Assert.Empty(Ops(m.AddLocation(a, L(XRefAccessKind.Write, 11, 4, 40))));
            Assert.Equal(new[] { "Read/L9/x/N4/Op7/U40/H=False" }, Locs(m.GetLocations(a)));

            Link(a, c);
            m.HandleDependencyChanged(a, c);
            // Removing A reports only the withdrawal of C's copy, yet A's own locations are gone
            // as well.
            Assert.Equal(new[] { "C Removed " + Ref9 }, Ops(m.RemoveIdent(a)));
            Assert.Empty(m.GetLocations(a));
            Assert.Empty(m.GetLocations(c));

            // C has no dependencies, so its own location is the single operation.
            Assert.Single(Ops(m.AddLocation(c, L(XRefAccessKind.Write, 11, 4, 40))));
            m.Reset();
            Assert.Empty(m.GetAllXRefLocations());
        }

        [Theory]
        [InlineData(true, 2)]
        [InlineData(false, 0)]
        public void FeatureOffGivesTheNullManager(bool featureOn, int expected)
        {
            var m = Manager(featureOn);
            var a = new RefOperand("A");
            Link(a, new Storage("B"));

            // With the feature on, the Read on A and its copy on B give two operations and two
            // stored locations, one of them on A. With the feature off, every count is zero.
            Assert.Equal(expected, Ops(m.AddLocation(a, L(XRefAccessKind.Read, 3, 1, 10))).Length);
            Assert.Equal(expected, m.GetAllXRefLocations().Count());
            Assert.Equal(expected / 2, m.GetLocations(a).Count());

            // The symbol-based factory follows the same switch. The Symbol has no dependencies, so
            // at most its own location is reported.
            var symbolFactory = (IXRefLocationManagerFactory)new WorkingContext().DlcManager.Load(SymbolFactoryId);
            var features = featureOn ? new FeatureSet(Feature) : new FeatureSet();
            var result = symbolFactory.GetXRefLocationManager(features).AddLocation(new Symbol(), (XRefLocation)L(XRefAccessKind.Read, 1, 1, 1));
            Assert.Equal(expected / 2, result.ExectutedOperations.Count());
        }

        [Theory]
        [InlineData("ref", XRefAccessKind.Read, 10, "KindCreateRef", false)]
        [InlineData("ref", XRefAccessKind.KindStaticSymIdInfoComponent, 10, "KindCreateRef_SymbInfoPathAccess", false)]
        [InlineData("ref", XRefAccessKind.Read, 5, "KindCreateRef", false)]
        [InlineData("chain", XRefAccessKind.Read, 10, "KindCreateRef", false)]
        [InlineData("tag", XRefAccessKind.Read, 10, "Read", true)]
        [InlineData("addr", XRefAccessKind.Write, 10, "Write", false)]
        [InlineData("index", XRefAccessKind.Write, 10, "Index", false)]
        [InlineData("index", XRefAccessKind.Write, 5, "Index", false)]
        [InlineData("storage", XRefAccessKind.Read, 10, null, false)]
        public void PropagatedLocationFollowsTheStrategyOfTheSource(string source, XRefAccessKind kind, int uid, string expectedKind, bool hidden)
        {
            var m = Manager();
            Ident s = source == "ref" || source == "chain" ? new RefOperand("S")
                : source == "tag" ? new TagAccess("S")
                : source == "addr" ? new Addr("S")
                : new Storage("S");
            var target = new Storage("T");
            // The chain case puts an address ident M between S and T, so T is reached over two
            // links.
            if (source == "chain")
                Link(Link(s, new Addr("M")), target);
            else
                Link(s, target, index: source == "index");

            m.AddLocation(s, L(kind, 4, 4, uid));

            // A null expected kind means T receives nothing, as for a storage source. Otherwise
            // line, net and uid are kept: a reference operand turns Read into KindCreateRef, a tag
            // access keeps Read but hides it, an address keeps Write, and an index link gives
            // Index.
            var expected = expectedKind == null ? new string[0] : new[] { $"{expectedKind}/L4/x/N4/Op7/U{uid}/H={hidden}" };
            Assert.Equal(expected, Locs(m.GetLocations(target)));
        }

        [Fact]
        public void EqualPropagatedCopiesAreCountedAndGoWithTheirLastSource()
        {
            var m = Manager();
            var r = new RefOperand("R");
            var q = Link(r, new Storage("Q"));
            var read = L(XRefAccessKind.Read, 12, 1, 1);
            var write = L(XRefAccessKind.Write, 12, 1, 1);

            // Read and Write at the same line, net and uid yield equal copies on Q. The Write
            // therefore adds only R's own location, because Q already holds that copy.
            Assert.Equal(2, Ops(m.AddLocation(r, read)).Length);
            Assert.Equal(new[] { "R Added Write/L12/x/N1/Op7/U1/H=False" }, Ops(m.AddLocation(r, write)));

            // Q's copy stays while one of its sources remains, and it goes with the last one.
            m.RemoveLocation(r, read);
            Assert.Equal(new[] { "KindCreateRef/L12/x/N1/Op7/U1/H=False" }, Locs(m.GetLocations(q)));
            m.RemoveLocation(r, write);
            Assert.Empty(m.GetLocations(q));
            Assert.Empty(m.GetAllXRefLocations());
        }

        [Fact]
        public void APersistentLocationReachedByPropagationTurnsPropagated()
        {
            var m = Manager();
            var x = new RefOperand("X");
            var y = Link(x, new Storage("Y"));
            var copy = "KindCreateRef/L1/x/N1/Op7/U1/H=False";

            // Y first holds the KindCreateRef as its own persistent location.
            Assert.Equal(new[] { "Y Added " + copy }, Ops(m.AddLocation(y, L(XRefAccessKind.KindCreateRef, 1, 1, 1))));
            // X's Read yields an equal copy for Y, so only X's location is reported, and Y's
            // existing location becomes a propagated, non-persistent one.
            Assert.Equal(new[] { "X Added Read/L1/x/N1/Op7/U1/H=False" }, Ops(m.AddLocation(x, L(XRefAccessKind.Read, 1, 1, 1))));
            Assert.Empty(m.GetPersistentLocations(y));
            Assert.Equal(new[] { copy }, Locs(m.GetLocations(y)));

            // Now that it is propagated, Y's location is withdrawn together with X's Read.
            Assert.Equal(new[] { "Y Removed " + copy, "X Removed Read/L1/x/N1/Op7/U1/H=False" },
                Ops(m.RemoveLocation(x, L(XRefAccessKind.Read, 1, 1, 1))));
            Assert.Empty(m.GetAllXRefLocations());
        }

        [Fact]
        public void AnIdentWithoutDependencyInfoIsRejected()
        {
            // BareIdent implements no IIdentDependencyInfo, and adding a location to it throws.
            Assert.Throws<InvalidOperationException>(() => Manager().AddLocation(new BareIdent(), L(XRefAccessKind.Read, 1, 1, 1)));
        }

        private sealed class BareIdent : IdentBase
        {
        }

        /// <summary>A symbol without dependencies whose locations are forwarded unchanged.</summary>
        private sealed class Symbol : IXRefSymbol, IXRefPropagationTransformationStrategy
        {
            public int Id => 1;
            public IEnumerable<IXRefSymbol> UsedBy => Enumerable.Empty<IXRefSymbol>();
            public IEnumerable<IXRefSymbol> UsesAsDependency => Enumerable.Empty<IXRefSymbol>();
            public IEnumerable<IXRefSymbol> UsesAsIndex => Enumerable.Empty<IXRefSymbol>();
            public IXRefPropagationTransformationStrategy GetXRefPropagationTransformationStrategy() => this;
            /// <summary>
            /// The identity transformation forwards every location unchanged.
            /// </summary>
            public XRefLocation TransformXRef(XRefLocation xRefLocation) => xRefLocation;
        }
    }
}
