// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.ProgUnit.DOLExternal.
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.ProgUnit.DOLExternal
{
    /// <summary>A software unit of a PLC.</summary>
    public interface ISplSwUnit
    {
        string Name { get; }
        bool IsDefaultUnit { get; }
    }

    /// <summary>Knows which software unit holds a block.</summary>
    public interface ISplSwUnitManager
    {
        ISplSwUnit GetContainingUnit(ICoreObject block);
    }
}
