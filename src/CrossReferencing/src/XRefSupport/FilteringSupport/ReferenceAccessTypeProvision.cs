/*
 * Supplies the access-type filter attribute for cross-reference entries. For one displayed
 * reference it resolves a usage kind, and for the filter it lists the selectable usage kinds with
 * localized texts. GetAttributeValue reads the relation type and usage kind from an
 * IReferenceInfoProvider obtained through the object's service provider. It drops pairs found in
 * the suppression list and folds variant kinds into a base kind through the mapping table. Every
 * kind the mapping table produces is also among the default values, so a mapped reference always
 * lands on an entry the filter offers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.Lang.CrossReference.Resources;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation;

namespace Siemens.Welrator.Lang.CrossReference.XRefSupport.FilteringSupport
{
    internal class ReferenceAccessTypeProvision : IAttributeProvision<UsageKind>
    {
        /// <summary>
        /// Returns UsageKind.NoValue when the object is not a service provider, supplies no
        /// IReferenceInfoProvider, or carries a suppressed pair; otherwise it returns the usage
        /// kind after mapping. For example, a Return reference yields Output, and a
        /// SystemConstantOperation reference under HardConstraint yields NoValue.
        /// </summary>
        public UsageKind GetAttributeValue(IDisplayInformation affectedObject)
        {
            if (affectedObject is IServiceProvider serviceProvider)
            {
                IReferenceInfoProvider referenceInfoProvider = (serviceProvider.GetService(typeof(IReferenceInfoProvider))) as IReferenceInfoProvider;
                if (referenceInfoProvider != null)
                {
                    // build a unique relation type usage kind
                    XRefRelationTypeUsageKind relTypeUsageKind = new XRefRelationTypeUsageKind(referenceInfoProvider.GetXRefRelationType(), referenceInfoProvider.GetUsageKind());

                    // test whether relation type and usage kind is expected to be suppressed
                    if (!m_SuppressedReferences.Any(s => (s.XRefRelationType == relTypeUsageKind.XRefRelationType) && (s.UsageKind == relTypeUsageKind.UsageKind)))
                    {
                        // The suppression check above compares the unmapped kind, so an
                        // UnassignableSystemConstantOperation reference under HardConstraint is
                        // not suppressed and is reported below as SystemConstantOperation.
                        var originalUsageKind = referenceInfoProvider.GetUsageKind();
                        // Kinds absent from the table, such as Input or Time, pass through
                        // unchanged.
                        if (m_MappedUsageKinds.ContainsKey(originalUsageKind))
                        {
                            return m_MappedUsageKinds[originalUsageKind];
                        }

                        return originalUsageKind;
                    }
                }
            }

            return UsageKind.NoValue;
        }

        /// <summary>
        /// Builds one entry per selectable usage kind. Each display text is a resource in
        /// DisplayInformationResources whose key is a prefix plus the enum member name, for example
        /// "AccessKind_Time" for UsageKind.Time, so renaming an enum member changes its lookup key.
        /// </summary>
        public IReadOnlyList<DefaultValue<UsageKind>> GetDefaultValues(ICoreObject scopeObject)
        {
            var result = new List<DefaultValue<UsageKind>>();

            // AddressComment and AddressLocationMap take their text from the
            // "AccessKindLocationMap_" prefix instead of "AccessKind_".
            result.Add(new DefaultValue<UsageKind>(UsageKind.AddressComment, MultilingualTextFactory.CreateResourceBased("AccessKindLocationMap_" + UsageKind.AddressComment.ToString(), typeof(DisplayInformationResources))));
            result.Add(new DefaultValue<UsageKind>(UsageKind.BasicInstructionCall, MultilingualTextFactory.CreateResourceBased("AccessKind_" + UsageKind.BasicInstructionCall.ToString(), typeof(DisplayInformationResources))));
            result.Add(new DefaultValue<UsageKind>(UsageKind.InOut, MultilingualTextFactory.CreateResourceBased("AccessKind_" + UsageKind.InOut.ToString(), typeof(DisplayInformationResources))));
            result.Add(new DefaultValue<UsageKind>(UsageKind.Meta, MultilingualTextFactory.CreateResourceBased("AccessKind_" + UsageKind.Meta.ToString(), typeof(DisplayInformationResources))));
            result.Add(new DefaultValue<UsageKind>(UsageKind.LocalTagCall, MultilingualTextFactory.CreateResourceBased("AccessKind_" + UsageKind.LocalTagCall.ToString(), typeof(DisplayInformationResources))));
            result.Add(new DefaultValue<UsageKind>(UsageKind.SystemConstantOperation, MultilingualTextFactory.CreateResourceBased("AccessKind_" + UsageKind.SystemConstantOperation.ToString(), typeof(DisplayInformationResources))));
            result.Add(new DefaultValue<UsageKind>(UsageKind.FirmwareVersion, MultilingualTextFactory.CreateResourceBased("AccessKind_" + UsageKind.FirmwareVersion.ToString(), typeof(DisplayInformationResources))));
            result.Add(new DefaultValue<UsageKind>(UsageKind.SystemFlagOperation, MultilingualTextFactory.CreateResourceBased("AccessKind_" + UsageKind.SystemFlagOperation.ToString(), typeof(DisplayInformationResources))));
            result.Add(new DefaultValue<UsageKind>(UsageKind.Lock, MultilingualTextFactory.CreateResourceBased("AccessKind_" + UsageKind.Lock.ToString(), typeof(DisplayInformationResources))));
            result.Add(new DefaultValue<UsageKind>(UsageKind.Input, MultilingualTextFactory.CreateResourceBased("AccessKind_" + UsageKind.Input.ToString(), typeof(DisplayInformationResources))));
            result.Add(new DefaultValue<UsageKind>(UsageKind.Bit, MultilingualTextFactory.CreateResourceBased("AccessKind_" + UsageKind.Bit.ToString(), typeof(DisplayInformationResources))));
            result.Add(new DefaultValue<UsageKind>(UsageKind.AddressLocationMap, MultilingualTextFactory.CreateResourceBased("AccessKindLocationMap_" + UsageKind.AddressLocationMap.ToString(), typeof(DisplayInformationResources))));
            result.Add(new DefaultValue<UsageKind>(UsageKind.Time, MultilingualTextFactory.CreateResourceBased("AccessKind_" + UsageKind.Time.ToString(), typeof(DisplayInformationResources))));
            result.Add(new DefaultValue<UsageKind>(UsageKind.Output, MultilingualTextFactory.CreateResourceBased("AccessKind_" + UsageKind.Output.ToString(), typeof(DisplayInformationResources))));
            result.Add(new DefaultValue<UsageKind>(UsageKind.Raw, MultilingualTextFactory.CreateResourceBased("AccessKind_" + UsageKind.Raw.ToString(), typeof(DisplayInformationResources))));
            result.Add(new DefaultValue<UsageKind>(UsageKind.GlobalTagCall, MultilingualTextFactory.CreateResourceBased("AccessKind_" + UsageKind.GlobalTagCall.ToString(), typeof(DisplayInformationResources))));

            // The caller receives a new list copied from result.
            return new List<DefaultValue<UsageKind>>(result);
        }

        /// <summary>
        /// Relation type and usage kind pairs that GetAttributeValue reports as NoValue, which
        /// keeps them out of the access-type filter; here these are system constant operations
        /// reached through hard or soft constraints.
        /// </summary>
        private readonly List<XRefRelationTypeUsageKind> m_SuppressedReferences = new List<XRefRelationTypeUsageKind>
        {
            new XRefRelationTypeUsageKind(XRefRelationType.HardConstraint, UsageKind.SystemConstantOperation),
            new XRefRelationTypeUsageKind(XRefRelationType.SoftConstraint, UsageKind.SystemConstantOperation)
        };

        /// <summary>
        /// Folds variant usage kinds into the base kind the filter lists. Keys are unmapped kinds
        /// as returned by GetUsageKind, and each value is one of the kinds GetDefaultValues lists.
        /// </summary>
        private readonly Dictionary<UsageKind, UsageKind> m_MappedUsageKinds = new Dictionary<UsageKind, UsageKind>
        {
            { UsageKind.UnassignableSystemConstantOperation, UsageKind.SystemConstantOperation },
            { UsageKind.UnassignableSystemFlagOperation, UsageKind.SystemFlagOperation },
            { UsageKind.WriteProtection, UsageKind.Lock },
            { UsageKind.LocalVariableInitialValue, UsageKind.Input },
            { UsageKind.Stay, UsageKind.Bit },
            { UsageKind.Return, UsageKind.Output },
            { UsageKind.DocumentationOnly, UsageKind.Raw }
        };

        /// <summary>
        /// Pair of relation type and usage kind used for suppression entries; GetAttributeValue
        /// compares its two properties one by one rather than relying on struct equality.
        /// </summary>
        private struct XRefRelationTypeUsageKind
        {
            public XRefRelationType XRefRelationType { get; }
            public UsageKind UsageKind { get; }

            public XRefRelationTypeUsageKind(XRefRelationType xRefRelationType, UsageKind usageKind)
            {
                XRefRelationType = xRefRelationType;
                UsageKind = usageKind;
            }
        }
    }
}
