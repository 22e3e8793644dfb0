/*
 * Provides the contents of the technology objects folder for browsing and queries. The constructor
 * creates a target-folder content provider for the TechnologyObjectsFolder type. Both GetElements
 * and GetQueryObject forward to that single provider unchanged.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.ContainerLogic;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

namespace Siemens.Welrator.Lang.CrossReference.ContainerResolver
{
  [BrowsableTypeMapping( "Siemens.Automation.DomainModel.FolderData.TechnologicalParamFolder" )]
  [XRefObjectTypeMapping( "TechnologyObjectsFolder", typeof( SPLXRefObjectType ) )]
  internal class TechnologyObjectsFolder_QueryableContainerResolver : IQueryableContainerResolver
  {
    public TechnologyObjectsFolder_QueryableContainerResolver()
    {
      // The folder type passed here selects the kind of query object the provider builds.
      m_Resolver = CommonQueryableContainerResolver.CreateTargetFolderContentProvider( SPLXRefObjectType.TechnologyObjectsFolder );
    }

    #region IContainerResolver Members

    public IEnumerable<IBrowsable> GetElements( IBrowsable containerBrowsable )
    {
      return m_Resolver.GetElements( containerBrowsable );
    }

    #endregion

    #region IQueryableContainerResolver Members

    public IXRefHierarchyObject GetQueryObject( IBrowsable browsable )
    {
      return m_Resolver.GetQueryObject( browsable );
    }

    #endregion

    private IQueryableContainerResolver m_Resolver;
  }
}
