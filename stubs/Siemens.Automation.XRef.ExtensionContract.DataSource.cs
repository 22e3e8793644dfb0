// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.XRef.ExtensionContract.DataSource.
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.XRef.Data;

namespace Siemens.Automation.XRef.ExtensionContract.DataSource
{
    /// <summary>The changes of the object model an analyzer is called for.</summary>
    [Flags]
    public enum ModelChangeTypes
    {
        None = 0,
        Create = 1,
        Creation = Create,
        AddNewElements = Create,
        Delete = 2,
        RemoveExistingElements = Delete,
        Modify = 4,
        ChangeOnExistingElements = Modify
    }

    /// <summary>The changes of a structure (of a tag) a structure analyzer is called for.</summary>
    [Flags]
    public enum ItemChanges { None = 0, Creation = 1, Indexing = 2 }

    /// <summary>The XRef store an analyzer writes into.</summary>
    public interface IXRefDataCollector
    {
        bool RecreateInProgress { get; }
        void AddAddress(IBrowsable browsable, AddressData address);
        void RemoveAllAddresses(IBrowsable browsable);
    }

    /// <summary>What a data collection run hands the analyzers.</summary>
    public interface IDataCollectionContext
    {
        IXRefDataCollector Collector { get; }
    }

    /// <summary>Turns model changes into XRef data.</summary>
    public interface IModelAnalyzer
    {
        void AnalyzeModifications(IEnumerable<ICoreObject> coreObjects, IModelChanges modelChanges, IDataCollectionContext dataCollectionContext);
        void CreateData(IEnumerable<ICoreObject> coreObjects, IDataCollectionContext dataCollectionContext);
    }

    /// <summary>Which objects, changes and notification an analyzer is called for.</summary>
    public interface IModelAnalyzerInfo
    {
        string RelevantType { get; }
        IEnumerable<string> RelevantTypes { get; }
        ModelChangeTypes RelevantChanges { get; }
        NotificationType NotificationsType { get; }
    }

    public interface IAnalyzerFactory
    {
        IEnumerable<IModelAnalyzer> CreateAnalyzers();
    }

    /// <summary>Turns changes of a structure (created or indexed items) into XRef data.</summary>
    public interface IStructureAnalyzer
    {
        bool ShouldConsiderModification(ICoreObject structureRoot, ItemChanges changeType);
        void AnalyzeModification(IStructureItem item, ItemChanges changeType, IXRefDataCollector dataCollector);
    }

    public interface IStructureAnalyzerInfo
    {
        NotificationType NotificationsType { get; }
        ItemChanges RelevantChanges { get; }
    }

    public interface IStructureAnalyzerFactory
    {
        IEnumerable<IStructureAnalyzer> CreateAnalyzers();
    }
}
