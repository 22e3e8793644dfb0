/*
 * Lists the contents of the program blocks folder and adds instruction proxies to them. A
 * target-folder provider for the ProgramBlocksFolder type is created once. GetElements joins its
 * result with an instruction proxy enumerator over the same container.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.ContainerLogic;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

namespace Siemens.Welrator.Lang.CrossReference.ContainerResolver
{
  [BrowsableTypeMapping( "Siemens.Automation.DomainModel.FolderData.ProgramBlocksFolder" )]
  [XRefObjectTypeMapping( "ProgramBlocksFolder", typeof( SPLXRefObjectType ) )]
  internal class ProgramBlocksFolder_ContainerResolver : IContainerResolver
  {
    public ProgramBlocksFolder_ContainerResolver()
    {
      m_Resolver = CommonQueryableContainerResolver.CreateTargetFolderContentProvider( SPLXRefObjectType.ProgramBlocksFolder );
    }

    public IEnumerable<IBrowsable> GetElements( IBrowsable containerBrowsable )
    {
      // Union gives the folder elements first, then the proxies that are not already present, with
      // duplicates removed by default equality. Enumeration stays deferred until the caller
      // iterates.
      var instructionEnumerator = new Siemens.Welrator.Lang.CrossReference.Utilities.InstructionProxyEnumerator(containerBrowsable);
      return m_Resolver.GetElements( containerBrowsable ).Union( instructionEnumerator );
    }

    private readonly IQueryableContainerResolver m_Resolver;
  }
}
