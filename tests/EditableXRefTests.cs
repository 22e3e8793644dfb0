/*
 * Tests two editable cross-reference services that are loaded as the host loads them. One is an
 * object lookup that resolves addresses, block and tag names and data-block members below a PLC.
 * The other is an auto-completion property adapter that keeps a chosen object and hands out its
 * two providers as services.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.Lang.CrossReference.Services.EditableXRef;
using Xunit;

namespace Siemens.Welrator.Lang.CrossReference.Tests
{
    public class EditableXRefTests
    {
        [Fact]
        public void ObjectLookupFindsTagsBlocksAndMembers()
        {
            var model = new DataSourceModel();
            var root = new StructureRoot();
            var speed = new CoreObject("Siemens.Welrator.Lang.StructureProvider.LeafStructureItem", "speed");
            // The member speed can be reached only through a structure root with one browsable
            // item hung under DB1, so the lookup must go through that root to resolve a quoted
            // block name followed by a member.
            new StructureItem("speed", root).AddService<IBrowsable>(speed);
            model.Db1.AddService<IStructureRoot>(root);

            // The service is created by its identifier through the DLC manager and is not
            // constructed directly.
            var lookup = (IObjectLookup)model.Context.DlcManager.Load("Siemens.Welrator.Lang.CrossReference.Services.EditableXRef.ObjectLookup");

            Assert.Same(model.Start, lookup.LookUp(model.Plc, "%I0.0"));
            Assert.Same(speed, lookup.LookUp(model.Plc, "\"DB1\".speed"));
            // A known block with an unknown member yields null, not the block.
            Assert.Null(lookup.LookUp(model.Plc, "\"DB1\".nosuch"));
            Assert.Same(model.Fb1, lookup.LookUp(model.Plc, "FB1"));
            // The false third argument leaves the resolution of a plain block name unchanged.
            Assert.Same(model.Fb1, lookup.LookUp(model.Plc, "FB1", false));
            Assert.Same(model.Motor, lookup.LookUp(model.Plc, "Motor"));
            Assert.Null(lookup.LookUp(model.Plc, "Nope"));
            // An address with no tag behind it yields null as well.
            Assert.Null(lookup.LookUp(model.Plc, "%Q7.7"));
        }

        [Fact]
        public void AutoCompletionPropertyAdapterKeepsTheChoiceAndTellsOfIt()
        {
            var solution = new Solution();
            var session = new Session();
            var adapter = new AutoCompletionPropertyAdapter(solution, null, session);
            int changes = 0;
            adapter.PropertyChanged += (s, e) => changes++;
            var chosen = new CoreObject("Siemens.Welrator.Lang.Model.Tags.TagData", "Start");

            adapter.PropertyValue = chosen;

            Assert.Same(chosen, adapter.PropertyValue);
            Assert.Equal(1, changes);
            Assert.Same(solution, adapter.GetService(typeof(IAutoCompletionSolutionProvider)));
            Assert.Same(session, adapter.GetService(typeof(IAutoCompletionSessionInfoProvider)));
            // Service types other than the two provider interfaces give null.
            Assert.Null(adapter.GetService(typeof(string)));
        }

        private sealed class Solution : IAutoCompletionSolutionProvider { }

        private sealed class Session : IAutoCompletionSessionInfoProvider { }
    }
}
