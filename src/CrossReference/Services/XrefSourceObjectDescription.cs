namespace Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription
{
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.XRef.Data;
  using Siemens.Welrator.Lang.Model.Idents;

  /// <summary>
  /// Describes the source of an XRef link: the object, its target, and where in it the reference is
  /// (network location, interface member path and array indices).
  /// </summary>
  public class XrefSourceObjectDescription
  {
    /// <summary>
    /// Initializes a new instance for an object without location; the target is the object's target.
    /// </summary>
    public XrefSourceObjectDescription(XRefObjectType objectType, ICoreObject coreObject)
      : this(objectType, coreObject?.GetTarget(), coreObject, null, null, null)
    {
    }

    /// <summary>
    /// Initializes a new instance for an object of the given target, without location.
    /// </summary>
    public XrefSourceObjectDescription(XRefObjectType objectType, ICoreObject target, ICoreObject coreObject)
      : this(objectType, target, coreObject, null, null, null)
    {
    }

    /// <summary>
    /// Initializes a new instance for a location in an object.
    /// </summary>
    public XrefSourceObjectDescription(XRefObjectType objectType, ICoreObject coreObject, IIdentXRefLocation? location)
      : this(objectType, coreObject?.GetTarget(), coreObject, null, null, location)
    {
    }

    /// <summary>
    /// Initializes a new instance for a location at an interface member of an object.
    /// </summary>
    public XrefSourceObjectDescription(XRefObjectType objectType, ICoreObject coreObject, ArrayOfUInt memberIdPath, IIdentXRefLocation? location)
      : this(objectType, coreObject?.GetTarget(), coreObject, memberIdPath, null, location)
    {
    }

    /// <summary>
    /// Initializes a new instance for a location at an indexed interface member of an object.
    /// </summary>
    public XrefSourceObjectDescription(
      XRefObjectType objectType,
      ICoreObject coreObject,
      ArrayOfUInt memberIdPath,
      XRefIndexInformation indexInformation,
      IIdentXRefLocation? location)
      : this(objectType, coreObject?.GetTarget(), coreObject, memberIdPath, indexInformation, location)
    {
    }

    /// <summary>
    /// All public constructors end here. Unless a target is passed in, it is taken from the
    /// object's target. A null object gives a null target and no exception, because of the
    /// null-conditional call.
    /// </summary>
    private XrefSourceObjectDescription(
      XRefObjectType objectType,
      ICoreObject target,
      ICoreObject coreObject,
      ArrayOfUInt memberIdPath,
      XRefIndexInformation indexInformation,
      IIdentXRefLocation? location)
    {
      this.ObjectType = objectType;
      this.Target = target;
      this.CoreObject = coreObject;
      // MemberIdPath is never null: a missing path becomes an empty array, so readers need no null
      // check. IndexInformation and Location do stay null when not given.
      this.MemberIdPath = memberIdPath ?? new ArrayOfUInt(new uint[0]);
      this.IndexInformation = indexInformation;
      // Null for the constructors without a location, so the source is then the object as a whole.
      this.Location = location;
    }

    /// <summary>Gets the XRef object type of the source.</summary>
    public XRefObjectType ObjectType { get; private set; }

    /// <summary>Gets the target (PLC) the source belongs to.</summary>
    public ICoreObject Target { get; private set; }

    /// <summary>Gets the source object.</summary>
    public ICoreObject CoreObject { get; private set; }

    /// <summary>Gets the interface member path of the source; empty if none.</summary>
    public ArrayOfUInt MemberIdPath { get; private set; }

    /// <summary>Gets the array indices of the member path, or null.</summary>
    public XRefIndexInformation IndexInformation { get; private set; }

    /// <summary>Gets the location of the reference in the source, or null.</summary>
    public IIdentXRefLocation? Location { get; private set; }

    /// <summary>
    /// Determines whether array indices or reference signs are given.
    /// </summary>
    public bool HasIndexInformation()
    {
      // True only if IndexInformation is present and carries indices or references. An
      // IndexInformation with neither counts the same as none.
      return this.IndexInformation != null && (this.IndexInformation.HasIndexInformation() || this.IndexInformation.HasReferences());
    }
  }
}
