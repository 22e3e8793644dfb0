// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.XRef.ExtensionContract.DataSource.
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Automation.XRef.ExtensionContract.DataSource
{
    /// <summary>The write interface of the XRef store.</summary>
    public interface IXRefDataCollector
    {
        bool RecreateInProgress { get; }
        void AddReference(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referencedObject, ReferenceInfo referenceInfo);
        void RemoveReference(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referencedObject, XRefRelationType relationType);
        void RemoveReferencesOfSourceObjectWithLocation(IXRefHierarchyObject sourceObject);
        void RemoveReferencesOfParentSourceObject(IBrowsable sourceObject);
        void RemoveObject(IXRefHierarchyObject hierarchyObject);
        void RemoveObject(IBrowsable browsable);
        void AddAddress(IBrowsable browsable, AddressData address);
        void RemoveAllAddresses(IBrowsable browsable);
    }

    /// <summary>One row of the XRef store: a source location references an object.</summary>
    public sealed class XRefRow
    {
        public XRefRow(IXRefHierarchyObject source, IXRefHierarchyObject reference, ReferenceInfo referenceInfo)
        {
            Source = source;
            Reference = reference;
            ReferenceInfo = referenceInfo;
        }

        public IXRefHierarchyObject Source { get; }
        public IXRefHierarchyObject Reference { get; }
        public ReferenceInfo ReferenceInfo { get; }

        public bool Matches(IXRefHierarchyObject source, IXRefHierarchyObject reference, ReferenceInfo referenceInfo) =>
            Source.Equals(source) && Reference.Equals(reference) && Equals(ReferenceInfo, referenceInfo);

        public override string ToString() => Source + " -> " + Reference + " (" + ReferenceInfo + ")";
    }

    /// <summary>
    /// The stand-in's XRef store: rows and addresses in memory, added and removed by value (object type, scope, primary object,
    /// sub-object, locations and filter data of both sides; the relation of the row).
    /// </summary>
    [ExportDlc(DlcIds.Platform.XRef.XRefDataCollector)]
    public class XRefDataCollector : IXRefDataCollector
    {
        private readonly List<XRefRow> m_Rows = new List<XRefRow>();
        private readonly Dictionary<IBrowsable, List<AddressData>> m_Addresses = new Dictionary<IBrowsable, List<AddressData>>();

        /// <summary>The rows in the order they were added.</summary>
        public IReadOnlyList<XRefRow> Rows => m_Rows.ToList();

        /// <summary>The addresses per object.</summary>
        public IReadOnlyDictionary<IBrowsable, IReadOnlyList<AddressData>> Addresses =>
            m_Addresses.ToDictionary(a => a.Key, a => (IReadOnlyList<AddressData>)a.Value.ToList());

        public bool RecreateInProgress { get; set; }

        /// <summary>Adds a row unless an equal row is there.</summary>
        public void AddReference(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referencedObject, ReferenceInfo referenceInfo)
        {
            if (!m_Rows.Any(r => r.Matches(sourceObject, referencedObject, referenceInfo)))
                m_Rows.Add(new XRefRow(sourceObject, referencedObject, referenceInfo));
        }

        public void RemoveReference(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referencedObject, XRefRelationType relationType) =>
            m_Rows.RemoveAll(r => r.Source.Equals(sourceObject) && r.Reference.Equals(referencedObject) && r.ReferenceInfo.Relation == relationType);

        public void RemoveReferencesOfSourceObjectWithLocation(IXRefHierarchyObject sourceObject) =>
            m_Rows.RemoveAll(r => r.Source.Equals(sourceObject));

        public void RemoveReferencesOfParentSourceObject(IBrowsable sourceObject) =>
            m_Rows.RemoveAll(r => Equals(r.Source.GetPrimaryObject(), sourceObject));

        public void RemoveObject(IXRefHierarchyObject hierarchyObject) =>
            m_Rows.RemoveAll(r => r.Source.Equals(hierarchyObject) || r.Reference.Equals(hierarchyObject));

        public void RemoveObject(IBrowsable browsable)
        {
            m_Rows.RemoveAll(r => Equals(r.Source.GetPrimaryObject(), browsable) || Equals(r.Reference.GetPrimaryObject(), browsable));
            m_Addresses.Remove(browsable);
        }

        public void AddAddress(IBrowsable browsable, AddressData address)
        {
            if (!m_Addresses.TryGetValue(browsable, out var addresses))
                m_Addresses[browsable] = addresses = new List<AddressData>();
            if (!addresses.Contains(address))
                addresses.Add(address);
        }

        public void RemoveAllAddresses(IBrowsable browsable) => m_Addresses.Remove(browsable);
    }
}
