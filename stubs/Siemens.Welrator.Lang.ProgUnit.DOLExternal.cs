// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.ProgUnit.DOLExternal.
using System.Collections.Generic;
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

    /// <summary>The stand-in's unit manager (a service of the target): units by block.</summary>
    public class SplSwUnitManager : ISplSwUnitManager
    {
        public Dictionary<ICoreObject, ISplSwUnit> Units { get; } = new Dictionary<ICoreObject, ISplSwUnit>();
        public ISplSwUnit GetContainingUnit(ICoreObject block) => block != null && Units.TryGetValue(block, out var unit) ? unit : null;
    }

    public class SplSwUnit : ISplSwUnit
    {
        public SplSwUnit(string name, bool isDefaultUnit = false) { Name = name; IsDefaultUnit = isDefaultUnit; }
        public string Name { get; }
        public bool IsDefaultUnit { get; }
    }
}
