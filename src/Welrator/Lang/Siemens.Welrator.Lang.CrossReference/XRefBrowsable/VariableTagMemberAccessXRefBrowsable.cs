/*
 * Presents a member of a tag's data type as a cross-reference browsable. The member is addressed
 * by a member id path plus index information that holds variable indices. The browsable exposes
 * one read-only Name property through an adapter, and that adapter rebuilds the member's access
 * string from the tag's business logic data type on every read. The browsable also answers the
 * VariableTagMemberAccessParent relation by stepping the path one level up with
 * XRefBrowsableUtil.GetParent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang.CrossReference.Utilities;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable.util;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.CrossReference.XRefBrowsable
{
    /// <summary>
    /// Read-only adapter for the tag member's display name. The id path and index information it
    /// holds are the ones of the owning browsable.
    /// </summary>
    internal class VariableTagMemberNameAdapter : IPropertyAdapter, IServiceProvider
    {
        private readonly ICoreObject m_Tag;
        private readonly Model.Idents.ArrayOfUInt m_IdPath;
        private readonly PlcLanguages.CrossReference.XRefIndexInformation m_IndexInformation;

        public VariableTagMemberNameAdapter(ICoreObject rootObject, Model.Idents.ArrayOfUInt idPath, PlcLanguages.CrossReference.XRefIndexInformation indexInformation)
        {
            m_Tag = rootObject;
            m_IdPath = idPath;
            // A new XRefIndexInformation is built from the argument instead of keeping the
            // caller's instance.
            m_IndexInformation = new PlcLanguages.CrossReference.XRefIndexInformation(indexInformation);
        }

        public object GetService(Type serviceType)
        {
            return null;
        }

        #region IPropertyAdapter members

        event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            add { }
            remove { }
        }

        public object PropertyValue
        {
            get
            {
                // The tag's business logic is fetched under the tag service name. If it is not an
                // IBLTag or has no data type, the result is null. A member that cannot be found
                // gives an empty string instead.
                IBLTag blTag = ServiceProviderHelper.AccessService<IBusinessLogicConnector>(m_Tag).GetBusinessLogic("Siemens.Automation.DomainServices.TagService") as IBLTag;
                if (blTag == null || blTag.DataType == null)
                    return null;

                // The member is looked up in the tag's data type by id path and index information.
                // Its access parts supply the names that are combined with the path's indices
                // below.
                var element = BrowsableHelper.GetInterfaceMember(blTag.DataType.CoreObject, m_IdPath, m_IndexInformation);
                if (element == null)
                    return string.Empty;

                var accessParts = element.AccessPath.AccessParts;

                // Each access part is added with Quote.Never. The Unit and Path separators and
                // REF_CHAR decide how the parts are joined, and the first and last arguments are
                // empty strings.
                var stringBuilder = new XRefStringBuilder(string.Empty, Separator.Unit, Separator.Path, BrowsableHelper.REF_CHAR, string.Empty);
                foreach (var accessPart in BrowsableHelper.GetAccessParts(m_IdPath, m_IndexInformation, accessParts))
                {
                    stringBuilder.AddAccess(accessPart, XRefStringBuilder.Quote.Never);
                }

                return stringBuilder.ToString();
            }
            set
            {
                throw new IECPL_XRefException("AccessViolation: It is not allowed to set property value for variable tag member property adapter!");
            }
        }

        public void SetValueWithoutCommand(object value)
        {
            throw new IECPL_XRefException("AccessViolation: It is not allowed to set value without command for variable tag member property adapter!");
        }

        public TypeConverter TypeConverter { get; }

        public object TypeEditor { get; }

        public bool ReadOnly => true;

        public bool Browsable { get; }

        public bool Enable => false;

        public string PropertyName { get; }

        public object PropertyOwner { get; }

        public Type PropertyType { get; }

        #endregion
    }

    /// <summary>
    /// Browsable for one tag member. RootObject is the tag, and the member inside it is identified
    /// by m_IdPath together with m_IndexInformation.
    /// </summary>
    internal class VariableTagMemberAccessXRefBrowsable : XRefBrowsableBase, IPropertyContainer
    {
        private readonly Model.Idents.ArrayOfUInt m_IdPath;
        private readonly PlcLanguages.CrossReference.XRefIndexInformation m_IndexInformation;
        private ImageResource m_Icon;

        /// <summary>
        /// The icon resource is created on first use and then cached in m_Icon.
        /// </summary>
        private ImageResource Icon => m_Icon ?? (m_Icon = new ImageResource(typeof(Resources.Resources), "ICO_PE_Tag"));

        public VariableTagMemberAccessXRefBrowsable(ICoreObject rootObject, Model.Idents.ArrayOfUInt idPath, PlcLanguages.CrossReference.XRefIndexInformation indexInformation) : base(rootObject)
        {
            m_IndexInformation = new PlcLanguages.CrossReference.XRefIndexInformation(indexInformation);
            m_IdPath = idPath;
        }

        /// <summary>
        /// For a read-only tag, the read-only overlay is merged onto the tag icon through the icon
        /// service. If that service cannot be loaded, the result is null rather than the plain
        /// icon.
        /// </summary>
        public override ImageResource GetIcon()
        {
            if (((ICoreAttributes)RootObject.GetAttributeSet(typeof(ICoreAttributes))).IsReadOnly)
            {
                var imageService = RootObject.GetWorkingContext().DlcManager.Load("Siemens.Automation.CommonServices.IconService") as IIconService;
                var imageOverlay = new ImageResource(typeof(Automation.Basics.Icons), "ICO_PE_Overlay_BlockReadonly");
                return imageService?.Merge(imageOverlay, Icon);
            }

            return Icon;
        }

        public override string TypeName => "INTERNAL.Siemens.Welrator.Lang.CrossReference.XRefBrowsable.VariableTagMemberAccessXRefBrowsable";

        public ICoreObject Tag => RootObject;

        public Model.Idents.ArrayOfUInt IdPath => m_IdPath;

        public PlcLanguages.CrossReference.XRefIndexInformation GetIndexInformation()
        {
            return m_IndexInformation;
        }

        /// <summary>
        /// Common object id support is loaded by name from the DLC manager. A request for
        /// IPropertyContainer returns this object, which makes the Name adapter reachable. All
        /// other service types fall through to the base.
        /// </summary>
        public override object GetService(Type serviceType)
        {
            if (serviceType == typeof(ICommonObjectIdSupport))
                return (ICommonObjectIdSupport)WorkingContext.DlcManager.Load("Welrator.Lang.CrossReference.VariableTagMemberAccessXRefCommonObjectIdSupport");

            if (serviceType == typeof(IPropertyContainer))
                return this;

            return base.GetService(serviceType);
        }

        /// <summary>
        /// Exactly one relation name is accepted. Any name other than VariableTagMemberAccessParent
        /// gives null, not an empty collection.
        /// </summary>
        public override IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            if (relationNames == null || relationNames.Length == 0)
                throw new IECPL_XRefException("Didn't expect parameter relationNames to be null or empty");

            if (relationNames.Length > 1)
                throw new IECPL_XRefException("Didn't expect parameter relationNames to have more than one relation name");

            if (!relationNames[0].Equals("VariableTagMemberAccessParent"))
                return null;

            // A path with a single id denotes a direct member of the tag, so the parent returned
            // is the tag itself.
            if (m_IdPath.Count == 1)
            {
                var collection = new BrowsableCollection(BrowsableCollectionBehavior.None);
                collection.Add((IBrowsable)RootObject);
                return collection;
            }

            var parentMemberPath = m_IdPath;
            // The indices handed to GetParent come from a new XRefIndexInformation built from the
            // field. GetParent then either drops the last path level or only clears that level's
            // indices.
            var indexInformationArray = new PlcLanguages.CrossReference.XRefIndexInformation(m_IndexInformation).GetIndices();
            XRefBrowsableUtil.GetParent(ref parentMemberPath, ref indexInformationArray);
            // The parent browsable is created by the unified factory from the shortened path and
            // indices and returned as the only element.
            var parentBrowsable = UnifiedMemberAccessXRefBrowsable.CreateXRefBrowsable(RootObject, parentMemberPath, new PlcLanguages.CrossReference.XRefIndexInformation(indexInformationArray), true);
            var parentCollection = new BrowsableCollection(BrowsableCollectionBehavior.None);
            parentCollection.Add(parentBrowsable);
            return parentCollection;
        }

        /// <summary>
        /// Only the name "Name" yields an adapter, and every other name gives null. A new adapter
        /// is created on each lookup.
        /// </summary>
        public IPropertyAdapter this[string name] => name == "Name" ? new VariableTagMemberNameAdapter(RootObject, m_IdPath, m_IndexInformation) : null;

        public IList<string> Properties { get; }

        public event EventHandler ObjectChanged
        {
            add { }
            remove { }
        }
    }
}
