namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    using System;
    using Siemens.Automation.XRef.Data;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface.InterfaceModelHelper;
    using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    /// <summary>
    /// Front door into the data source: each call goes to the data source of the working context of the source object.
    /// </summary>
    public static class XRefDataSourceServiceCoordinator
    {
        /// <summary>
        /// Adds a link.
        /// </summary>
        public static void AddLocation(
            XrefSourceObjectDescription sourceDescription,
            XrefObjectDescription referenceDescription,
            XRefRelationType relationType,
            UsageKind usageKind,
            XRefUpdateContext updateContext = XRefUpdateContext.UndoRedo)
        {
            GetDataSource(sourceDescription).AddLocation(sourceDescription, referenceDescription, relationType, usageKind, updateContext);
        }

        /// <summary>
        /// Deletes a link.
        /// </summary>
        public static void DeleteLocation(
            XrefSourceObjectDescription sourceDescription,
            XrefObjectDescription referenceDescription,
            XRefRelationType relationType,
            UsageKind usageKind,
            XRefUpdateContext updateContext = XRefUpdateContext.UndoRedo)
        {
            GetDataSource(sourceDescription).DeleteLocation(sourceDescription, referenceDescription, relationType, usageKind, updateContext);
        }

        /// <summary>
        /// Deletes all outgoing links of a source location.
        /// </summary>
        public static void DeleteSourceEntryWithLocation(
            XrefSourceObjectDescription sourceDescription,
            XRefObjectType referenceXRefObjectType,
            XRefUpdateContext updateContext)
        {
            GetDataSource(sourceDescription).DeleteSourceEntryWithLocation(sourceDescription, referenceXRefObjectType, updateContext);
        }

        /// <summary>
        /// Adds a link again; with <paramref name="deleteBeforeAdd"/> the link is deleted first.
        /// </summary>
        public static void ReaddLocation(
            XrefSourceObjectDescription sourceDescription,
            XrefObjectDescription referenceDescription,
            XRefRelationType relationType,
            UsageKind usageKind,
            bool deleteBeforeAdd,
            XRefUpdateContext updateContext)
        {
            IIECPL_XRefDataSourceService dataSource = GetDataSource(sourceDescription);
            if (deleteBeforeAdd)
            {
                dataSource.DeleteLocation(sourceDescription, referenceDescription, relationType, usageKind, updateContext);
            }

            dataSource.AddLocation(sourceDescription, referenceDescription, relationType, usageKind, updateContext);
        }

        /// <summary>
        /// The interface member with the given UID of the block the ident manager belongs to, or null.
        /// </summary>
        public static IMember LookupInterfaceMemberByUid(IIdentManager identManager, uint uid)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }

            return InterfaceModelHelper.LookupInterfaceMemberByUid(identManager.ExternalContext.ContextObject, uid);
        }

        private static IIECPL_XRefDataSourceService GetDataSource(XrefSourceObjectDescription sourceDescription)
        {
            if (sourceDescription == null)
            {
                throw new ArgumentNullException("sourceDescription");
            }

            return IecplXRefSupportUtil.LoadXRefDataSourceService(sourceDescription.CoreObject);
        }
    }
}
