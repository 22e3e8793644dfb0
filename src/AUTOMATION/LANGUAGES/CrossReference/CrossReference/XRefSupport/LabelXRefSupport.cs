/*
 * Converts label browsables into cross-reference hierarchy objects and turns those hierarchy
 * objects back into label display information. GetXRefHierarchyObject stores the label's RefId,
 * encoded by LocationConverter, as the sub-object. GetBrowsable reverses this by reading an Int32
 * from the start of the sub-object and rebuilding a LabelXRefBrowsable around the primary object,
 * which GetDisplayInformation then wraps.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

namespace Siemens.Welrator.Lang.CrossReference.XRefSupport
{
    /// <summary>
    /// Label XRef Support class
    /// </summary>
    [XRefObjectTypeMapping("IecplLabel", typeof(SPLXRefObjectType))]
    [BrowsableTypeMapping("INTERNAL.Siemens.Welrator.Lang.CrossReference.XRefBrowsable.Label")]
    internal class LabelXRefSupport : XRefSupportBase
    {
        /// <summary>
        /// Validates the input parameter and initializes the <see cref="WorkingContext" /> for the member. It will support the working context should be not null.
        /// </summary>
        /// <param name="workingContext">The working context. from which the dlc service can load the service.</param>
        /// <exception cref="ArgumentNullException">if <paramref name="workingContext" /> is null.</exception>
        public LabelXRefSupport(IWorkingContext workingContext) : base(workingContext)
        {
        }

        private IBrowsable GetBrowsable(IXRefHierarchyObject hierarchyObject)
        {
            ICoreObject scopeObject = hierarchyObject.GetScopeObject();
            ICoreObject primaryObject = hierarchyObject.GetPrimaryObject();
            Binary subObject = hierarchyObject.GetSubObject();

            // A hierarchy object without a sub-object has no ref id to decode, so this throws
            // ArgumentException rather than building a label with an invented id.
            if (subObject == Binary.Empty)
            {
                throw new System.ArgumentException("missing XRefHierarchyObject's subobject which should contain the interface's ID path!");
            }

            var reader = subObject.CreateReader();
            // Only the first four bytes are read as an Int32; any further bytes are ignored.
            int refId = reader.ReadInt32();

            return new LabelXRefBrowsable(primaryObject, refId);
        }

        /// <inheritdoc/>
        public override IXRefHierarchyObject GetXRefHierarchyObject(IBrowsable browsable)
        {
            if (browsable == null)
            {
                throw new System.ArgumentNullException("browsable");
            }

            // The direct cast throws InvalidCastException for any other browsable type, since no
            // type check is made first.
            LabelXRefBrowsable labelBrowsable = (LabelXRefBrowsable)browsable;

            ICoreObject target = labelBrowsable.ControllerTarget;
            ICoreObject block = labelBrowsable.RootObject;
            Binary encodedRefId = LocationConverter.ToBinaryRefId(labelBrowsable.RefId);

            return new PlainHierarchyObject(
                SPLXRefObjectType.iecpl_s7_label,
                target,
                block,
                encodedRefId,
                Binary.Empty,
                Binary.Empty);
        }

        /// <inheritdoc/>
        public override IDisplayInformation GetDisplayInformation(IXRefHierarchyObject hierarchyObject)
        {
            if (hierarchyObject == null)
                throw new System.ArgumentNullException("hierarchyObject");

            // The cast always succeeds because GetBrowsable only ever constructs a
            // LabelXRefBrowsable; a hierarchy object with an empty sub-object raises
            // ArgumentException from there.
            return new LabelDisplayInformation((LabelXRefBrowsable)GetBrowsable(hierarchyObject));
        }
    }
}
