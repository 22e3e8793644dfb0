namespace Siemens.Welrator.PlcLanguages.CrossReference
{
  using System;

  /// <summary>
  /// What a rebuild of the XRef data of an object covers.
  /// </summary>
  [Flags]
  public enum XrefModelChangeSynchronizeTypes
  {
    /// <summary>The links of the fully generated model objects (the bit the data source acts on).</summary>
    SynchronizeFullyGeneratedModelObjects = 0x01,

    /// <summary>The usages of the fully generated model objects.</summary>
    SynchronizeUsagesOfFullyGeneratedModelObject = 0x02,

    /// <summary>Delete each link before it is added again.</summary>
    SourceAndReferencedObjects = 0x04,

    /// <summary>An update of single idents.</summary>
    Update = 0x08,

    /// <summary>A single change of the model.</summary>
    SingleChange = 0x10,

    /// <summary>The XRef database of the project is recreated.</summary>
    RecreateProject = 0x20,

    /// <summary>A compilable unit whose change counter changed.</summary>
    XRefDataCompilableUnit = 0x40 | SynchronizeFullyGeneratedModelObjects,

    /// <summary>A created object with all its dependencies.</summary>
    InitializeAllDependencies = 0x80 | SynchronizeFullyGeneratedModelObjects,
  }
}
