/*
 * Browsable cross-reference node for a label inside a block, identified by a reference id within
 * the root object. It chooses a failsafe or standard label icon and adds a read-only overlay when
 * the root is read-only. It answers the "LabelParent" relation with the root object. It acts as
 * its own IPropertyContainer, serving "Name" through a LabelNameAdapter.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Automation.CommonServices;



namespace Siemens.Welrator.Lang.CrossReference.XRefBrowsable
{
  
  internal class LabelXRefBrowsable : XRefBrowsableBase, IPropertyContainer
  {
    private readonly int m_RefId;

    #region Icon
    /// <summary>
    /// Cached on first access of Icon.
    /// </summary>
    ImageResource m_Icon;

    ImageResource Icon
    {
      get
      {
        // The failsafe check runs once; later changes to the root object do not change the cached
        // icon.
        return m_Icon ?? (m_Icon = (RootObject.IsFailsafeObject()) ? 
            (new ImageResource(typeof(Resources.Resources), "ICO_IECPL_F_TcLabel")) :                                                                                
            (new ImageResource(typeof(Resources.Resources), "ico_iecpl_tclabel")));       
      }
    }
    #endregion  

    #region Constructor
    /// <summary>
    /// constructor
    /// </summary>
    public LabelXRefBrowsable(ICoreObject rootObject, int refId)
      : base(rootObject)
    {
      m_RefId = refId;
    }

    #endregion

    public int RefId
    {
      get { return m_RefId; }
    }

    public override string TypeName
    {
      get { return "INTERNAL.Siemens.Welrator.Lang.CrossReference.XRefBrowsable.Label"; }
    }

    public override string ToString()
    {
      // A reference id of zero or below is shown as "<empty>", while 12 is shown as "RefId:12".
      if (m_RefId <= 0)
      {
        return "<empty>";
      }
      return "RefId:" + m_RefId;
    }

    public override ImageResource GetIcon()
    {
      // Read-only roots get the label icon merged with the read-only overlay, using the icon
      // service loaded from the DLC manager.
      if (((ICoreAttributes)RootObject.GetAttributeSet(typeof(ICoreAttributes))).IsReadOnly)
      {
        var iconService = RootObject.GetWorkingContext().DlcManager.Load("Siemens.Automation.CommonServices.IconService") as IIconService;
        var overlay = new ImageResource(typeof(Automation.Basics.Icons), "ICO_PE_Overlay_BlockReadonly");
        
        if (iconService == null)
        {
          // Without an icon service no icon is returned, not even the plain label icon.
          return null;
        }

        return iconService.Merge(Icon, overlay);
      }
        return Icon;
    }

    public override object GetService(Type serviceType)
    {
		if (serviceType == typeof(ICommonObjectIdSupport))
		{
			// The object id support is loaded by name on each request.
			return (ICommonObjectIdSupport)WorkingContext.DlcManager.Load("Welrator.Lang.CrossReference.LabelXRefCommonObjectIdSupport");
		}

		if (serviceType == typeof(IPropertyContainer))
      {
        return this;
      }

      return base.GetService(serviceType);
    }



    /// <summary>
    /// Exactly one relation name is accepted; filter, sorter, preload attributes and behavior are
    /// not used.
    /// </summary>
    public override IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
    {
      if (relationNames == null || relationNames.Length==0)
      {
        throw new IECPL_XRefException("Didn't expect parameter relationNames to be null or empty");
      }

      if (relationNames.Length>1)
      {
        throw new IECPL_XRefException("Didn't expect parameter relationNames to have more than one relation name");
      }

      // The parent is the root object itself, cast to IBrowsable, so the root must implement it.
      if (relationNames[0].Equals("LabelParent"))
      {
        var parentCollection = new BrowsableCollection(default(BrowsableCollectionBehavior));
        parentCollection.Add((IBrowsable)RootObject);
        return parentCollection;
      }

      // Any other relation name gives null.
      return null;
    }

    public IPropertyAdapter this[string name]
    {
      get
      {
        // Only "Name" is served, and each access builds a new adapter that repeats the ident
        // lookup.
        if (name == "Name")
        {
          return new LabelNameAdapter(RootObject, m_RefId);
        }
        return null;
      }
    }

    /// <summary>
    /// Never assigned, so it stays null.
    /// </summary>
    public IList<string> Properties { get; }

    /// <summary>
    /// Handlers are discarded because nothing is raised during cross-reference browsing.
    /// </summary>
    public event EventHandler ObjectChanged
    {
      add
      {
        //no changes during XRef
      }
      remove
      {
        //no changes during XRef
      }
    }
  }
}
