using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.CrossReference.Services.EditableXRef;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Xunit;

namespace Siemens.Welrator.Lang.CrossReference.Tests
{
    public class EditableXRefTests
    {
        [Fact]
        public void ObjectLookupFindsTagsBlocksAndMembers()
        {
            var context = new WorkingContext();
            var target = new CoreObject("Siemens.Automation.DomainModel.ControllerTarget", "PLC_1", null, context)
                .With<IControllerTarget>(new ControllerTarget());
            var table = new CoreObject("Siemens.Welrator.Lang.Model.Tags.TagTableData", "Default tag table", target);
            var absTag = new CoreObject("Siemens.Welrator.Lang.Model.Tags.TagData", "AbsTag", table).With<ITagAddress>(new TagAddress("%I0.0"));
            var start = new CoreObject("Siemens.Welrator.Lang.Model.Tags.TagData", "Start", table).With<ITagAddress>(new TagAddress("%M0.1"));
            var data = new CoreObject("Siemens.Welrator.Lang.Model.Blocks.DataBlockData", "Data", target);
            var motor = new CoreObject("Siemens.Welrator.Lang.Model.Blocks.CodeBlockData", "Motor", target);
            var root = new StructureRoot();
            var memberBrowsable = new CoreObject("Siemens.Welrator.Lang.StructureProvider.LeafStructureItem", "Member[1]");
            new StructureItem("Member[1]", root).AddService<IBrowsable>(memberBrowsable);
            data.AddService<IStructureRoot>(root);
            var blocks = (BlockService)context.DlcManager.Load(DlcIds.Iecpl.BlockLogic.BlockService);
            blocks.Add(target, BlockClass.DB, data);
            blocks.Add(target, BlockClass.FB, motor);

            var lookup = (IObjectLookup)context.DlcManager.Load("Siemens.Welrator.Lang.CrossReference.Services.EditableXRef.ObjectLookup");

            Assert.Same(absTag, lookup.LookUp(target, "%I0.0"));
            Assert.Same(memberBrowsable, lookup.LookUp(target, "\"Data\".Member[1]"));
            Assert.Same(motor, lookup.LookUp(target, "Motor"));
            Assert.Same(motor, lookup.LookUp(target, "Motor", false));
            Assert.Same(start, lookup.LookUp(target, "Start"));
            Assert.Null(lookup.LookUp(target, "Nope"));
            Assert.Null(lookup.LookUp(target, "%Q7.7"));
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
            Assert.Null(adapter.GetService(typeof(string)));
        }

        private sealed class Solution : IAutoCompletionSolutionProvider { }

        private sealed class Session : IAutoCompletionSessionInfoProvider { }
    }
}
