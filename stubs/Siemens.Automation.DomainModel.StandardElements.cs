// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.DomainModel.StandardElements.
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.DomainModel.StandardElements
{
    /// <summary>The program-blocks folder of a PLC.</summary>
    public interface IProgramBlocksFolder : ICoreObject
    {
        /// <summary>The objects of the relation ("Children") of the given type.</summary>
        ICoreObjectCollection GetLinkedObjects(string relation, IObjectTypeInfo objectType, GetLinkedObjectsFlags flags);
    }

    /// <summary>The stand-in's program-blocks folder: a folder of subtype "ProgramBlocksFolder" below the target.</summary>
    public class ProgramBlocksFolder : CoreObject, IProgramBlocksFolder
    {
        public ProgramBlocksFolder(CoreObject target) : base(FolderData.FullName, "Program blocks", target)
        {
            With<ICoreAttributes>(new CoreAttributes { Name = "Program blocks", Subtype = "ProgramBlocksFolder" });
        }

        public ICoreObjectCollection GetLinkedObjects(string relation, IObjectTypeInfo objectType, GetLinkedObjectsFlags flags)
        {
            var linked = relation == Children ? ((ICoreObject)this).Children : EnumerateLinkedObjects(relation);
            return new CoreObjectCollection(linked.Where(o => (objectType == null || o.IsTypeOf(objectType.FullName))
                && ((flags & GetLinkedObjectsFlags.IgnoreDeleted) == 0 || !o.IsDeleted)));
        }
    }
}
