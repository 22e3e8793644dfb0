/*
 * Decides which structure changes reach the cross-reference address data for PLC tags, and after a
 * save rebuilds the address entries of the changed tag. ShouldConsiderModification filters on the
 * root's object type. AnalyzeModification resolves the changed item's browsable and passes it to
 * RefreshAddresses, which clears the whole tag's addresses from its root down and then adds them
 * again. RelevantChanges and NotificationsType declare which change kinds and which notification
 * phase the analyzer takes part in.
 */
using System;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.XRef.ExtensionContract.DataSource;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.CrossReference.XRefUndoRedo.PlcTagAddress
{
  internal class PlcTagStructureAnalyzer : IStructureAnalyzer, IStructureAnalyzerInfo
  {
    public bool ShouldConsiderModification(ICoreObject structureRoot, ItemChanges changeType)
    {
      if(structureRoot == null)
        throw new ArgumentNullException("structureRoot");
      // Only roots whose object type id equals EAMTZTagData.TypeId pass; changeType plays no part
      // in the decision.
      return structureRoot.GetObjectType().Id == EAMTZTagData.TypeId;
    }

    public void AnalyzeModification(IStructureItem item, ItemChanges changeType, IXRefDataCollector dataCollector)
    {
      if(item == null)
        throw new ArgumentNullException("item");
      if(dataCollector == null)
        throw new ArgumentNullException("dataCollector");
      // An item without a browsable service is skipped quietly instead of raising an error.
      IBrowsable browsable = ServiceProviderHelper.AccessService<IBrowsable>(item);
      if(browsable == null)
        return;
      dataCollector.RefreshAddresses(browsable);
    }

    public NotificationType NotificationsType
    {
      get
      {
        return NotificationType.PostSave;
      }
    }

    public ItemChanges RelevantChanges
    {
      get
      {
        return ItemChanges.Creation | ItemChanges.Indexing;
      }
    }
  }
}
