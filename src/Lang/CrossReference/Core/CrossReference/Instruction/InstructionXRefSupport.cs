/*
 * Gives cross-reference support for instruction objects. The attributes map two browsable type
 * names and the IecplInstruction object type to this class, and the class supplies display
 * information built from its working context. Every other member comes from XRefSupportBase, so
 * hierarchy object creation and filtering support keep the base behaviour.
 */
using System;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation;
using Siemens.Welrator.Lang.CrossReference.Services.ResultMatching;
using Siemens.Welrator.Lang.CrossReference.Services.IndexReference;
using Siemens.Welrator.Lang.CrossReference.Services.EditableXRef.Resolver;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.Lang.Model.Idents;

namespace Siemens.Welrator.Lang.CrossReference.XRefSupport
{
  [BrowsableTypeMapping("Siemens.Welrator.Lang.Model.Idents.InstructionData")]
  [BrowsableTypeMapping("Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionProxyData")]
  [XRefObjectTypeMapping("IecplInstruction", typeof (SPLXRefObjectType))]
  internal class InstructionXRefSupport : XRefSupportBase
  {
    public InstructionXRefSupport(IWorkingContext workingContext)
      : base(workingContext)
    {
      if(workingContext == null)
        throw new ArgumentNullException("workingContext");
    }

    public override IDisplayInformation GetDisplayInformation(IXRefHierarchyObject hierarchyObject)
    {
      if(hierarchyObject == null)
        throw new ArgumentNullException("hierarchyObject");
      // Each call creates a new display information object bound to the working context and the
      // given hierarchy object; nothing is cached between calls.
      return new InstructionDisplayInformation(this.WorkingContext, hierarchyObject);
    }
  }
}
