/*
 * Lists the contents of the data types folder and appends the system data types to them. A
 * target-folder provider for the DataTypesFolder type is created once in the constructor.
 * GetElements joins its elements with a system data type enumerator for the same container.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.ContainerLogic;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

namespace Siemens.Welrator.Lang.CrossReference.ContainerResolver
{
  /// <summary>
  /// Adapter for folders containing PLC data types.
  /// Also returns the system data types.
  /// </summary>
  [BrowsableTypeMapping( "Siemens.Automation.DomainModel.FolderData.ControllerDataTypeFolder" )]
  [XRefObjectTypeMapping( "ControllerDataTypeFolder", typeof( SPLXRefObjectType ) )]
  internal class PlcDataTypes_ContainerResolver : IContainerResolver
  {
    private readonly IQueryableContainerResolver m_Resolver;

    public PlcDataTypes_ContainerResolver()
    {
      m_Resolver = CommonQueryableContainerResolver.CreateTargetFolderContentProvider( SPLXRefObjectType.DataTypesFolder );
    }

    public IEnumerable<IBrowsable> GetElements( IBrowsable containerBrowsable )
    {
      // Union is lazy and removes duplicates by default equality. Folder elements come first,
      // followed by the system types not already yielded. Nothing is enumerated until the caller
      // iterates.
      var systemDataTypeEnum = new Siemens.Welrator.Lang.CrossReference.Utilities.SystemDataTypeEnumerator(containerBrowsable);
      return m_Resolver.GetElements( containerBrowsable ).Union( systemDataTypeEnum );
    }
  }
}
