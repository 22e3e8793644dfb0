/*
 * Provides the cross-reference support objects for these languages and finds which one handles a
 * given browsable or XRefObjectType. CreateXRefSupports yields eleven new instances on every
 * enumeration. The two lookup methods first fill two dictionaries from the
 * XRefObjectTypeMappingAttribute and BrowsableTypeMappingAttribute declared on each support's
 * class, then answer from them. A missing or unknown key throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.XRef;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.UtilityCommands;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.Lang.CrossReference.XRefSupport;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.Lang.CrossReference.Services
{
    /// <summary>
    /// Factory for IXRefSupports of the STL/IEC languages
    /// </summary>
    [Siemens.Automation.ObjectFrame.ExportDlc("Welrator.Lang.CrossReference.IECPL_XRefSupportFactory")]
    internal class IECPL_XRefSupportFactory : AbstractDlc, IXRefSupportFactory
    {

        /// <summary>
        /// Creates all STL/IEC IXRefSupports
        /// </summary>
        /// <returns>List of all STL/IEC IXRefSupports</returns>
        public IEnumerable<IXRefSupport> CreateXRefSupports()
        {
            // Yield order matters: when two supports map the same key, the one yielded earlier is
            // the one cached. Each call creates fresh instances.
            yield return new CodeBlockXRefSupport(this.WorkingContext);
            yield return new DataBlockXRefSupport(this.WorkingContext);
            yield return new InterfaceXRefSupport(this.WorkingContext);
            yield return new LabelXRefSupport(this.WorkingContext);
            yield return new UdtXRefSupport(this.WorkingContext);
            yield return new PlcConstantXRefSupport(this.WorkingContext);
            yield return new PlcTagXRefSupport(this.WorkingContext);
            yield return new TechnologyObjectXRefSupport(this.WorkingContext);
            yield return new PlcTagMemberXRefSupport();
            yield return new UdtVersionXRefSupport(this.WorkingContext);
            yield return new InstructionXRefSupport(this.WorkingContext);
        }

        /// <summary>
        /// Keyed by browsable type name and by XRefObjectType respectively; written only in
        /// ValidateCachedXRefSupports and never cleared.
        /// </summary>
        private readonly IDictionary<string, IXRefSupport> m_XrefSupportCacheByBrowsableType = new Dictionary<string, IXRefSupport>();
        private readonly IDictionary<XRefObjectType, IXRefSupport> m_XrefSupportCacheByObjectType = new Dictionary<XRefObjectType, IXRefSupport>();

        private void ValidateCachedXRefSupports()
        {
            // Rebuilding is skipped only when both caches have entries. If no support declares one
            // of the two attribute kinds, that cache stays empty, so every lookup enumerates and
            // creates all supports again; keys already present are kept.
            if (this.m_XrefSupportCacheByBrowsableType.Count > 0 && this.m_XrefSupportCacheByObjectType.Count > 0)
            {
                return;
            }

            foreach (var xrefSupport in CreateXRefSupports())
            {
                // A support class may carry several object-type mappings, each adding one object
                // type.
                foreach (var typeMap in (XRefObjectTypeMappingAttribute[])Attribute.GetCustomAttributes(xrefSupport.GetType(), typeof(XRefObjectTypeMappingAttribute)))
                {
                    // The first support wins; a later support mapping the same object type is
                    // ignored without error.
                    if (!this.m_XrefSupportCacheByObjectType.ContainsKey(typeMap.XRefObjectTypeInfo.XRefObjectType))
                    {
                        this.m_XrefSupportCacheByObjectType.Add(typeMap.XRefObjectTypeInfo.XRefObjectType, xrefSupport);
                    }
                }

                foreach (var typeMap in (BrowsableTypeMappingAttribute[])Attribute.GetCustomAttributes(xrefSupport.GetType(), typeof(BrowsableTypeMappingAttribute)))
                {
                    // One browsable mapping may list several type names, and each is registered
                    // separately.
                    foreach (var browsableTypeName in typeMap.BrowsableTypes)
                    {
                        if (!this.m_XrefSupportCacheByBrowsableType.ContainsKey(browsableTypeName))
                        {
                            this.m_XrefSupportCacheByBrowsableType.Add(browsableTypeName, xrefSupport);
                        }
                    }
                }
            }
        }

        /// <summary>
        ///  Returns an IXRefSupport which can handle the given object
        /// </summary>
        /// <param name="browsable">Any object</param>
        /// <returns>Handling xref support</returns>
        public IXRefSupport GetHandlingXRefSupport(IBrowsable browsable)
        {
            // The caches are filled before the argument is checked, so even a rejected call builds
            // them.
            ValidateCachedXRefSupports();

            if (browsable.GetBrowsableType() == null)
            {
                throw new ArgumentException("No valid browsable type given to lookup the XRefSupport class!");
            }

            // The lookup is an exact, case-sensitive match on the type name string, using the
            // dictionary's default comparer.
            var typeName = browsable.GetBrowsableType().TypeName;
            IXRefSupport xRefSupportFound;

            if (!this.m_XrefSupportCacheByBrowsableType.TryGetValue(typeName, out xRefSupportFound))
            {
                throw new ArgumentException("No valid XRefSupport found for browsable type \'" + typeName + "\'");
            }

            return xRefSupportFound;
        }

        /// <summary>
        /// Returns an IXRefSupport which can handle the given XRefObjectType.
        /// </summary>
        /// <param name="xrefObjectType">Cross reference object type.</param>
        /// <returns>Handling xref support.</returns>
        public IXRefSupport GetHandlingXRefSupport(XRefObjectType xrefObjectType)
        {
            ValidateCachedXRefSupports();

            // Unspecified is rejected before any lookup, even if a support declared a mapping for
            // it.
            if (xrefObjectType == XRefObjectType.Unspecified)
            {
                throw new ArgumentException("No valid object type given to lookup the XRefSupport class!");
            }

            IXRefSupport xRefSupportFound;

            if (!this.m_XrefSupportCacheByObjectType.TryGetValue(xrefObjectType, out xRefSupportFound))
            {
                throw new ArgumentException("No valid XRefSupport found for object type \'" + xrefObjectType + "\'");
            }

            return xRefSupportFound;
        }
    }
}
