using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ServiceContract;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.CrossReference.XRefSupport.IndirectRelations
{
    /// <summary>
    /// Retrieves objects indirectly related by the object instantiated from method hierarchy
    /// e.g. - For FB a : go to all instance DBs.
    ///      - for DB: go to Fb that it is instance of, or from which it was generated.      
    /// </summary>
    class RelatedInstanceDBMembers : IIndirectedObjectsProvider
    {
        /// <inheritdoc/>
        public IEnumerable<IXRefHierarchyObject> GetIndirectedObjects(IXRefHierarchyObject hierarchy)
        {
            // This is an iterator, so the check runs only when enumeration starts, not when
            // GetIndirectedObjects is called.
            if (hierarchy == null)
            {
                throw new ArgumentNullException("hierarchy");
            }

            var subObject = hierarchy.GetSubObject();
            ICoreObject requestedObject = hierarchy.GetPrimaryObject();
            string type = requestedObject.GetObjectType().FullName;

            var reqObjectAttributes = requestedObject.GetAttributeSet<ICoreAttributes>();

            // Any subtype starting with "SFB" yields nothing. The check runs before the type
            // dispatch, so it applies to DBs, code blocks and UDTs alike.
            if (reqObjectAttributes.Subtype.StartsWith("SFB"))
            {
                // do not provide instance DBs for master copies of SFBs
                yield break;
            }

            RelationId? asParentIdentification;
            SPLXRefObjectType objectType;

            // Relation and result type by kind: an instance DB follows IsGeneratedFrom to FB
            // members, and a master DB follows GeneratedFromMaster to FC members. Code blocks and
            // UDTs follow GeneratedByThis to DB members. Every other DB type or object type yields
            // nothing.
            if (type.Equals(DataBlockData.FullName) || type.Equals(TechnologicalDataBlockData.FullName))
            {
                IGeneralDataBlockSourceData requestedDataBlock = requestedObject.GetAttributeSet<IGeneralDataBlockSourceData>();

                // for instance DBs and technology DBs
                if (requestedDataBlock.Type == DatablockType.InstanceDB)
                {
                    asParentIdentification = DataBlockData.IsGeneratedFrom;
                    objectType = SPLXRefObjectType.iecpl_s7_fb_member;
                }
                // for master ST DBs and Technology DBs
                else if (requestedDataBlock.Type == DatablockType.MasterDB)
                {
                    asParentIdentification = DataBlockData.GeneratedFromMaster;
                    objectType = SPLXRefObjectType.iecpl_s7_fc_member;
                }
                else
                {
                    yield break;
                }
            }
            else if (type.Equals(CodeBlockData.FullName))
            {
                // in case: this FB does generete a InstanceDB, then go to this InstanceDB
                asParentIdentification = CodeBlockData.GeneratedByThis;
                objectType = SPLXRefObjectType.iecpl_s7_db_member;
            }
            else if (type.Equals(UserTypeData.FullName))
            {
                asParentIdentification = UserTypeData.GeneratedByThis;
                objectType = SPLXRefObjectType.iecpl_s7_db_member;
            }
            else
            {
                yield break;
            }

            // Value is always set here, because every branch that leaves it unassigned exits with
            // yield break.
            var relatedObjects = requestedObject.TryGetLinkedObjects(asParentIdentification.Value);

            // A null result is treated as no related objects.
            if (relatedObjects == null)
            {
                yield break;
            }

            foreach (ICoreObject relatedObj in relatedObjects)
            {
                // Each related object keeps the requested subobject and filter data, so the same
                // member is addressed in the related object. The target comes from the related
                // object itself.
                yield return new PlainHierarchyObject(
                    objectType,
                    relatedObj.GetTarget(),
                    relatedObj,
                    subObject,
                    Binary.Empty,
                    Binary.Empty,
                    hierarchy.GetFilterData());
            }
        }
    }
}
