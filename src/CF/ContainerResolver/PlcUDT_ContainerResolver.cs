/*
 * Resolves the elements of a user data type for cross-reference browsing. It delegates every call
 * to a structured resolver that the constructor creates once and stores in a read-only field.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.ContainerLogic;

namespace Siemens.Welrator.Lang.CrossReference.ContainerResolver
{
  [BrowsableTypeMapping( "Siemens.Welrator.Lang.Model.Blocks.UserTypeData" )]
  internal class PlcUDT_ContainerResolver : IContainerResolver
  {
    public PlcUDT_ContainerResolver()
    {
      m_Resolver = CommonContainerResolver.CreateStructuredResolver();
    }

    public IEnumerable<IBrowsable> GetElements( IBrowsable containerBrowsable )
    {
      return m_Resolver.GetElements( containerBrowsable );
    }

    private readonly IContainerResolver m_Resolver;
  }
}
