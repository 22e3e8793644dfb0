/*
 * Model analyzer that keeps PLC tag address data in the cross-reference collector current after
 * saves. CreateData refreshes the addresses of each given object for which
 * IecplModelAnalyzerUtil.IsIpiContext is false. AnalyzeModifications looks up each object's
 * changes and passes them to AnalyzeModification, which refreshes only newly created objects.
 * Objects inside a library environment are skipped on the modification path. The Relevant
 * properties and NotificationsType ask for EAMTZTagData objects, creation changes and the
 * post-save phase.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.XRef.ExtensionContract.DataSource;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CrossReference.XRefUndoRedo.PlcTagAddress
{
  internal class PlcTagAnalyzer : IModelAnalyzer, IModelAnalyzerInfo
  {
    public void AnalyzeModifications(IEnumerable<ICoreObject> coreObjects, IModelChanges modelChanges, IDataCollectionContext dataCollectionContext)
    {
      if(dataCollectionContext == null)
        throw new ArgumentNullException("dataCollectionContext");
      if(coreObjects == null)
        throw new ArgumentNullException("coreObjects");
      if(modelChanges == null)
        throw new ArgumentNullException("modelChanges");
      IXRefDataCollector collector = dataCollectionContext.Collector;
      using(IEnumerator<ICoreObject> enumerator = coreObjects.GetEnumerator())
      {
        while(enumerator.MoveNext())
        {
          ICoreObject current = enumerator.Current;
          // The library environment check is made only on this path; the IsIpiContext check
          // happens inside AnalyzeModification, and CreateData applies only that second check.
          if(!IecplUtilities.IsInsideLibaryEnvironment(current))
          {
            // Changes are looked up by object id, one object at a time, and passed on unchanged.
            IObjectChanges objectChanges = modelChanges.GetObjectChanges(current.Id);
            this.AnalyzeModification(current, objectChanges, collector);
          }
        }
      }
    }

    public void CreateData(IEnumerable<ICoreObject> coreObjects, IDataCollectionContext dataCollectionContext)
    {
      if(coreObjects == null)
        throw new ArgumentNullException("coreObjects");
      if(dataCollectionContext == null)
        throw new ArgumentNullException("dataCollectionContext");
      IXRefDataCollector collector = dataCollectionContext.Collector;
      using(IEnumerator<ICoreObject> enumerator = coreObjects.GetEnumerator())
      {
        while(enumerator.MoveNext())
        {
          ICoreObject current = enumerator.Current;
          if(IecplModelAnalyzerUtil.IsIpiContext(current))
            continue;
          // Unlike the modification path, every remaining object is refreshed whether or not it
          // was just created.
          collector.RefreshAddresses(current.GetService<IBrowsable>());
        }
      }
    }

    public void AnalyzeModification(ICoreObject coreObject, IObjectChanges changes, IXRefDataCollector dataCollector)
    {
      if(coreObject == null)
        throw new ArgumentNullException("coreObject");
      if(changes == null)
        throw new ArgumentNullException("changes");
      if(dataCollector == null)
        throw new ArgumentNullException("dataCollector");
      IBrowsable browsable = coreObject.GetService<IBrowsable>();
      // Objects not created in this change set, and objects for which IsIpiContext is true, leave
      // the collector untouched.
      if(!changes.IsCreated || IecplModelAnalyzerUtil.IsIpiContext(coreObject))
        return;
      dataCollector.RefreshAddresses(browsable);
    }

    public string RelevantType
    {
      get
      {
        return EAMTZTagData.FullName;
      }
    }

    public IEnumerable<string> RelevantTypes
    {
      get
      {
        // A new one-element array is built on every read, holding the same name that RelevantType
        // returns.
        return new string[1]
        {
          this.RelevantType
        };
      }
    }

    public ModelChangeTypes RelevantChanges
    {
      get
      {
        return ModelChangeTypes.Creation;
      }
    }

    public NotificationType NotificationsType
    {
      get
      {
        return NotificationType.PostSave;
      }
    }
  }
}
