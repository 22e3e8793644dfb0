/*
 * Supplies display data for a library instruction used in the program, reached through an
 * instruction proxy object. The constructor looks up the matching library instruction in the PLC
 * library of the proxy's target, and name, comment and icon are taken from it. The icon is built
 * on first use and cached, while each GetLocationProvider call builds a new navigator that opens
 * the proxy for editing.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Breadcrumb;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.Resources;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using ModelIecplUtilities = Siemens.Welrator.PlcLanguages.BlockLogic.IecplUtilities;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation
{
    internal class InstructionDisplayInformation : CoreObjectDisplayInformation
    {
        private readonly ICoreObject m_InstructionProxy;
        private readonly IPlcLibInstruction m_LibInstruction; 
        private ImageResource m_Icon;

        public InstructionDisplayInformation(IWorkingContext workingContext, Automation.XRef.Data.IXRefHierarchyObject hierarchyObject) :
            base(workingContext, hierarchyObject)
        {
            m_InstructionProxy = hierarchyObject.GetPrimaryObject();

            var targetInfo = ModelIecplUtilities.GetTargetInfo(m_InstructionProxy);
            // The target info is cast to IPLCInfo to reach its PlcLibrary, where the instruction
            // is looked up by the proxy object.
            m_LibInstruction = PlcLibUtilities.LookupInstruction(((IPLCInfo)targetInfo).PlcLibrary,
                 new LookupByLibObject(m_InstructionProxy), null);
        }

        private ICoreObject InstructionProxy
        {
            get { return m_InstructionProxy; }
        }

        private ImageResource Icon
        {
            get
            {
                // Computed once; the read-only state is checked only at that moment, so a later
                // change is not reflected in the cached icon.
                if (m_Icon == null)
                {
                    // Safety instructions get a separate base icon.
                    m_Icon = IsSafetyInstruction()
                        ? new ImageResource(Resources.Resources.ICO_IECPL_F_ProgramBlock)
                        : new ImageResource(typeof(Resources.Resources), @"ICO_IECPL_ProgramBlock");

                    if (InstructionProxy.GetCoreAttributes().IsReadOnly)
                    {
                        // If the icon service cannot be loaded, the base icon is kept without the
                        // read-only overlay.
                        var iconService = WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.IconService") as IIconService;
                        if (iconService != null)
                        {
                            var readOnlyIcon = new ImageResource(typeof(Icons), @"ICO_PE_Overlay_BlockReadonly");
                            m_Icon = iconService.Merge(m_Icon, readOnlyIcon);
                        }
                    }
                }
                return m_Icon;
            }
        }

        public override MultilingualText GetComment()
        {
            return m_LibInstruction.ToolTip.ToString();
        }
        
        public override Automation.Basics.ImageResource GetIcon()
        {
            return Icon;
        }

        public override ILocationNavigator GetLocationProvider()
        {
            // A new navigator is built on each call; it runs the edit command on the proxy and
            // shows the display name as location text.
            return Automation.Basics.Goto.StandardLocationNavigator.Create(
                new Automation.Basics.Goto.StandardLocationNavigatorData
                {
                    CommandId = "Application.EditObject",
                    CommandObjects = new ICoreObject[] {InstructionProxy},
                    CommandArguments = null,
                    ForwardNavigator = null,
                    LocationText = GetName()
                });
        }

        public override string GetName()
        {
            // Appends the version, formatted with two components, in square brackets after a V,
            // following the display name.
            return ((IPlcLibraryInfo)m_LibInstruction).DisplayName + " [V" + ((IPlcLibraryInfo)m_LibInstruction).Version.ToString(2) + "]";
        }

        private bool IsSafetyInstruction()
        {
            return m_LibInstruction.IsSafetyInstruction;
        }
    }
}
