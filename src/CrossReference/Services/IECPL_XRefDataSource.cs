namespace Siemens.Welrator.Lang.CrossReference.Services
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.IO;

  using Siemens.Automation.Basics.Browsing;
  using Siemens.Automation.DomainServices.ConvertSync;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.Meta;
  using Siemens.Automation.Tcs.DlcManagement.Contract;
  using Siemens.Automation.UserObject.Controlling;
  using Siemens.Automation.UserObject.ReadService;
  using Siemens.Automation.XRef.BL;
  using Siemens.Automation.XRef.Collectors;
  using Siemens.Automation.XRef.Data;
  using Siemens.Automation.XRef.ExtensionContract.Collector;
  using Siemens.Automation.XRef.ExtensionContract.DataSource;
  using Siemens.Automation.XRef.Model.VirtualData;
  using Siemens.Automation.XRef.Model.VirtualData.Collector;
  using Siemens.Welrator.Lang.CrossReference.Services.Logging;
  using Siemens.Welrator.Lang.CrossReference.Services.Transaction;
  using Siemens.Welrator.Lang.CrossReference.Services.UsageCollector;
  using Siemens.Welrator.Lang.CrossReference.XRefUndoRedo;
  using Siemens.Welrator.Lang.Model.Idents;

  using Siemens.Welrator.PlcLanguages.BlockInterface;
  using Siemens.Welrator.PlcLanguages.BlockInterface.Browsable;
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using Siemens.Welrator.PlcLanguages.CrossReference;
  using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
  using Siemens.Welrator.PlcLanguages.Crossreference;
  using Siemens.Welrator.PlcLanguages.ExplorerBrowsing;
  using Siemens.Welrator.PlcLanguages.Interfaces;
  using Siemens.Welrator.PlcLanguages.Utilities;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

  /*
   *  Needs to be internal because it is loaded over DLC.
   */

  /// <summary>
  /// Provides the one and only source for XRef information for the IECPL
  /// </summary>
  [ExportDlc(DlcIds.Iecpl.CrossRef.XRefDataSource), ExportDlc(DlcIds.Iecpl.CrossRef.IecplMenuPerformanceTrace)]
  internal class IECPL_XRefDataSource : AbstractDlc, IIECPL_XRefDataSourceService, IIECPL_XRefPerformanceTrace, IIECPL_XRefClientSupport
  {
    #region Private fields

    private IXRefDataCollector m_CachedXRefDataCollector;
    private IecplXRefChangeCounterTransaction m_ActiveTransaction;
    private IXRefDataBaseSynchronization m_XRefDataBaseSynchronization;
    private IecplXRefDataSourceTransaction m_XRefDataSourceTransaction;

    /// <summary>
    /// Initializes a new instance of the <see cref="IECPL_XRefDataSource"/> class.
    /// </summary>
    public IECPL_XRefDataSource()
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Get ConvertSync service.
    /// </summary>
    protected IConvertSync ConvertSync
    {
      get
      {
        return (IConvertSync)this.WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.ConvertSync");
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the cross reference performance logging is enabled.
    /// </summary>
    public bool EnableCrossReferencePerformanceLogging { get; set; }

    #endregion

    #region IIECPL_XRefDataSourceService members

    /// <summary>
    /// Creates the IECPL cross reference transaction.
    /// </summary>
    /// <returns>XRef transaction object.</returns>
    IDisposable IIECPL_XRefDataSourceService.GetTransaction()
    {
      if (this.m_ActiveTransaction != null)
      {
        /*
         *  If a transaction is already active, return a
         *  special IDisposable which does nothing on dispose.
         */
        return OnDispose.DoNothing();
      }

      // This field marks the outermost transaction. Nested calls get a no-op disposable, so only
      // disposing the outermost one commits the change counters collected by every nested scope.
      this.m_ActiveTransaction = new IecplXRefChangeCounterTransaction();

      /*
       * Create a special IDisposable which calls the commit on dispose.
       */
      return OnDispose.Invoke(() =>
      {
        // The field is cleared before Commit so that a GetTransaction call made during or after
        // the commit starts a new transaction instead of getting a no-op. If Commit throws, the
        // field is already null, so later calls are not stuck inside a dead transaction.
        var tempTransaction = this.m_ActiveTransaction;
        this.m_ActiveTransaction = null;
        tempTransaction.Commit();
      });
    }

    /// <summary>
    /// Get the XRefDataSource transaction object.
    /// </summary>
    /// <returns>XRef data source transaction object.</returns>
    IDisposable IIECPL_XRefDataSourceService.GetXRefDataSourceTransaction()
    {
      if (this.m_XRefDataSourceTransaction != null)
      {
        /*
         *  If a transaction is already active, return a
         *  special IDisposable which does nothing on dispose.
         */
        return OnDispose.DoNothing();
      }

      // Same nesting rule as GetTransaction. While this field is set, the Internal* helpers queue
      // their operations here, and they are written only when the outermost disposable is
      // disposed.
      this.m_XRefDataSourceTransaction = new IecplXRefDataSourceTransaction(this.GetCachedXRefDataCollector());

      /*
       * Create a special IDisposable which calls the commit on dispose.
       */
      return OnDispose.Invoke(
        () =>
          {
            // Cleared before Commit for the same reason as in GetTransaction: a failing or
            // re-entrant commit must not leave a stale transaction behind.
            var xrefDataSourceTransaction = this.m_XRefDataSourceTransaction;
            this.m_XRefDataSourceTransaction = null;
            xrefDataSourceTransaction.Commit();
          });
    }

    /// <summary>
    /// Adds a cross reference location (link) to the database.
    /// </summary>
    /// <param name="sourceDescription">The representation of a source object</param>
    /// <param name="referenceDescription">The representation of a reference object/resource</param>
    /// <param name="relationType">The type of the relation</param>
    /// <param name="usageKind">The kind of usage</param>
    /// <param name="updateContext">Update context</param>
    void IIECPL_XRefDataSourceService.AddLocation(
      XrefSourceObjectDescription sourceDescription,
      XrefObjectDescription referenceDescription,
      XRefRelationType relationType,
      UsageKind usageKind,
      XRefUpdateContext updateContext)
    {
      // Every public mutator returns silently unless the database is in the ObjectsAreConsidered
      // state. This check comes before argument validation, so null arguments do not throw in
      // other states. The synchronization service is assigned only in OnPostAttach, so these
      // members must not be called before the instance is attached.
      if (this.m_XRefDataBaseSynchronization.GetSynchronizationState() != XRefDataBaseSynchronizationState.ObjectsAreConsidered)
      {
        return;
      }

      if (sourceDescription == null)
      {
        throw new ArgumentNullException("sourceDescription");
      }

      if (referenceDescription == null)
      {
        throw new ArgumentNullException("referenceDescription");
      }

      if (relationType == XRefRelationType.Undefined)
      {
        throw new IECPL_XRefException("Can't add XRefLocation to database for an undefined 'relation type'");
      }

      if (usageKind == UsageKind.Unknown)
      {
        throw new IECPL_XRefException("Can't add XRefLocation to database for an undefined 'usage kind'");
      }

      // This check comes after argument validation, so invalid arguments still throw while IECPL
      // model notifications are being ignored. ConvertSync is loaded through the DlcManager on
      // every access.
      if (this.ConvertSync.IgnoreIecplModelNotifications)
      {
        return;
      }

      // The type of the source object depends on the reference's type; see GetXRefObjectType for
      // when it becomes Unspecified.
      IXRefHierarchyObject sourceHierarchyObject = this.GetSourceHierarchyObject(sourceDescription, referenceDescription.ObjectType);
      IXRefHierarchyObject referenceHierarchyObject = this.GetReferenceHierarchyObject(referenceDescription);
      ReferenceInfo referenceInfo = this.GetReferenceInfo(relationType, usageKind);
      this.InternalAddLocation(sourceHierarchyObject, referenceHierarchyObject, referenceInfo);
      if (this.EnableCrossReferencePerformanceLogging)
      {
        // The outer flag check avoids building the trace string when logging is off;
        // AddPerformanceTrace checks the flag again itself.
        this.AddPerformanceTrace("ADDING: " + IecplXRefSupportUtil.ToString(0, sourceDescription, referenceDescription, new ReferenceInfo(relationType, usageKind, 0)) + Environment.NewLine, null);
      }

      // This only counts for NotificationBased updates. Inside a GetTransaction scope the
      // increment is batched; otherwise it is committed at once.
      this.IncrementChangeCounter(sourceHierarchyObject.GetPrimaryObject(), updateContext);
    }

    /// <summary>
    /// Deletes a cross reference location (link) with the given relation type and usage kind.
    /// </summary>
    /// <param name="sourceDescription">The source description.</param>
    /// <param name="referenceDescription">The reference object description.</param>
    /// <param name="relationType">Type of the relation.</param>
    /// <param name="usageKind">Kind of the usage.</param>
    /// <param name="updateContext">Update context.</param>
    void IIECPL_XRefDataSourceService.DeleteLocation(
      XrefSourceObjectDescription sourceDescription,
      XrefObjectDescription referenceDescription,
      XRefRelationType relationType,
      UsageKind usageKind,
      XRefUpdateContext updateContext)
    {
      if (this.m_XRefDataBaseSynchronization.GetSynchronizationState() != XRefDataBaseSynchronizationState.ObjectsAreConsidered)
      {
        return;
      }

      if (sourceDescription == null)
      {
        throw new ArgumentNullException("sourceDescription");
      }

      if (referenceDescription == null)
      {
        throw new ArgumentNullException("referenceDescription");
      }

      if (relationType == XRefRelationType.Undefined)
      {
        throw new IECPL_XRefException("Can't add XRefLocation to database for an undefined 'relation type'");
      }

      if (usageKind == UsageKind.Unknown)
      {
        throw new IECPL_XRefException("Can't add XRefLocation to database for an undefined 'usage kind'");
      }

      if (this.ConvertSync.IgnoreIecplModelNotifications)
      {
        return;
      }

      IXRefHierarchyObject sourceHierarchyObject = this.GetSourceHierarchyObject(sourceDescription, referenceDescription.ObjectType);
      IXRefHierarchyObject referenceHierarchyObject = this.GetReferenceHierarchyObject(referenceDescription);

      // Deletion matches on relation type only. The usage kind is validated and traced but not
      // passed on.
      this.InternalDeleteLocation(sourceHierarchyObject, referenceHierarchyObject, relationType);
      if (this.EnableCrossReferencePerformanceLogging)
      {
        this.AddPerformanceTrace("DELETING WITH REFERENCE: " + IecplXRefSupportUtil.ToString(0, sourceDescription, referenceDescription, new ReferenceInfo(relationType, usageKind, 0)) + Environment.NewLine, null);
      }

      this.IncrementChangeCounter(sourceHierarchyObject.GetPrimaryObject(), updateContext);
    }

    /// <summary>
    /// Helper function to determine the defined XRef object type based on the given source object and the
    /// referenced XRef object type
    /// </summary>
    /// <param name="sourceDescription">Description of the reference source object</param>
    /// <param name="referencedType">External resource or object type e.g. for an rack or station reference</param>
    /// <returns>Defined XRef object type</returns>
    private static XRefObjectType GetXRefObjectType(XrefSourceObjectDescription sourceDescription, XRefObjectType referencedType)
    {
      // The referenced type passes through unchanged unless the source has a member id path and a
      // local location (NetID 0). For example, a member with NetID 0 yields Unspecified, while the
      // same member with NetID 5, or with no location, keeps the referenced type.
      XRefObjectType retVal = referencedType;
      if (sourceDescription.MemberIdPath != null)
      {
        if (sourceDescription.Location != null)
        {
          if (sourceDescription.Location.Value.NetID == 0)
          {
            retVal = XRefObjectType.Unspecified;
          }
        }
      }

      return retVal;
    }

    /// <summary>
    /// Deletes all outgoing cross reference hyperlinks of the given object.
    /// </summary>
    /// <param name="sourceDescription">Description of the XRef object to delete</param>
    /// <param name="referenceXRefObjectType">The resPath.</param>
    /// <param name="updateContext">Update context</param>
    void IIECPL_XRefDataSourceService.DeleteSourceEntryWithLocation(
      XrefSourceObjectDescription sourceDescription,
      XRefObjectType referenceXRefObjectType,
      XRefUpdateContext updateContext)
    {
      if (this.m_XRefDataBaseSynchronization.GetSynchronizationState() != XRefDataBaseSynchronizationState.ObjectsAreConsidered)
      {
        return;
      }

      if (sourceDescription == null)
      {
        throw new ArgumentNullException("sourceDescription");
      }

      if (this.ConvertSync.IgnoreIecplModelNotifications)
      {
        return;
      }

      IXRefHierarchyObject sourceHierarchyObject = this.GetSourceHierarchyObject(sourceDescription, referenceXRefObjectType);
      this.InternalDeleteSourceEntryWithLocation(sourceHierarchyObject);
      if (this.EnableCrossReferencePerformanceLogging)
      {
        this.AddPerformanceTrace("DELETING WITH LOCATION: " + IecplXRefSupportUtil.ToString(0, sourceDescription) + Environment.NewLine, null);
      }

      this.IncrementChangeCounter(sourceHierarchyObject.GetPrimaryObject(), updateContext);
    }

    /// <summary>
    /// Increments the change counter for the given object or the underlying PLC.
    /// </summary>
    /// <param name="coreObject">Object to increment pending cross reference changes count for</param>
    /// <param name="updateContext">Update context</param>
    [CLSCompliant(false)]
    public void IncrementChangeCounter(ICoreObject coreObject, XRefUpdateContext updateContext)
    {
      // Other update contexts change the database without counting pending changes.
      if (updateContext != XRefUpdateContext.NotificationBased)
      {
        return;
      }

      // Outside a GetTransaction scope each increment is committed on its own; inside one it joins
      // the active transaction and is committed on its dispose.
      if (this.m_ActiveTransaction == null)
      {
        var incrementChangeCounterTransaction = new IecplXRefChangeCounterTransaction();
        incrementChangeCounterTransaction.IncrementChangeCounter(coreObject);
        incrementChangeCounterTransaction.Commit();
      }
      else
      {
        this.m_ActiveTransaction.IncrementChangeCounter(coreObject);
      }
    }

    /// <summary>
    /// Get XRefHierarchyObject for a SourceObject with member interface location.
    /// This method should be called to gain access to historic cross reference information.
    /// </summary>
    /// <param name="sourceBrowsable">The source browsable</param>
    /// <param name="memberBrowsable">The member browsable</param>
    /// <returns>The XRef hierarchy object</returns>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "Reviewed. Suppression is OK here.")]
    public IXRefHierarchyObject GetXRefHierarchyObjectForSourceObjectWithInterfaceLocation(IBrowsable sourceBrowsable, IBrowsable memberBrowsable)
    {
      // Unlike the void members, this returns null instead of doing nothing, so callers must
      // handle null when the database is not in the ObjectsAreConsidered state.
      if (this.m_XRefDataBaseSynchronization.GetSynchronizationState() != XRefDataBaseSynchronizationState.ObjectsAreConsidered)
      {
#pragma warning disable SA1131 // USE READABLE CONDITIONS - earlier returns
        return null;
#pragma warning restore SA1131 // USE READABLE CONDITIONS
      }

      if (sourceBrowsable == null)
      {
        throw new ArgumentNullException("sourceBrowsable");
      }

      if (memberBrowsable == null)
      {
        throw new ArgumentNullException("memberBrowsable");
      }

      var sourceType = IecplXRefSupportUtil.GetSupportedXRefObjectType(sourceBrowsable, null);
      // memberBrowsable must be a UnifiedBrowsable and sourceBrowsable an ICoreObject; any other
      // type throws InvalidCastException.
      var memberIdPath = new ArrayOfUInt(((UnifiedBrowsable)memberBrowsable).Member.MemberId.IdPath);
      // NetID 0 marks a local location. Together with the member id path this makes
      // GetXRefObjectType return Unspecified, matching the type passed on the next line.
      var location = new IIdentXRefLocation(default(XRefAccessKind), 0, string.Empty, 0, 0, 0, false);
      var description = new XrefSourceObjectDescription(sourceType, (ICoreObject)sourceBrowsable, memberIdPath, location);
      return this.GetSourceHierarchyObject(description, XRefObjectType.Unspecified);
    }

    #endregion

    #region IIECPL_XRefPerformanceTrace members

    /// <summary>
    /// Appends a message to the cross reference performance trace file.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="coreObject">The object the message refers to, or null.</param>
    public void AddPerformanceTrace(string message, ICoreObject coreObject)
    {
      // When logging is off, no file is touched.
      if (!this.EnableCrossReferencePerformanceLogging)
      {
        return;
      }

      // Objects are tagged with their name in parentheses. Without an object the tag is left out.
      string objectName = coreObject != null
        ? "(" + ((ICoreAttributes)coreObject.GetAttributeSet(typeof(ICoreAttributes))).Name + ")"
        : string.Empty;
      // Local time with milliseconds, e.g. 2024.01.31 13:05:09.042, so that entries within one
      // second can still be ordered.
      string timeStamp = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss.fff");
      // The file in the temp folder is only appended to here, so it grows across sessions for as
      // long as logging stays on.
      File.AppendAllText(
        Path.Combine(Path.GetTempPath(), "IECPL_XRef_PerformanceTrace.log"),
        string.Format("{0}\t {1} {2}\r\n", timeStamp, message, objectName));
    }

    #endregion

    #region Overriden Members

    /// <summary>
    /// Implements the attaching the needed services.
    /// </summary>
    protected override void OnPostAttach()
    {
      // Assigned before the base attach; every public entry point reads this service first.
      this.m_XRefDataBaseSynchronization = IecplXRefSupportUtil.LoadXRefDataBaseSynchronizationService(this.WorkingContext);
      base.OnPostAttach();
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Get the source hierarchy object.
    /// </summary>
    /// <param name="description">The description of the object.</param>
    /// <param name="referencedXRefObjectType">Type of the referenced XRef object.</param>
    /// <returns>
    /// Returns the XRef hierarchy object
    /// </returns>
    [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase",
      Justification = "XRef database requires lowercase strings for certain database entries. Do not change string to uppercase!")]
    private IXRefHierarchyObject GetSourceHierarchyObject(XrefSourceObjectDescription description, XRefObjectType referencedXRefObjectType)
    {
      // Slots that do not apply to the object type stay Binary.Empty.
      Binary primaryLocation = Binary.Empty;
      Binary secondaryLocation = Binary.Empty;
      Binary indexInformation = Binary.Empty;

      /*
       *  Get the XRef object type for the given source object.
       *  The unspecified case when a member is assigned to an ADV in another bis station.
       *  The involved objects does not support the requested external resources and
       *  therefore are flagged as unspecified.
       */
      XRefObjectType xRefSourceObjectType = GetXRefObjectType(description, referencedXRefObjectType);
      bool isMemberType = IecplXRefSupportUtil.IsMemberType(description.ObjectType);

      if (isMemberType)
      {
        // Member types key on their member id path. Index information is encoded in its own slot,
        // and only for members.
        primaryLocation = LocationConverter.ToBinaryMemberIdPath(description.MemberIdPath);
        if (description.HasIndexInformation())
        {
          indexInformation = IndexReference.IndexReferenceConverter.ToBinary(description.IndexInformation.GetIndices(), description.IndexInformation.References);
        }
      }

      if (description.Location != null)
      {
        // This covers any location; the NetID 0 branch below may replace it.
        secondaryLocation = LocationConverter.ToBinaryNetUid(
          description.Location.Value.NetID,
          description.Location.Value.UID, 
          xRefSourceObjectType);
        // For local locations, non-member types fold the member id path, and index information if
        // present, into the secondary location, because they have no primary slot for it. Member
        // types keep the plain NetID/UID form.
        if (description.Location.Value.NetID == 0) // Local location
        {
          if (isMemberType)
          {
            secondaryLocation = LocationConverter.ToBinaryNetUid(
              description.Location.Value.NetID,
              description.Location.Value.UID,
              xRefSourceObjectType);
          }
          else if (description.HasIndexInformation())
          {
            Binary encodedIndexInformation = IndexReference.IndexReferenceConverter.ToBinary(
                description.IndexInformation.GetIndices(),
                description.IndexInformation.References);
            secondaryLocation = LocationConverter.ToBinaryNetIdUidMemberIdPathAndIndexInformation(
                description.Location.Value.NetID,
                description.Location.Value.UID,
                description.MemberIdPath,
                encodedIndexInformation);
          }
          else
          {
            secondaryLocation = LocationConverter.ToBinaryNetIdUidAndMemberIdPath(
                description.Location.Value.NetID,
                description.Location.Value.UID,
                description.MemberIdPath);
          }
        }
      }

      // The second location slot is always empty for source objects.
      return new PlainHierarchyObject(
        description.ObjectType,
        description.Target,
        description.CoreObject,
        primaryLocation,
        Binary.Empty,
        secondaryLocation,
        indexInformation);
    }

    /// <summary>
    /// Get the reference hierarchy object.
    /// </summary>
    /// <param name="description">The description of the object</param>
    /// <returns>The reference hierarchy object</returns>
    [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase",
      Justification = "XRef database requires lowercase strings for certain database entries. Do not change string to uppercase!")]
    private IXRefHierarchyObject GetReferenceHierarchyObject(XrefObjectDescription description)
    {
      Binary primaryLocation = Binary.Empty;
      Binary indexInformation = Binary.Empty;

      // Block parameters are keyed like members, by member id path and optional index information.
      if (IecplXRefSupportUtil.IsMemberType(description.ObjectType) || description.ObjectType == SPLXRefObjectType.BlockParameter)
      {
        primaryLocation = LocationConverter.ToBinaryMemberIdPath(description.MemberIdPath);
        if (description.HasIndexInformation())
        {
          indexInformation = IndexReference.IndexReferenceConverter.ToBinary(description.IndexInformation.GetIndices(), description.IndexInformation.References);
        }
      }
      else if (description.ObjectType == SPLXRefObjectType.SharedTagsOrUdtOrConstant)
      {
        // Shared tags, UDTs and constants are keyed by their RefId; all other reference types have
        // no primary location.
        primaryLocation = LocationConverter.ToBinaryRefId(description.RefId.Value);
      }

      // References never carry a secondary location.
      return new PlainHierarchyObject(description.ObjectType, description.Target, description.CoreObject, primaryLocation, Binary.Empty, Binary.Empty, indexInformation);
    }

    /// <summary>
    /// Get reference info.
    /// </summary>
    /// <param name="relType">Type of the relation.</param>
    /// <param name="usageKind">The usage kind.</param>
    /// <returns>The reference information object</returns>
    private ReferenceInfo GetReferenceInfo(XRefRelationType relType, UsageKind usageKind)
    {
      return new ReferenceInfo(relType, usageKind, 0);
    }

    /// <summary>
    /// Returns the cached cross reference data collector.
    /// </summary>
    /// <exception cref="IECPL_XRefException">Missing working context!</exception>
    /// <returns>XRef data collector.</returns>
    internal IXRefDataCollector GetCachedXRefDataCollector()
    {
      // The collector is loaded once and reused, including by every transaction created in the
      // Internal* helpers.
      if (this.m_CachedXRefDataCollector == null)
      {
        if (this.WorkingContext == null || this.WorkingContext.DlcManager == null)
        {
          // This is only reached on the first call, before the collector is cached.
          throw new IECPL_XRefException("Missing working context!");
        }

        this.m_CachedXRefDataCollector = this.WorkingContext.DlcManager.LoadByDlcId<IXRefDataCollector>(DlcIds.Platform.XRef.XRefDataCollector, true);
      }

      return this.m_CachedXRefDataCollector;
    }

    #endregion

    /// <summary>
    /// Fill the usages.
    /// </summary>
    /// <param name="coreObject">The core object.</param>
    /// <param name="synchronizeTypes">The model changes to synchronize.</param>
    /// <exception cref="ArgumentNullException">coreObject</exception>
    void IIECPL_XRefDataSourceService.FillUsages(ICoreObject coreObject, XrefModelChangeSynchronizeTypes synchronizeTypes)
    {
      if (this.m_XRefDataBaseSynchronization.GetSynchronizationState() != XRefDataBaseSynchronizationState.ObjectsAreConsidered)
      {
        return;
      }

      if (coreObject == null)
      {
        throw new ArgumentNullException("coreObject");
      }

      // Only offline objects that are not deleted are synchronized; all others return without
      // work.
      if (coreObject.Context.EnvironmentType != EnvironmentType.Offline || coreObject.IsDeleted)
      {
        return;
      }

      XRefUndoRedoBulkHandler usageCollectorHandler = new XRefUndoRedoBulkHandler();

      // Without the fully-generated-objects flag, this method does nothing beyond the checks.
      if ((synchronizeTypes & XrefModelChangeSynchronizeTypes.SynchronizeFullyGeneratedModelObjects) != 0)
      {
        var block = IecplUtilities.GetIECPLObject(coreObject) as IBlock;
        // Failsafe blocks that need suppression skip only FillUsages; FillUsagesByInterface below
        // still runs for them. Objects that are not blocks always get both.
        if (block == null || !InternalUtilities.SuppressionOfXRefDataBaseSynchronizationForFailsafeBlockNecessary(block))
        {
          // AddPerformanceTrace checks the logging flag itself, so no guard is needed here.
          this.AddPerformanceTrace("Enter FillUsages", coreObject);
          // The usages flag is added to whatever the caller requested.
          var result = usageCollectorHandler.FillUsages(coreObject, synchronizeTypes | XrefModelChangeSynchronizeTypes.SynchronizeUsagesOfFullyGeneratedModelObject);
          this.AddPerformanceTrace("Leave FillUsages (added " + result + " entries)", coreObject);
        }

        this.AddPerformanceTrace("Enter FillUsagesByInterface", coreObject);
        var fillInterfaceResult = usageCollectorHandler.FillUsagesByInterface(coreObject, synchronizeTypes | XrefModelChangeSynchronizeTypes.SynchronizeUsagesOfFullyGeneratedModelObject, null);
        this.AddPerformanceTrace("Leave FillUsagesByInterface (added " + fillInterfaceResult + " entries)", coreObject);
      }
    }

    /// <summary>
    /// Removes the object and all cross references (source and reference references).
    /// </summary>
    /// <param name="sourceObject">The source object.</param>
    /// <exception cref="ArgumentNullException">Thrown when argument is null.</exception>
    void IIECPL_XRefDataSourceService.RemoveObject(ICoreObject sourceObject)
    {
      if (this.m_XRefDataBaseSynchronization.GetSynchronizationState() != XRefDataBaseSynchronizationState.ObjectsAreConsidered)
      {
        return;
      }

      if (sourceObject == null)
      {
        throw new ArgumentNullException("sourceObject");
      }

      // TRefs hold no cross references, yet uploads can issue deletions for them, so these are
      // skipped.
      if (sourceObject.IsTRef)
      {
        /*
         * We know: TRefs don't have cross references. In Upload there are sometimes deletions for TRefs.
         */
        return;
      }

      // The object must also implement IBrowsable, or the cast throws. No change counter is
      // incremented on removal.
      this.InternalRemoveObject((IBrowsable)sourceObject);
    }

    /// <summary>
    /// Removes the object and all cross references (source and reference references).
    /// </summary>
    /// <param name="sourceObject">The source object.</param>
    /// <exception cref="ArgumentNullException">Thrown when argument is null.</exception>
    void IIECPL_XRefDataSourceService.RemoveObject(IXRefHierarchyObject sourceObject)
    {
      if (this.m_XRefDataBaseSynchronization.GetSynchronizationState() != XRefDataBaseSynchronizationState.ObjectsAreConsidered)
      {
        return;
      }

      if (sourceObject == null)
      {
        throw new ArgumentNullException("sourceObject");
      }

      // Removing a hierarchy object does not increment the change counter.
      this.InternalRemoveObject(sourceObject);
      if (this.EnableCrossReferencePerformanceLogging)
      {
        this.AddPerformanceTrace("CALLING RemoveObject(flush both sides)", sourceObject.GetScopeObject());
      }
    }

    /// <summary>
    /// Removes only references and not the symbols of a given source object.
    /// </summary>
    /// <param name="sourceObject">The source object.</param>
    void IIECPL_XRefDataSourceService.RemoveReferencesOfSourceObject(ICoreObject sourceObject)
    {
      ((IIECPL_XRefDataSourceService)this).RemoveReferencesOfSourceObject(sourceObject, false);
    }

    /// <summary>
    /// Removes only references and not the symbols of a given source object.
    /// </summary>
    /// <param name="sourceObject">The source object.</param>
    /// <param name="incrementChangeCounter">True, if the change counter should be incremented.</param>
    void IIECPL_XRefDataSourceService.RemoveReferencesOfSourceObject(ICoreObject sourceObject, bool incrementChangeCounter)
    {
      if (this.m_XRefDataBaseSynchronization.GetSynchronizationState() != XRefDataBaseSynchronizationState.ObjectsAreConsidered)
      {
        return;
      }

      if (sourceObject == null)
      {
        throw new ArgumentNullException("sourceObject");
      }

      /*
       *  Using IBrowsable, because it is possible that the object is not bound to an IXRefHierarchyObject
       *  (e.g. the given object does not take part in binding claims). That is the case, if cross reference
       *  information for this object are not possible.
       */
      this.InternalRemoveReferenceOfParentSourceObject((IBrowsable)sourceObject);

      // When requested, this always counts as NotificationBased, whatever context the caller is
      // in.
      if (incrementChangeCounter)
      {
        this.IncrementChangeCounter(sourceObject, XRefUpdateContext.NotificationBased);
      }

      if (this.EnableCrossReferencePerformanceLogging)
      {
        this.AddPerformanceTrace("CALLING RemoveReferencesOfSourceObject", sourceObject);
      }
    }

    /// <summary>
    /// Internals the add location.
    /// </summary>
    /// <param name="sourceHierarchyObject">The source of the hierarchy object.</param>
    /// <param name="referenceHierarchyObject">The reference hierarchy object.</param>
    /// <param name="refInfo">The reference information.</param>
    private void InternalAddLocation(IXRefHierarchyObject sourceHierarchyObject, IXRefHierarchyObject referenceHierarchyObject, ReferenceInfo refInfo)
    {
      // Outside a GetXRefDataSourceTransaction scope each operation is committed on its own.
      // Inside one it is queued and written when that scope is disposed. The same rule holds for
      // every Internal* helper below.
      if (this.m_XRefDataSourceTransaction == null)
      {
        var xrefDataSourceTransaction = new IecplXRefDataSourceTransaction(this.GetCachedXRefDataCollector());
        xrefDataSourceTransaction.AddLocation(sourceHierarchyObject, referenceHierarchyObject, refInfo);
        xrefDataSourceTransaction.Commit();
      }
      else
      {
        this.m_XRefDataSourceTransaction.AddLocation(sourceHierarchyObject, referenceHierarchyObject, refInfo);
      }
    }

    /// <summary>
    /// Internals the delete location.
    /// </summary>
    /// <param name="sourceHierarchyObject">The source hierarchy object.</param>
    /// <param name="referenceHierarchyObject">The reference hierarchy object.</param>
    /// <param name="relationType">Type of the relation.</param>
    private void InternalDeleteLocation(
      IXRefHierarchyObject sourceHierarchyObject,
      IXRefHierarchyObject referenceHierarchyObject,
      XRefRelationType relationType)
    {
      if (this.m_XRefDataSourceTransaction == null)
      {
        var xrefDataSourceTransaction = new IecplXRefDataSourceTransaction(this.GetCachedXRefDataCollector());
        xrefDataSourceTransaction.DeleteLocation(sourceHierarchyObject, referenceHierarchyObject, relationType);
        xrefDataSourceTransaction.Commit();
      }
      else
      {
        this.m_XRefDataSourceTransaction.DeleteLocation(sourceHierarchyObject, referenceHierarchyObject, relationType);
      }
    }

    /// <summary>
    /// Internals the delete source entry with location.
    /// </summary>
    /// <param name="sourceHierarchyObject">The source hierarchy object.</param>
    private void InternalDeleteSourceEntryWithLocation(IXRefHierarchyObject sourceHierarchyObject)
    {
      if (this.m_XRefDataSourceTransaction == null)
      {
        var xrefDataSourceTransaction = new IecplXRefDataSourceTransaction(this.GetCachedXRefDataCollector());
        xrefDataSourceTransaction.DeleteSourceEntryWithLocation(sourceHierarchyObject);
        xrefDataSourceTransaction.Commit();
      }
      else
      {
        this.m_XRefDataSourceTransaction.DeleteSourceEntryWithLocation(sourceHierarchyObject);
      }
    }

    /// <summary>
    /// Internals the remove object.
    /// </summary>
    /// <param name="sourceObject">The source object.</param>
    private void InternalRemoveObject(IBrowsable sourceObject)
    {
      if (this.m_XRefDataSourceTransaction == null)
      {
        var xrefDataSourceTransaction = new IecplXRefDataSourceTransaction(this.GetCachedXRefDataCollector());
        xrefDataSourceTransaction.RemoveObject(sourceObject);
        xrefDataSourceTransaction.Commit();
      }
      else
      {
        this.m_XRefDataSourceTransaction.RemoveObject(sourceObject);
      }
    }

    /// <summary>
    /// Internals the remove object.
    /// </summary>
    /// <param name="sourceObject">The source object.</param>
    private void InternalRemoveObject(IXRefHierarchyObject sourceObject)
    {
      if (this.m_XRefDataSourceTransaction == null)
      {
        var xrefDataSourceTransaction = new IecplXRefDataSourceTransaction(this.GetCachedXRefDataCollector());
        xrefDataSourceTransaction.RemoveObject(sourceObject);
        xrefDataSourceTransaction.Commit();
      }
      else
      {
        this.m_XRefDataSourceTransaction.RemoveObject(sourceObject);
      }
    }

    /// <summary>
    /// Internals the remove reference of parent source object.
    /// </summary>
    /// <param name="sourceObject">The source object.</param>
    private void InternalRemoveReferenceOfParentSourceObject(IBrowsable sourceObject)
    {
      if (this.m_XRefDataSourceTransaction == null)
      {
        var xrefDataSourceTransaction = new IecplXRefDataSourceTransaction(this.GetCachedXRefDataCollector());
        xrefDataSourceTransaction.RemoveReferenceOfParentSourceObject(sourceObject);
        xrefDataSourceTransaction.Commit();
      }
      else
      {
        this.m_XRefDataSourceTransaction.RemoveReferenceOfParentSourceObject(sourceObject);
      }
    }
  }
}
