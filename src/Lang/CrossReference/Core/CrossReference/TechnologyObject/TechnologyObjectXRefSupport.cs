/*
 * Gives cross-reference support for the technological data blocks mapped by the attributes. The
 * kind of detailed display information depends on the source location: with an encoded id path,
 * block interface details are used, and otherwise technology object details. IsTypeSupported
 * accepts any browsable that maps to a specified cross-reference object type.
 */
using System;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation;
using Siemens.Welrator.PlcLanguages.CrossReference;

namespace Siemens.Welrator.Lang.CrossReference.XRefSupport
{
  [BrowsableTypeMapping("Siemens.Welrator.Lang.Model.Blocks.TechnologicalDataBlockData")]
  [XRefObjectTypeMapping("IecplTechnologyObjectDataBlock", typeof (SPLXRefObjectType))]
  internal class TechnologyObjectXRefSupport : XRefSupportBase, IXRefSupportChecker
  {
    public TechnologyObjectXRefSupport(IWorkingContext workingContext)
      : base(workingContext)
    {
    }

    public override IDetailedDisplayInformation GetDisplayInformation(IXRefHierarchyObject source, ReferenceInfo sourceDetails)
    {
      if(source == null)
        throw new ArgumentNullException("source");
      // Source locations that carry an encoded id path get
      // CodeBlockInterfaceDetailedDisplayInformation; all others fall through to the technology
      // object variant.
      if(LocationConverter.HasIdPathEncoded(source.GetLocation()))
        return new CodeBlockInterfaceDetailedDisplayInformation(this.WorkingContext, source, sourceDetails);
      return new TechnologyObjectDetailedDisplayInformation(this.WorkingContext, source, sourceDetails);
    }

    public override IDisplayInformation GetDisplayInformation(IXRefHierarchyObject hierarchyObject)
    {
      if(hierarchyObject == null)
        throw new ArgumentNullException("hierarchyObject");
      return new TechnologyObjectDisplayInformation(this.WorkingContext, hierarchyObject);
    }

    public bool IsTypeSupported(IBrowsable browsable)
    {
      if(browsable == null)
        throw new ArgumentNullException("browsable");
      // Any result other than XRefObjectType.Unspecified counts as supported.
      return browsable.GetSupportedXRefObjectType() != XRefObjectType.Unspecified;
    }
  }
}
