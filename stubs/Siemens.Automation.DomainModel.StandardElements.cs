// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.DomainModel.StandardElements.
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
}
