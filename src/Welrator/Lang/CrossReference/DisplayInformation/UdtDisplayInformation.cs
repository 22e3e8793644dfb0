namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation {
  using Siemens.Automation.Basics;
  using Siemens.Automation.Basics.Extensions;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.XRef.Data;

  public class UdtDisplayInformation : CoreObjectDisplayInformation {
    private readonly ICoreObject m_UdtCoreObject;

    public UdtDisplayInformation(IWorkingContext workingContext, IXRefHierarchyObject hierarchyObject)
      : base(workingContext, hierarchyObject) {
      // Store the primary object we are displaying
      // the xref information about
      m_UdtCoreObject = this.HierarchyObject.GetPrimaryObject();
    }

    #region IDisplayInformation Members

    /// <summary>
    /// Structures have no address, so this is always empty.
    /// </summary>
    public override string GetAddress() {
      return string.Empty;
    }

    public override MultilingualText GetComment() {
      return GetBlockComment();
    }

    /// <summary>
    /// Gets the name of the structure
    /// </summary>
    /// <remarks>
    /// This method is overridden to display structure element names
    /// correctly. The implementation will get the structure name for
    /// the given core object. The name itself is not stored in the
    /// core object database, but in a different domain specific service.
    /// </remarks>
    /// <returns>Name of the structure element</returns>
    public override string GetName() {
      // The name comes from the property container service, not from the core object data.
      var service = m_UdtCoreObject.GetService<Automation.Basics.DataBinding.IPropertyContainer>();

      // If the property is missing or its value is null, the base class name is used instead.
      var adapter = service[s_StructName];
      if (adapter != null && adapter.PropertyValue != null) {
        return adapter.PropertyValue.ToString();
      }

      return base.GetName();
    }

    /// <summary>
    /// Full property key used to look up the structure name in the container.
    /// </summary>
    private static string s_StructName = "Siemens.Automation.DomainServices.StructureProvider.IStructureItem.Name";
    #endregion
  }
}
