// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.Features.
using System.Collections.Generic;

namespace Siemens.Automation.Features
{
    /// <summary>The features switched on in the host.</summary>
    public interface IFeatureSet
    {
        bool IsEnabled(string featureName);
    }

    /// <summary>A set of features given by name.</summary>
    public class FeatureSet : IFeatureSet
    {
        private readonly HashSet<string> m_Enabled;

        public FeatureSet(params string[] enabledFeatures) { m_Enabled = new HashSet<string>(enabledFeatures ?? new string[0]); }

        public bool IsEnabled(string featureName) => featureName != null && m_Enabled.Contains(featureName);
    }
}
