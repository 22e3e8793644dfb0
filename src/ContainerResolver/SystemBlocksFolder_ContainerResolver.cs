using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.ContainerLogic;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using ICoreObject = Siemens.Automation.ObjectFrame.ICoreObject;

namespace Siemens.Welrator.Lang.CrossReference.ContainerResolver
{
  [BrowsableTypeMapping( "Siemens.Automation.DomainModel.FolderData.SystemBlocksFolder" )]
  [BrowsableTypeMapping( "Siemens.Automation.DomainModel.FolderData.ProgramResourcesFolder" )]
  internal class SystemBlocksFolder_ContainerResolver : IContainerResolver
  {
    private IContainerResolver m_StandardFolderResolver;

    public SystemBlocksFolder_ContainerResolver()
    {
      // The folder resolver provides not more than one adapter for a browsable in case this exists more than once.
      // That may be, when one skip level isn't supplied.
      // Because this is a very rare case and would affect all other folders too, we ignore this.
      m_StandardFolderResolver = CommonContainerResolver.CreateFolderResolver();
    }

    #region IContainerResolver Implementation

    /// <summary>
    /// Keeps code and data blocks, except instance data blocks and UDTs, and keeps subfolders.
    /// Anything else is dropped, including elements that are not an ICoreObject. The result is
    /// built eagerly.
    /// </summary>
    public IEnumerable<IBrowsable> GetElements( IBrowsable containerBrowsable )
    {
      // [I280928] - Skip SystemBlocksFolder Variation
      // Exported blocks in SystemBlocksFolder get an extra level of hierarchy (ControllerFunctionBlockFolder).
      //
      // Also skip data blocks and array declarations (UDTs).
      // Data blocks and UDTs inside system blocks that are inside an folders don't get  
      // the ControllerDataBlockFolder or ControllerDataTypeFolder level due to the structure of WELRATOR Manager.     

      IList<IBrowsable> filteredBrowsables = new List<IBrowsable>();

      foreach ( IBrowsable currentBrowsable in m_StandardFolderResolver.GetElements( containerBrowsable ) )
      {
        ICoreObject currentCoreObject = currentBrowsable as ICoreObject;

        if ( currentCoreObject != null )
        {
          // Blocks without the general block source attribute set are dropped as well.
          if ( currentCoreObject.IsCodeBlockData() || currentCoreObject.IsDataBlockData() )
          {
            // Don't return instance data blocks and UDTs
            var genericBlockSource = (IGeneralBlockSourceData)currentCoreObject.TryGetAttributeSet(typeof(IGeneralBlockSourceData));
            if ( genericBlockSource != null &&
                 genericBlockSource.BlockType != BlockType.InstanceDataBlock &&
                 genericBlockSource.BlockType != BlockType.UserDataType )
            {
              filteredBrowsables.Add( currentBrowsable );
            }
          }
          else if ( InternalUtilities.IsFolder( currentCoreObject ) )
          {
            // Folder in Folder
            filteredBrowsables.Add( currentBrowsable );
          }
        }
      }

      return filteredBrowsables;
    }
    #endregion
  }
}
