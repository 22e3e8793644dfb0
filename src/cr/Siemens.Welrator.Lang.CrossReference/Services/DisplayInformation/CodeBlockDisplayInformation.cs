/*
 * Supplies block-level display data for a code block: its address from the block source
 * attributes, an object type that combines programming language and localized type name, and the
 * inherited block comment. The constructor reads the attributes and loads the compiler description
 * plug-in once, for all later calls.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using ModelCoreExtensions = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.CoreExtensions;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation
{
    public class CodeBlockDisplayInformation : CoreObjectDisplayInformation
    {
        private readonly ICoreObject m_CodeObject;
        private readonly IGeneralBlockSourceData m_BlockSourceDataAttributes;
        private readonly ICompilerDescriptionPlugIn m_CompilerDescriptionPlugIn;

        public CodeBlockDisplayInformation(IWorkingContext workingContext, IXRefHierarchyObject hierarchyObject) :
            base(workingContext, hierarchyObject)
        {
            m_CodeObject = HierarchyObject.GetPrimaryObject();
            // May be null when the object has no such attribute set; GetAddress then returns an
            // empty string.
            m_BlockSourceDataAttributes = (IGeneralBlockSourceData)m_CodeObject.GetAttributeSet(typeof(IGeneralBlockSourceData), false);
            m_CompilerDescriptionPlugIn = WorkingContext.DlcManager.Load("PlcLanguages.BlockLogic.CompilerDescriptionService") as ICompilerDescriptionPlugIn;
        }

        public override string GetAddress()
        {
            if (m_BlockSourceDataAttributes != null)
            {
                // A block type FB with number 1 yields %FB1.
                return string.Format("%{0}{1}", m_BlockSourceDataAttributes.BlockType, m_BlockSourceDataAttributes.Number);
            }

            return "";
        }

        public override MultiLanguageString GetObjectType()
        {
            MultiLanguageString typeName = ((IBrowsable)m_CodeObject).GetBrowsableType().GetLocalizedTypeName(false);
            MultiLanguageString prog = m_CompilerDescriptionPlugIn.GetProgrammingLanguageString(m_CodeObject);
            MultiLanguageString separator = new MultiLanguageString("-");
            // Joins the language text, a hyphen and the type name, in that order.
            return prog + separator + typeName;
        }

        public override MultilingualText GetComment()
        {
            return GetBlockComment();
        }
    }
}
