using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.Features;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.CrossReference.Example
{
    /// <summary>Does the engineering system's part around the cross-reference component on one small PLC.</summary>
    internal static class Program
    {
        private static void Main()
        {
            var context = new WorkingContext();
            var plc = BuildPlc(context);
            ShowLocationManager(context);
            ShowObjectLookup(context, plc);
        }

        private static CoreObject BuildPlc(WorkingContext context)
        {
            var plc = new CoreObject("Siemens.Automation.DomainModel.ControllerTarget", "PLC_1", null, context)
                .With<IControllerTarget>(new ControllerTarget());
            var tags = new CoreObject("Siemens.Welrator.Lang.Model.Tags.TagTableData", "Default tag table", plc);
            new CoreObject("Siemens.Welrator.Lang.Model.Tags.TagData", "Start", tags).With<ITagAddress>(new TagAddress("%I0.0"));
            var blocks = (BlockService)context.DlcManager.Load(DlcIds.Iecpl.BlockLogic.BlockService);
            blocks.Add(plc, BlockClass.FC, new CoreObject("Siemens.Welrator.Lang.Model.Blocks.CodeBlockData", "FC1", plc));
            blocks.Add(plc, BlockClass.DB, new CoreObject("Siemens.Welrator.Lang.Model.Blocks.DataBlockData", "DB1", plc));
            return plc;
        }

        private static void ShowLocationManager(WorkingContext context)
        {
            Console.WriteLine("XRef location manager: a reference to REF(\"DB1\".Values[#i])");
            var factory = (IIdentCompatibleXRefLocationManagerFactory)context.DlcManager.Load(
                "Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager.IdentCompatibilityApi.IdentCompatibleXRefLocationManagerFactory");
            var manager = factory.GetXRefLocationManager(new FeatureSet("Welrator-Lang-CrossReference-NewXRefHandling"));
            var index = new Storage("#i");
            var values = new Storage("\"DB1\".Values") { Index = { index } };
            var reference = new RefOperand("REF(\"DB1\".Values[#i])") { Deps = { values } };
            var result = manager.AddLocation(reference, new IIdentXRefLocation(XRefAccessKind.Read, 3, "FC1", 1, 7, 10, false));
            foreach (var operation in result.ExectutedOperations)
                Console.WriteLine($"  {operation.OperationKind,-7} {operation.Ident,-24} {operation.Location}");
            foreach (var ident in new HostIdent[] { reference, values, index })
                Console.WriteLine($"  {ident,-32} {string.Join(", ", manager.GetLocations(ident))}");
        }

        private static void ShowObjectLookup(WorkingContext context, CoreObject plc)
        {
            Console.WriteLine("Object lookup:");
            var lookup = (IObjectLookup)context.DlcManager.Load("Siemens.Welrator.Lang.CrossReference.Services.EditableXRef.ObjectLookup");
            foreach (var text in new[] { "%I0.0", "DB1", "Start", "Nope" })
                Console.WriteLine($"  {text,-8} -> {(lookup.LookUp(plc, text) as ICoreObject)?.Name ?? "(nothing)"}");
        }

        private class HostIdent : IdentBase, IIdentDependencyInfo
        {
            private static int s_Next;
            public HostIdent(string name) { Name = name; RefId = ++s_Next; }
            public string Name { get; }
            public List<IIdent> Deps { get; } = new List<IIdent>();
            public List<IIdent> Index { get; } = new List<IIdent>();
            public IList<IIdent> GetIdentsDependingOnThisIdent() => new List<IIdent>();
            public IList<IIdent> GetIdentsThisIdentUsesAsDirectDependency() => Deps;
            public IList<IIdent> GetIdentsThisIdentUsesAsIndexDependency() => Index;
            public override string ToString() => Name;
        }

        private sealed class Storage : HostIdent, IWelratorStorage { public Storage(string name) : base(name) { } }

        private sealed class RefOperand : HostIdent, IReferenceOperand { public RefOperand(string name) : base(name) { } }
    }
}
