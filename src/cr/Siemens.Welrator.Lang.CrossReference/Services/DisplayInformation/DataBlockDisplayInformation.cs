/*
 * Supplies block-level display data for a data block, reusing the primary object and its block
 * source attributes read in the constructor. The address has the same %TypeNumber form as for code
 * blocks, the object type comes from a named property of the block, and the comment is the
 * inherited block comment.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using ModelCoreExtensions = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.CoreExtensions;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation
{
    public class DataBlockDisplayInformation : CoreObjectDisplayInformation
    {
        private readonly ICoreObject m_DataBlockObject;
        private readonly IGeneralBlockSourceData m_BlockSourceDataAttributes;

        public DataBlockDisplayInformation(IWorkingContext workingContext, IXRefHierarchyObject xRefHierarchyObject) : 
            base(workingContext, xRefHierarchyObject)
        {
            m_DataBlockObject = HierarchyObject.GetPrimaryObject();
            m_BlockSourceDataAttributes = (IGeneralBlockSourceData)m_DataBlockObject.GetAttributeSet(typeof(IGeneralBlockSourceData), false);
        }

        /// <summary>
        /// Exposes the primary object to subclasses.
        /// </summary>
        protected ICoreObject DataBlock
        {
            get { return m_DataBlockObject; }
        }

        public override string GetAddress()
        {
            if (m_BlockSourceDataAttributes != null)
            {
                return string.Format("%{0}{1}", m_BlockSourceDataAttributes.BlockType, m_BlockSourceDataAttributes.Number);
            }

            return "";
        }

        public override MultiLanguageString GetObjectType()
        {
            // Returns an empty string when the block has no property container or no such
            // property; a property value that is not a MultiLanguageString becomes null through
            // the as-cast.
            IPropertyContainer container = m_DataBlockObject.GetService<IPropertyContainer>();
            if (container != null)
            {
                IPropertyAdapter propertyAdapter = container["PlcLanguages.BlockLogic.DataBlock.DatablockTypestring"];
                if (propertyAdapter != null)
                {
                    return propertyAdapter.PropertyValue as MultiLanguageString;   
                }
            }

            return string.Empty;
        }

        public override MultilingualText GetComment()
        {
            return GetBlockComment();
        }
    }
}
