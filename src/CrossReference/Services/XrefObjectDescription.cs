namespace Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription
{
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.XRef.Data;
  using Siemens.Welrator.Lang.Model.Idents;

  /// <summary>
  /// Describes the referenced side of an XRef link: the object, its target, and the member path, array indices or
  /// reference id of what is referenced in it.
  /// </summary>
  public class XrefObjectDescription
  {
    /// <summary>
    /// Initializes a new instance for an object; the target is the object's target.
    /// </summary>
    public XrefObjectDescription(XRefObjectType objectType, ICoreObject coreObject)
      : this(objectType, coreObject?.GetTarget(), coreObject, null, null, null)
    {
    }

    /// <summary>
    /// Initializes a new instance for an object of the given target.
    /// </summary>
    public XrefObjectDescription(XRefObjectType objectType, ICoreObject target, ICoreObject coreObject)
      : this(objectType, target, coreObject, null, null, null)
    {
    }

    /// <summary>
    /// Initializes a new instance for an element of an object known by its reference id (a label, an instruction).
    /// </summary>
    public XrefObjectDescription(XRefObjectType objectType, ICoreObject coreObject, int refId)
      : this(objectType, coreObject?.GetTarget(), coreObject, null, null, refId)
    {
    }

    /// <summary>
    /// Initializes a new instance for an interface member of an object.
    /// </summary>
    public XrefObjectDescription(XRefObjectType objectType, ICoreObject coreObject, ArrayOfUInt memberIdPath)
      : this(objectType, coreObject?.GetTarget(), coreObject, memberIdPath, null, null)
    {
    }

    /// <summary>
    /// Initializes a new instance for an indexed interface member of an object.
    /// </summary>
    public XrefObjectDescription(XRefObjectType objectType, ICoreObject coreObject, ArrayOfUInt memberIdPath, XRefIndexInformation indexInformation)
      : this(objectType, coreObject?.GetTarget(), coreObject, memberIdPath, indexInformation, null)
    {
    }

    /// <summary>
    /// All public constructors end here. Unless a target is passed in, it is taken from the
    /// object's target. A null object gives a null target and no exception, because of the
    /// null-conditional call.
    /// </summary>
    private XrefObjectDescription(
      XRefObjectType objectType,
      ICoreObject target,
      ICoreObject coreObject,
      ArrayOfUInt memberIdPath,
      XRefIndexInformation indexInformation,
      int? refId)
    {
      this.ObjectType = objectType;
      this.Target = target;
      this.CoreObject = coreObject;
      // MemberIdPath is never null: a missing path becomes an empty array, so readers need no null
      // check. IndexInformation and RefId do stay null when not given.
      this.MemberIdPath = memberIdPath ?? new ArrayOfUInt(new uint[0]);
      this.IndexInformation = indexInformation;
      this.RefId = refId;
    }

    /// <summary>Gets the XRef object type of the referenced object.</summary>
    public XRefObjectType ObjectType { get; private set; }

    /// <summary>Gets the target (PLC) the referenced object belongs to.</summary>
    public ICoreObject Target { get; private set; }

    /// <summary>Gets the referenced object.</summary>
    public ICoreObject CoreObject { get; private set; }

    /// <summary>Gets the referenced interface member path; empty if none.</summary>
    public ArrayOfUInt MemberIdPath { get; private set; }

    /// <summary>Gets the array indices of the member path, or null.</summary>
    public XRefIndexInformation IndexInformation { get; private set; }

    /// <summary>Gets the reference id of the referenced element, or null.</summary>
    public int? RefId { get; private set; }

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
