// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.PlcLanguages.Utilities.Toolbox.
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
    /// <summary>Base of the lightweight DLCs.</summary>
    public abstract class DlcBase : AbstractDlc
    {
    }

    /// <summary>Model helpers of the PLC languages.</summary>
    public static class IecplObjectExtensions
    {
        public static bool IsCodeBlockData(this ICoreObject coreObject) => coreObject.TypeName == CodeBlockData.FullName;

        public static bool IsDataBlockData(this ICoreObject coreObject) => coreObject.TypeName == DataBlockData.FullName;

        /// <summary>The objects linked under the relation, without the deleted ones unless asked for.</summary>
        public static IEnumerable<ICoreObject> EnumerateLinkedObjects(this ICoreObject coreObject, string relation, bool includeDeleted) =>
            coreObject.EnumerateLinkedObjects(relation).Where(o => includeDeleted || !o.IsDeleted);

        /// <summary>The first object linked under the relation whose subtype (last part of the type name) is the given one.</summary>
        public static ICoreObject FindBySubType(this ICoreObject coreObject, string relation, string subType) =>
            coreObject.EnumerateLinkedObjects(relation, false).FirstOrDefault(o => o.TypeName.EndsWith("." + subType));

        /// <summary>The program-blocks folder of a controller target.</summary>
        public static ICoreObject GetProgramBlocksFolder(this ICoreObject target) =>
            target.Children.FirstOrDefault(c => c.TypeName == FolderData.FullName + ".ProgramBlocksFolder");

        /// <summary>A target without a program-blocks folder has no PLC programming.</summary>
        public static bool IsIECPLDisabled(this ICoreObject target) => target.GetProgramBlocksFolder() == null;
    }
}
