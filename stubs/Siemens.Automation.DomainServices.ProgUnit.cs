// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.DomainServices.ProgUnit.
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.DomainServices.ProgUnit
{
    /// <summary>A software unit of a PLC.</summary>
    public interface ISplSwUnit
    {
        string Name { get; }
        bool IsDefaultUnit { get; }
    }

    /// <summary>The software units of a PLC.</summary>
    public interface ISplSwUnitManager
    {
        ISplSwUnit GetContainingUnit(ICoreObject coreObject);
    }

    /// <summary>Keeps which unit each block is in; blocks of no unit are in the default unit.</summary>
    public class SplSwUnitManager : ISplSwUnitManager
    {
        private static readonly ISplSwUnit s_DefaultUnit = new Unit(string.Empty, true);
        private readonly Dictionary<ICoreObject, ISplSwUnit> m_Units = new Dictionary<ICoreObject, ISplSwUnit>();

        public void Assign(ICoreObject coreObject, string unitName) => m_Units[coreObject] = new Unit(unitName, false);
        public ISplSwUnit GetContainingUnit(ICoreObject coreObject) =>
            coreObject != null && m_Units.TryGetValue(coreObject, out var unit) ? unit : s_DefaultUnit;

        private sealed class Unit : ISplSwUnit
        {
            public Unit(string name, bool isDefault) { Name = name; IsDefaultUnit = isDefault; }
            public string Name { get; }
            public bool IsDefaultUnit { get; }
        }
    }
}
