/*
 * Adapts the controller target for cross-reference browsing and queries. The constructor builds a
 * generic resolver from the injected browser, and GetElements forwards each request to it.
 * GetQueryObject does not use that resolver. It builds a flat hierarchy object for the controller
 * from the browsable's core object.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.ContainerLogic;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using ICoreObject = Siemens.Automation.ObjectFrame.ICoreObject;

namespace Siemens.Welrator.Lang.CrossReference.ContainerResolver
{

  [BrowsableTypeMapping("Siemens.Automation.DomainModel.ControllerTargetData")]
  [XRefObjectTypeMapping( "S7ControllerTarget", typeof( SPLXRefObjectType ) )]
  internal class Plc_QueryableContainerResolver : IQueryableContainerResolver
  {
    private readonly IContainerResolver m_Resolver;

    public Plc_QueryableContainerResolver( IGenericBrowser genericBrowser )
    {
      m_Resolver = CommonContainerResolver.CreateGenericResolver( genericBrowser );
    }

    public IEnumerable<IBrowsable> GetElements( IBrowsable containerBrowsable )
    {
      return m_Resolver.GetElements( containerBrowsable );
    }

    /// <summary>
    /// Throws ArgumentNullException for a null browsable. Otherwise it builds an S7ControllerTarget
    /// object from the core object with a null argument and four empty binaries, so the object
    /// carries no location or filter data.
    /// </summary>
    public IXRefHierarchyObject GetQueryObject( IBrowsable browsable )
    {
      if ( browsable == null )
      {
        throw new ArgumentNullException( "browsable" );
      }

      var coreobject = browsable.GetService<ICoreObject>();

      return new PlainHierarchyObject( SPLXRefObjectType.S7ControllerTarget, coreobject, null, Binary.Empty, Binary.Empty, Binary.Empty, Binary.Empty );
    }
  }
}
