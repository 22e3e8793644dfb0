/*
 * Read-only property adapter that exposes a label's name. The label is resolved once, at
 * construction, by reference id through the root object's ident manager. Reads return that name,
 * writes throw, and change subscriptions are ignored.
 */
using System;
using System.ComponentModel;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.PlcLanguages.CrossReference;


namespace Siemens.Welrator.Lang.CrossReference.XRefBrowsable
{
  internal class LabelNameAdapter : IPropertyAdapter
  {
    readonly ICoreObject m_CodeBlockDataCore;
    readonly ILabel m_Label;

    public LabelNameAdapter(ICoreObject rootObject, int refId)
    {
      m_CodeBlockDataCore = rootObject;

      var manager = m_CodeBlockDataCore.GetIdentManagerFor();
      // The read registration is disposed right after the lookup, so the manager is held only for
      // the Get call.
      using (manager.Register(IdentManagerRegisterMode.Read))
      {
        // Hard cast: an ident that is not an ILabel throws here, while a null result leaves
        // m_Label null.
        m_Label = (ILabel)manager.Get(refId);
      }
    }

    public object GetService(Type serviceType)
    {
      return null;
    }

    public object PropertyValue
    {
      // An unresolved label reads as an empty string.
      get { return m_Label == null ? "" : m_Label.Name; }
      // Writes are rejected because cross-reference names are display-only.
      set { throw new IECPL_XRefException("AccessViolation: It is not allowed to set new property value for variable member property adapter!"); }
    }

    public void SetValueWithoutCommand(object value)
    {
      throw new IECPL_XRefException("AccessViolation: It is not allowed to set value without command for variable member property adapter!");
    }

    public TypeConverter TypeConverter { get; }

    public object TypeEditor { get; }

    public bool ReadOnly
    {
      get { return true; }
    }

    public bool Browsable { get; }

    public bool Enable
    {
      get { return false; }
    }

    public string PropertyName { get; }

    public object PropertyOwner { get; }

    public Type PropertyType { get; }

    /// <summary>
    /// Handlers are discarded, so no subscriber is ever notified.
    /// </summary>
    event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
    {
      add
      {
        //no update during XRef
      }
      remove
      {
        //no update during XRef
      } 
    }
  } 
}
