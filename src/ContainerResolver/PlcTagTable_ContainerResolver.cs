/*
 * Lists the contents of the tag table folder through a target-folder provider for the TagTable
 * type. The provider is built once in the constructor, and GetElements passes the container
 * straight to it.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.ContainerLogic;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

namespace Siemens.Welrator.Lang.CrossReference.ContainerResolver
{
  [BrowsableTypeMapping( "Siemens.Automation.DomainModel.FolderData.ControllerTagsFolder" )]
  internal class PlcTagTable_ContainerResolver : IContainerResolver
  {
    private readonly IQueryableContainerResolver m_Resolver;

    public PlcTagTable_ContainerResolver()
    {
      m_Resolver = CommonQueryableContainerResolver.CreateTargetFolderContentProvider( SPLXRefObjectType.TagTable );
    }

    public IEnumerable<IBrowsable> GetElements( IBrowsable containerBrowsable )
    {
      return m_Resolver.GetElements( containerBrowsable );
    }
  }
}
