/*
 * Builds a small PLC model and runs the cross-reference parts against it in a fixed order,
 * printing what each gives back. The model object carries the working context, whose DLC manager
 * loads each service, and the XRef store that the analyzers write into. The analyzers created
 * while filling the store are handed on to the link step, which feeds them a model change and
 * prints the rows the store has gained. The last three steps each load one service and print its
 * answers for the same model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.TagService.VirtualMemberTags;
using Siemens.Automation.Features;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.ContainerLogic;
using Siemens.Automation.XRef.ExtensionContract.DataSource;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Welrator.Lang.CrossReference.Tests;
using Siemens.Welrator.Lang.CrossReference.Tests.LocationManager;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Model.Constants;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.CrossReference.Example
{
    /// <summary>
    /// Does the engineering system's part around the cross-reference component on one small PLC: PLC_1 with FC1 that reads
    /// tag "Start" and writes a member of DB1, FB1 with its instance DB, a PLC data type used by a tag. The model analyzers fill the
    /// XRef store and follow a change of the model.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The list returned by FillXRefStore is passed to LinkTagToDataType, so the change is
        /// analyzed by the same analyzer instances that filled the store.
        /// </summary>
        private static void Main()
        {
            var plc = new DataSourceModel().ConsiderObjects();
            ShowNetworks(plc);
            var analyzers = FillXRefStore(plc);
            LinkTagToDataType(plc, analyzers);
            ShowLocationManager(plc.Context);
            ShowObjectLookup(plc);
            ShowContainerResolvers(plc);
        }

        /// <summary>FC1 is an FBD block with networks 1 and 2 "Motor"; the tag Motor shows its member rpm.</summary>
        private static void ShowNetworks(DataSourceModel plc)
        {
            // The cast to Block gives access to Language and AddUnit, and throws
            // InvalidCastException if the business logic object is of another type.
            var fc1 = (Block)IecplUtilities.GetBusinessLogicBlock(plc.Fc1);
            fc1.Language = ProgrammingLanguage.FBD;
            // AddUnit returns the block, so the two networks chain. Network 1 has no title and
            // network 2 is titled "Motor".
            fc1.AddUnit(new CompileUnit(1, ProgrammingLanguage.FBD)).AddUnit(new CompileUnit(2, ProgrammingLanguage.FBD, "Motor"));
            var motor = new StructureRoot();
            // The structure gets one item, rpm, which browses as a virtual member tag of type Int
            // at %MW12.
            new StructureItem("rpm", motor).AddService<IBrowsable>(new VirtualMemberTagBLObject(new BLTag(null, "Int", "%MW12"), new ImageResource("ICO_PE_Tag")));
            plc.Motor.AddService<IStructureRoot>(motor);
            // First throws InvalidOperationException if no member of the data type has the id
            // RpmId.
            DataSourceModel.Members(plc.Udt).AllMembers().First(m => m.Id == DataSourceModel.RpmId).AddService<IStructureItem>(new StructureItem("rpm", new StructureRoot()));
        }

        private static void ShowContainerResolvers(DataSourceModel plc)
        {
            Console.WriteLine("Elements of " + plc.ProgramBlocks.Name + " (container resolvers):");
            // Find picks from the created resolvers the one that handles the program blocks
            // folder, and that resolver lists its elements.
            var resolvers = plc.Context.DlcManager.LoadByDlcId<IContainerResolverFactory>(DlcIds.Iecpl.CrossRef.ContainerResolverFactory).CreateContainerResolvers();
            foreach (var element in ContainerResolverLookup.Find(resolvers, plc.ProgramBlocks).GetElements(plc.ProgramBlocks))
                Console.WriteLine("  " + element);
        }

        /// <summary>Loads the analyzers from the factory the DLC manager finds, and lets each create the data of the model's objects.</summary>
        private static List<IModelAnalyzer> FillXRefStore(DataSourceModel plc)
        {
            // Single throws unless exactly one DLC offers IAnalyzerFactory.
            var meta = plc.Context.DlcManager.FindDlcMetaInfos(new DlcLoadFilter { InterfaceIds = new[] { nameof(IAnalyzerFactory) } }).Single();
            // ToList fixes the analyzer instances so they can be passed on and used again.
            var analyzers = ((IAnalyzerFactory)plc.Context.DlcManager.Load(meta.ServiceId)).CreateAnalyzers().ToList();
            var objects = new ICoreObject[] { plc.Fc1, plc.Fb1, plc.Db1, plc.Fb1Db, plc.Udt, plc.Start, plc.Motor };
            // Each analyzer gets only the objects of its relevant types, and a new collection
            // context on the same store.
            foreach (var analyzer in analyzers)
                analyzer.CreateData(Relevant(analyzer, objects), new DataCollectionContext(plc.Store));
            Console.WriteLine("XRef list of " + plc.Plc.Name + " (source, location -> reference, address, type, access):");
            PrintRows(plc, plc.Store.Rows);
            return analyzers;
        }

        /// <summary>Links tag "Motor" to its PLC data type and reports the change to the analyzers as the object model does.</summary>
        private static void LinkTagToDataType(DataSourceModel plc, List<IModelAnalyzer> analyzers)
        {
            // These rows are compared with the rows after the change, and Except keeps the rows
            // not among them by the row type's equality.
            var before = plc.Store.Rows;
            plc.Motor.Link(EAMTZTagData.DataTypeRef.Id, plc.Udt);
            // The change record describes the same link made just above, so the analyzers see the
            // model already in its new state.
            var changes = new ModelChanges().Add(plc.Motor, ObjectChanges.Linked(true, EAMTZTagData.DataTypeRef.Id, plc.Udt));
            // Only Motor is offered. An analyzer whose types do not cover it gets an empty array.
            foreach (var analyzer in analyzers)
                analyzer.AnalyzeModifications(Relevant(analyzer, plc.Motor), changes, new DataCollectionContext(plc.Store));
            Console.WriteLine($"Rows added when \"{plc.Motor.Name}\" is linked to {plc.Udt.Name}:");
            PrintRows(plc, plc.Store.Rows.Except(before));
            Console.WriteLine("Tag addresses (operand range: bits):");
            // Each address key is an object of the model, cast to ICoreObject for its name. Its
            // values are joined with commas.
            foreach (var address in plc.Store.Addresses)
                Console.WriteLine($"  {((ICoreObject)address.Key).Name}  {string.Join(", ", address.Value)}");
        }

        /// <summary>The objects of the types an analyzer names (all objects when it names none), as the host hands them.</summary>
        private static ICoreObject[] Relevant(IModelAnalyzer analyzer, params ICoreObject[] objects)
        {
            // The as cast yields null for an analyzer that is not an IModelAnalyzerInfo, which
            // lets every object pass.
            var types = (analyzer as IModelAnalyzerInfo)?.RelevantTypes;
            // An object passes when IsTypeOf holds for any named type. An empty type list lets no
            // object pass.
            return objects.Where(o => types == null || types.Any(o.IsTypeOf)).ToArray();
        }

        /// <summary>Prints rows as the XRef view shows them: source and location, reference, address, type, access.</summary>
        private static void PrintRows(DataSourceModel plc, IEnumerable<XRefRow> rows)
        {
            var supports = plc.Supports();
            foreach (var row in rows)
            {
                // The handling support is chosen by each object's XRef object type. Only the
                // source side gets the row's reference info, which gives its location and access.
                var source = supports.GetHandlingXRefSupport(row.Source.GetXRefObjectType()).GetDisplayInformation(row.Source, row.ReferenceInfo);
                var reference = supports.GetHandlingXRefSupport(row.Reference.GetXRefObjectType()).GetDisplayInformation(row.Reference);
                // Negative widths left-align and pad, for example a 3-character name takes 6
                // columns. Longer values are not cut.
                Console.WriteLine($"  {source.GetName(),-6} {source.GetDetailedLocationDescription(),-31} -> {reference.GetName(),-13} {reference.GetAddress(),-6} {reference.GetObjectType(),-18} {source.GetAccess()}");
            }
        }

        private static void ShowLocationManager(WorkingContext context)
        {
            Console.WriteLine("XRef location manager: a reference to REF(\"DB1\".Values[#i])");
            // The factory is loaded by its class name, and the cast throws if the loaded object is
            // of another type.
            var factory = (IIdentCompatibleXRefLocationManagerFactory)context.DlcManager.Load(
                "Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager.IdentCompatibilityApi.IdentCompatibleXRefLocationManagerFactory");
            var manager = factory.GetXRefLocationManager(new FeatureSet("Welrator-Lang-CrossReference-NewXRefHandling"));
            // The index #i depends on nothing, and "DB1".Values lists it as its index.
            var index = new Storage("#i");
            var values = new Storage("\"DB1\".Values") { Index = { index } };
            // The REF operand depends on the values storage, giving the chain reference, values,
            // index.
            var reference = new RefOperand("REF(\"DB1\".Values[#i])") { Deps = { values } };
            var result = manager.AddLocation(reference, new IIdentXRefLocation(XRefAccessKind.Read, 3, "FC1", 1, 7, 10, false));
            foreach (var operation in result.ExectutedOperations)
                Console.WriteLine($"  {operation.OperationKind,-7} {operation.Ident,-24} {operation.Location}");
            // The three idents' locations show where the one added location ended up.
            foreach (var ident in new Ident[] { reference, values, index })
                Console.WriteLine($"  {ident,-32} {string.Join(", ", manager.GetLocations(ident))}");
        }

        private static void ShowObjectLookup(DataSourceModel plc)
        {
            Console.WriteLine("Object lookup:");
            var lookup = (IObjectLookup)plc.Context.DlcManager.Load("Siemens.Welrator.Lang.CrossReference.Services.EditableXRef.ObjectLookup");
            // A result that is null or not an ICoreObject prints as "(nothing)".
            foreach (var text in new[] { "%I0.0", "FB1", "Motor", "Nope" })
                Console.WriteLine($"  {text,-8} -> {(lookup.LookUp(plc.Plc, text) as ICoreObject)?.Name ?? "(nothing)"}");
        }
    }
}
