// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.Basics.Collections.Generic.
using System.Collections.Generic;

namespace Siemens.Automation.Basics.Collections.Generic
{
    /// <summary>The host's dictionary.</summary>
    public class PEDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }

    /// <summary>The host's hash set.</summary>
    public class PEHashSet<T> : HashSet<T>
    {
    }
}
