using System.Resources;

namespace Siemens.Welrator.Lang.CrossReference.Resources
{
    /// <summary>
    /// Display texts of the object type filter values that the host has no type name for.
    /// </summary>
    internal class XRefFilterDisplayTexts
    {
        private static ResourceManager s_ResourceManager;

        /// <summary>
        /// The resources of the texts.
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_ResourceManager == null)
                {
                    s_ResourceManager = new ResourceManager("Siemens.Welrator.Lang.CrossReference.Resources.XRefFilterDisplayTexts", typeof(XRefFilterDisplayTexts).Assembly);
                }
                return s_ResourceManager;
            }
        }
    }
}
