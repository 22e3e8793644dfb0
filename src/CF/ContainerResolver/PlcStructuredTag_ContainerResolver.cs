/*
 * Resolves the elements of a structured tag by forwarding each request to a structured resolver.
 * The constructor creates this resolver once, and every GetElements call reuses it.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.ContainerLogic;

namespace Siemens.Welrator.Lang.CrossReference.ContainerResolver
{
  [BrowsableTypeMapping( "Siemens.Automation.DomainModel.EAMTZTagData" )]
  internal class PlcStructuredTag_ContainerResolver : IContainerResolver
  {
    public PlcStructuredTag_ContainerResolver()
    {
      m_Resolver = CommonContainerResolver.CreateStructuredResolver();
    }

    public IEnumerable<IBrowsable> GetElements( IBrowsable containerBrowsable )
    {
      return m_Resolver.GetElements( containerBrowsable );
    }

    private IContainerResolver m_Resolver;
  }
}
