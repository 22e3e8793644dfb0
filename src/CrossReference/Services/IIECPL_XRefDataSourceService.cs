namespace Siemens.Welrator.PlcLanguages.CrossReference
{
  using System;

  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.XRef.Data;
  using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

  /// <summary>
  /// The write path of the PLC languages into the XRef store.
  /// </summary>
  public interface IIECPL_XRefDataSourceService
  {
    /// <summary>
    /// Opens a transaction that sums the change counter increments and writes them on dispose; a nested call does nothing.
    /// </summary>
    IDisposable GetTransaction();

    /// <summary>
    /// Opens a transaction that queues the store operations and runs them on dispose; a nested call does nothing.
    /// </summary>
    IDisposable GetXRefDataSourceTransaction();

    /// <summary>
    /// Adds a link from the source location to the referenced object.
    /// </summary>
    void AddLocation(
      XrefSourceObjectDescription sourceDescription,
      XrefObjectDescription referenceDescription,
      XRefRelationType relationType,
      UsageKind usageKind,
      XRefUpdateContext updateContext = XRefUpdateContext.UndoRedo);

    /// <summary>
    /// Deletes the link with the given relation type.
    /// </summary>
    void DeleteLocation(
      XrefSourceObjectDescription sourceDescription,
      XrefObjectDescription referenceDescription,
      XRefRelationType relationType,
      UsageKind usageKind,
      XRefUpdateContext updateContext = XRefUpdateContext.UndoRedo);

    /// <summary>
    /// Deletes all outgoing links of the source location.
    /// </summary>
    void DeleteSourceEntryWithLocation(
      XrefSourceObjectDescription sourceDescription,
      XRefObjectType referenceXRefObjectType,
      XRefUpdateContext updateContext);

    /// <summary>
    /// Rebuilds the links of an object from its idents and its interface.
    /// </summary>
    void FillUsages(ICoreObject coreObject, XrefModelChangeSynchronizeTypes synchronizeTypes);

    /// <summary>
    /// Removes the object and all its links on both sides.
    /// </summary>
    void RemoveObject(ICoreObject sourceObject);

    /// <summary>
    /// Removes the hierarchy object and all its links on both sides.
    /// </summary>
    void RemoveObject(IXRefHierarchyObject sourceObject);

    /// <summary>
    /// Removes the references of a source object, keeping its symbols.
    /// </summary>
    void RemoveReferencesOfSourceObject(ICoreObject sourceObject);

    /// <summary>
    /// Removes the references of a source object, keeping its symbols, and bumps its change counter if asked.
    /// </summary>
    void RemoveReferencesOfSourceObject(ICoreObject sourceObject, bool incrementChangeCounter);
  }
}
