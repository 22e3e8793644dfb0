/*
 * Supplies the object-type filter attribute for cross-reference entries. GetAttributeValue
 * classifies a displayed entry by passing its browsable object to IecplXRefSupportUtil, and
 * GetDefaultValues lists the object types the filter offers, each with a localized name. Block,
 * tag, type and constant names come from the resource assembly of the matching object type in the
 * scope object's meta information. Member kinds, labels and instructions come from
 * XRefFilterDisplayTexts instead. Both methods throw on null input.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.Lang.CrossReference.Resources;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Lang.CrossReference.XRefSupport.FilteringSupport
{
    internal class XRefObjectTypeProvision : IAttributeProvision<XRefObjectType>
    {
        /// <summary>
        /// Null display information throws ArgumentNullException; otherwise the result is whatever
        /// IecplXRefSupportUtil.GetSupportedXRefObjectType returns for the entry's browsable
        /// object, with null as its second argument.
        /// </summary>
        public XRefObjectType GetAttributeValue(IDisplayInformation displayInformation)
        {
            if (displayInformation == null)
            {
                throw new ArgumentNullException(nameof(displayInformation));
            }

            return IecplXRefSupportUtil.GetSupportedXRefObjectType(displayInformation.GetBrowsable(), null);
        } // GetAttributeValue

        public IReadOnlyList<DefaultValue<XRefObjectType>> GetDefaultValues(ICoreObject scopeObject)
        {
            // A null scope throws ArgumentException rather than ArgumentNullException; the scope's
            // Context.Meta is needed below to locate resource assemblies.
            if (scopeObject == null)
            {
                // Precondition is misfulfilled.
                throw new ArgumentException("valid \"scope object\" expected");
            }

            // Each object type's Package.ResourceAssembly names where its localized name lives.
            // The scope's meta information must therefore know CodeBlockData, DataBlockData,
            // EAMTZTagData, UserTypeData, ConstantTagData and TechnologicalDataBlockData.
            IMetaInfo metaInfo = scopeObject.Context.Meta;
            string codeBlockResourceAssembly = metaInfo.GetObjectType(CodeBlockData.FullName).Package.ResourceAssembly;
            // OB, FB and FC names share the CodeBlockData resource assembly and differ only in
            // key: "$this.OB.Name", "$this.FB.Name" and "$this.FC.Name".
            MultilingualText obName = MultilingualTextFactory.CreateResourceBased("$this.OB.Name", codeBlockResourceAssembly, CodeBlockData.FullName);
            MultilingualText fbName = MultilingualTextFactory.CreateResourceBased("$this.FB.Name", codeBlockResourceAssembly, CodeBlockData.FullName);
            MultilingualText fcName = MultilingualTextFactory.CreateResourceBased("$this.FC.Name", codeBlockResourceAssembly, CodeBlockData.FullName);
            MultilingualText dbName = MultilingualTextFactory.CreateResourceBased("$this.DB.Name", metaInfo.GetObjectType(DataBlockData.FullName).Package.ResourceAssembly, DataBlockData.FullName);
            // Tag table, constant and technology data block names all use the key "$this.Name".
            // They are told apart only by the resource assembly and the object type full name
            // passed as the third argument.
            MultilingualText tagTable = MultilingualTextFactory.CreateResourceBased("$this.Name", metaInfo.GetObjectType(EAMTZTagData.FullName).Package.ResourceAssembly, EAMTZTagData.FullName);
            MultilingualText userDataType = MultilingualTextFactory.CreateResourceBased("$this.UDT.Name", metaInfo.GetObjectType(UserTypeData.FullName).Package.ResourceAssembly, UserTypeData.FullName);
            MultilingualText constant = MultilingualTextFactory.CreateResourceBased("$this.Name", metaInfo.GetObjectType(ConstantTagData.FullName).Package.ResourceAssembly, ConstantTagData.FullName);
            MultilingualText tdb = MultilingualTextFactory.CreateResourceBased("$this.Name", metaInfo.GetObjectType(TechnologicalDataBlockData.FullName).Package.ResourceAssembly, TechnologicalDataBlockData.FullName);
            // Entries without an object type of their own take their text from the
            // XRefFilterDisplayTexts resource class instead of the meta information.
            MultilingualText codeBlockMember = MultilingualTextFactory.CreateResourceBased("XRefFilter_CodeBlockMember", typeof(XRefFilterDisplayTexts));
            MultilingualText dataBlockMember = MultilingualTextFactory.CreateResourceBased("XRefFilter_DataBlockMember", typeof(XRefFilterDisplayTexts));
            MultilingualText userDataTypeMember = MultilingualTextFactory.CreateResourceBased("XRefFilter_UserDataTypeMember", typeof(XRefFilterDisplayTexts));
            MultilingualText label = MultilingualTextFactory.CreateResourceBased("XRefFilter_Label", typeof(XRefFilterDisplayTexts));
            MultilingualText tagMember = MultilingualTextFactory.CreateResourceBased("XRefFilter_TagMember", typeof(XRefFilterDisplayTexts));
            MultilingualText instruction = MultilingualTextFactory.CreateResourceBased("XRefFilter_Instruction", typeof(XRefFilterDisplayTexts));

            // Fourteen entries in display order, each pairing a filter type with one text built
            // above, for example OrganizationBlock with obName and Tag with tagTable. Adding a
            // filter type needs both a text above and an entry here.
            return new List<DefaultValue<XRefObjectType>>(
                    new DefaultValue<XRefObjectType>[]
                    {
                        new DefaultValue<XRefObjectType>(SPLXRefObjectType.OrganizationBlock, obName),
                        new DefaultValue<XRefObjectType>(SPLXRefObjectType.FunctionBlock, fbName),
                        new DefaultValue<XRefObjectType>(SPLXRefObjectType.Function, fcName),
                        new DefaultValue<XRefObjectType>(SPLXRefObjectType.DataBlock, dbName),
                        new DefaultValue<XRefObjectType>(SPLXRefObjectType.BasicInstructionCall, instruction),
                        new DefaultValue<XRefObjectType>(SPLXRefObjectType.Tag, tagTable),
                        new DefaultValue<XRefObjectType>(SPLXRefObjectType.UserDataType, userDataType),
                        new DefaultValue<XRefObjectType>(SPLXRefObjectType.ConstantTag, constant),
                        new DefaultValue<XRefObjectType>(SPLXRefObjectType.TechnologyDataBlock, tdb),
                        new DefaultValue<XRefObjectType>(SPLXRefObjectType.Label, label),
                        new DefaultValue<XRefObjectType>(SPLXRefObjectType.CodeBlockMember, codeBlockMember),
                        new DefaultValue<XRefObjectType>(SPLXRefObjectType.DataBlockMember, dataBlockMember),
                        new DefaultValue<XRefObjectType>(SPLXRefObjectType.UserDataTypeMember, userDataTypeMember),
                        new DefaultValue<XRefObjectType>(SPLXRefObjectType.TagMember, tagMember),
                    }
                );
        }
    }
}
