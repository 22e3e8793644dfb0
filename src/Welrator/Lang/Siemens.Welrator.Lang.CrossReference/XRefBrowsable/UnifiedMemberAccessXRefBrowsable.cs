/*
 * Browsable cross-reference node for an access to a member of the root object's interface,
 * identified by an id path plus index and reference information. The factory methods decide
 * whether a node is created at all: one requires index information or references, another requires
 * variable indices or references, and CreateXRefBrowsable always creates one. The parent relation
 * steps one level up the id path into a node flagged as member parent, whose own parent is the
 * root object. Its property container serves "Name" and "FinalIcon" through new adapters on every
 * access.
 */
using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.CrossReference;
using System.Collections.Generic;
using static Siemens.Welrator.PlcLanguages.CrossReference.IecplXRefSupportUtil;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable.util;


namespace Siemens.Welrator.Lang.CrossReference.XRefBrowsable
{
  internal class UnifiedMemberAccessXRefBrowsable : XRefBrowsableBase, IPropertyContainer
  {
    private readonly ArrayOfUInt m_IdPath;
    private readonly XRefIndexInformation m_IndexInformation;
    /// <summary>
    /// When true the parent relation returns the root object directly instead of another member
    /// node.
    /// </summary>
    private readonly bool m_IsMemberParentNeeded;
    /// <summary>
    /// Read-only state is sampled at construction and later passed to the icon adapter.
    /// </summary>
    private readonly bool m_IsReadOnly;

    /// <summary>
    /// constructor
    /// </summary>
    private UnifiedMemberAccessXRefBrowsable(ICoreObject rootObject, ArrayOfUInt idPath, XRefIndexInformation indexInformation, bool isMemberParentNeeded = false) : base(rootObject)
    {
      // Holds its own XRefIndexInformation instance built from the argument rather than the
      // caller's object.
      m_IndexInformation = new XRefIndexInformation(indexInformation);
      m_IdPath = idPath;
      m_IsMemberParentNeeded = isMemberParentNeeded;
      m_IsReadOnly = rootObject.IsReadOnly;
    }

    #region Factory
    /// <summary>
    /// Creates a new UnifiedMemberAccessXRefBrowsable Object
    /// </summary>
    public static UnifiedMemberAccessXRefBrowsable TryCreateXRefBrowsable(ICoreObject rootObject, ArrayOfUInt idPath, XRefIndexInformation indexInformation, bool isMemberParentNeeded = false)
    {
      // Returns null when the information carries neither indices nor references, so callers must
      // handle a missing node.
      if (HasIndexInformation(indexInformation) || indexInformation.HasReferences())
        return new UnifiedMemberAccessXRefBrowsable(rootObject, idPath, indexInformation, isMemberParentNeeded);

      return null;
    }
    public static UnifiedMemberAccessXRefBrowsable CreateXRefBrowsable(ICoreObject rootObject, ArrayOfUInt idPath, XRefIndexInformation indexInformation, bool isMemberParentNeeded = false)
    {
      // Creates a node regardless of what the index information contains.
      return new UnifiedMemberAccessXRefBrowsable(rootObject, idPath, indexInformation, isMemberParentNeeded);
    }

    
    public static UnifiedMemberAccessXRefBrowsable CreateXRefBrowsableIfVariableIndexAccess(ICoreObject rootObject, ArrayOfUInt idPath, XRefIndexInformation indexInformation, bool isMemberParentNeeded = false)
    {
      // Like TryCreateXRefBrowsable, but the index condition is HasVariableIndexInformation
      // instead of HasIndexInformation.
      if (HasVariableIndexInformation(indexInformation) || indexInformation.HasReferences())
        return new UnifiedMemberAccessXRefBrowsable(rootObject, idPath, indexInformation, isMemberParentNeeded);

      return null;
    }
    #endregion

    public override string TypeName
    {
      get { return "INTERNAL.Siemens.Welrator.Lang.CrossReference.XRefBrowsable.UnifiedMemberAccessXRefBrowsable"; }
    }
    #region Public Methods
    public ArrayOfUInt IdPath => m_IdPath;


    public XRefIndexInformation GetIndexInformation()
    {
      // Returns the instance held by this node, so callers share it.
      return m_IndexInformation;
    }

    #endregion

    /// <summary>
    /// Get icon
    /// </summary>
    public override ImageResource GetIcon()
    {
      // The same label icon is returned regardless of read-only state; the read-only overlay is
      // handled by the "FinalIcon" property instead.
      return new ImageResource(typeof(Siemens.Welrator.Lang.CrossReference.Resources.Resources), "ico_iecpl_tclabel");
    }

    /// <summary>
    /// Gets a service object of the specified type
    /// </summary>
    /// <param name="serviceType">The type of service to retrieve</param>
    public override object GetService(Type serviceType)
    {
		if (serviceType == typeof(ICommonObjectIdSupport))
		{
			// The object id support is loaded by name on each request.
			return (ICommonObjectIdSupport)WorkingContext.DlcManager.Load("Welrator.Lang.CrossReference.VariableMemberAccessXRefCommonObjectIdSupport");
		}

		if (serviceType == typeof(IPropertyContainer))
			return this;

      return base.GetService(serviceType);
    }

    /// <summary>
    /// Gets the business objects related to the current Business Object using the given relation name
    /// </summary>
    public override IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter,
        string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
    {
      // Exactly one relation name is accepted; filter, sorter, preload attributes and behavior are
      // not used.
      if (relationNames == null || relationNames.Length == 0)
      {
        throw new IECPL_XRefException("Didn't expect parameter relationNames to be null or empty");
      }

      if (relationNames.Length>1)
      {
        throw new IECPL_XRefException("Didn't expect parameter relationNames to have more than one relation name");
      }

      if(relationNames[0].Equals("VariableMemberAccessParent"))
      {
        // A node flagged as member parent, or one whose path has a single entry, has the root
        // object as parent.
        if (m_IsMemberParentNeeded || m_IdPath.Count == 1)
        {
          var parentCollection = new BrowsableCollection(default(BrowsableCollectionBehavior));
          parentCollection.Add((IBrowsable)RootObject);
          return parentCollection;
        }


        // idPath and the indices are passed by reference so that XRefBrowsableUtil.GetParent can
        // replace them with the parent's values.
        var idPath = m_IdPath;
        int[][] indexInformation = m_IndexInformation.GetIndices();
        XRefBrowsableUtil.GetParent(ref idPath, ref indexInformation);

        // The parent node is flagged true, so its own parent query returns the root object and the
        // chain is at most node, member parent, root.
        IBrowsable unifiedMemberAccessXRefBrowsable = new UnifiedMemberAccessXRefBrowsable(RootObject, idPath, new XRefIndexInformation(indexInformation), true);
        var retVal = new BrowsableCollection(default(BrowsableCollectionBehavior));
        retVal.Add(unifiedMemberAccessXRefBrowsable);
        return retVal;
      }
      // Any other relation name gives null.
      return null;
    }

    /// <summary>
    /// property adapter
    /// </summary>
    /// <param name="name">The name of the item to get.</param>
    public IPropertyAdapter this[string name]
    {
      get
      {
        // Only "Name" and "FinalIcon" are served; any other name gives null.
        switch (name)
        {
          case "Name":
            return new UnifiedMemberNameAdapter(RootObject, m_IdPath, m_IndexInformation);
          case "FinalIcon":
            return new UnifiedMemberIconAdapter(m_IsReadOnly, WorkingContext);
          default:
            return null;
        }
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
