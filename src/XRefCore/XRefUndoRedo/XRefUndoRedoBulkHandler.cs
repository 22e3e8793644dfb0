/*
 * Rebuilds cross-reference entries for one source object during undo and redo. It works either
 * from the idents its ident manager holds locally or from the blocks its interface uses. Each
 * ident is sent by its runtime interface to a factory, which builds the reference description once
 * and returns an InsertDelegate closure. That closure builds the per-location source description
 * and calls XRefDataSourceServiceCoordinator.ReaddLocation with XRefUpdateContext.UndoRedo.
 * FillUsages and FillUsagesByInterface drive these closures and return how many times they invoked
 * one. DeleteXRefLocationsByIdent removes the entries for one ident's locations against a given
 * reference type.
 */
namespace Siemens.Welrator.Lang.CrossReference.XRefUndoRedo
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.XRef.Data;
    using Siemens.Welrator.Lang.CrossReference.Utilities;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Model.Idents;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface.InterfaceModelHelper;
    using Siemens.Welrator.PlcLanguages.CrossReference;
    using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
    using Siemens.Welrator.PlcLanguages.CrossReference.USYS;
    using Siemens.Welrator.PlcLanguages.CrossReference.USYS.TagInstanceXRef;
    using Siemens.Welrator.PlcLanguages.CrossReference.USYS.XrefModel;
    using Siemens.Welrator.PlcLanguages.CrossReference.USYS.XrefModelProvider;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    /// <summary>
    /// Holds no fields, so one instance can serve any number of source objects. The public and
    /// internal instance methods only resolve the source object type and hand off to the static
    /// factories below.
    /// </summary>
    internal sealed class XRefUndoRedoBulkHandler
    {
        /// <summary>
        /// Returns the number of non-hidden locations handed to insert delegates across every local
        /// ident. An object with IsTRef set returns 0 before any ident manager lookup. A missing
        /// ident manager throws ArgumentException instead of returning 0.
        /// </summary>
        internal int FillUsages(ICoreObject sourceObject, XrefModelChangeSynchronizeTypes synchronizeTypes)
        {
            if (sourceObject.IsTRef)
            {
                return 0;
            }

            IIdentManager identManager = IdentManagerUtilities.GetIdentManagerFor(sourceObject);
            if (identManager == null)
            {
                throw new ArgumentException("Couldn't retrieve ident manager for given source object '" + sourceObject + "'");
            }

            // Resolved once, before registration, and reused for every ident visited in the loop
            // below.
            XRefObjectType sourceObjectType = IecplXRefSupportUtil.GetSupportedXRefObjectType((IBrowsable)sourceObject);

            int count = 0;
            // The ident enumeration and every insert run inside this disposable registration. If
            // the loop were moved after the using block, it would run after the registration has
            // been disposed.
            using (identManager.Register(IdentManagerRegisterMode.LoadRelevantBlocks))
            {
                // Only idents found with IdentSearchMode.OnlyLocal are visited. Each one adds its
                // own count, which is 0 for idents that fail validation or have no matching
                // factory.
                IEnumerable<IIdent> localIdents = identManager.GetIdentsByType(typeof(IIdent), true, IdentSearchMode.OnlyLocal);
                foreach (IIdent ident in localIdents)
                {
                    count += AddXRefLocationsByIdent(sourceObject, sourceObjectType, ident, synchronizeTypes);
                }
            }

            return count;
        }

        /// <summary>
        /// Returns the number of accepted interface usages, not locations: each accepted XRefUsage
        /// causes exactly one insert with a synthetic location. A null enumeration returns 0. When
        /// filteredExternal is given, only usages whose ReferencedBlock compares equal to it with
        /// the != operator are processed.
        /// </summary>
        public int FillUsagesByInterface(ICoreObject sourceObject, XrefModelChangeSynchronizeTypes synchronizeTypes, ICoreObject filteredExternal = null)
        {
            IEnumerable<XRefUsage> referencedUserTypes = InterfaceModelHelper.EnumerateBlocksUsedInBlockInterfaceForXRef(sourceObject);

            if (referencedUserTypes == null)
            {
                return 0;
            }

            var sourceObjectType = IecplXRefSupportUtil.GetSupportedXRefObjectType((IBrowsable)sourceObject);

            // Computed once for all usages. It is true when synchronizeTypes shares at least one
            // bit with SourceAndReferencedObjects. If synchronizeTypes holds only bits outside
            // that mask, the AND is 0 and every insert gets false.
            bool deleteBeforeAdd = (synchronizeTypes & XrefModelChangeSynchronizeTypes.SourceAndReferencedObjects) > 0;

            // When this attribute set is null, the data block type checks below are skipped, and
            // every surviving usage goes to GetDelegateForMfbUdt.
            var attr = (IGeneralDataBlockSourceData)sourceObject.GetAttributeSet(typeof(IGeneralDataBlockSourceData), false);

            var count = 0;
            foreach (var referenced in referencedUserTypes)
            {
                // Usages whose referenced block is neither UserTypeData nor CodeBlockData are
                // skipped and not counted.
                if (!referenced.ReferencedBlock.IsTypeOf(typeof(UserTypeData)) && !referenced.ReferencedBlock.IsTypeOf(typeof(CodeBlockData)))
                {
                    continue;
                }

                if (filteredExternal != null && referenced.ReferencedBlock != filteredExternal)
                {
                    continue;
                }

                // Hidden members are skipped before any delegate is built, matching the XRefHidden
                // filtering used for ident locations.
                if (referenced.IsHiddenMember)
                {
                    continue;
                }

                InsertDelegate insertDelegate = null;
                // Routing by data block type works as follows. For an ArrayDB, the member named
                // THIS uses the ArrDb delegate and every other member falls through to the Mfb
                // delegate. A MultiInstanceDB goes straight to the Mfb delegate. Any other data
                // block type skips the usage without counting it.
                if (attr != null)
                {
                    if (attr.Type == DatablockType.ArrayDB)
                    {
                        // string.Equals with one argument is an ordinal, case-sensitive
                        // comparison, so a member named "this" does not match.
                        if (referenced.MemberName.Equals("THIS"))
                        {
                            insertDelegate = GetDelegateForArrDbOfUdt(sourceObject, referenced);
                        }
                    }
                    else if (attr.Type != DatablockType.MultiInstanceDB)
                    {
                        continue;
                    }
                }

                if (insertDelegate == null)
                {
                    // Reached when there is no attribute set, for ArrayDB members other than THIS,
                    // and for MultiInstanceDB sources.
                    insertDelegate = GetDelegateForMfbUdt(sourceObject, sourceObjectType, referenced);
                }

                // The synthetic location takes its access kind from the usage and its order number
                // from the last id of the member path. Its remaining constructor arguments are the
                // constants 0, empty string, 0, 0 and false.
                var orderNr = (int)(referenced.MemberID).LastId;
                insertDelegate(new IIdentXRefLocation(referenced.AccessKind, 0, "", 0, 0, orderNr, false), deleteBeforeAdd);
                ++count;
            }

            return count;
        }

        /// <summary>
        /// Resolves the XRef object type of the source object on each call, then uses the static
        /// overload. Callers handling many idents for one object can pass through FillUsages
        /// instead, which resolves the type once.
        /// </summary>
        public int AddXRefLocationsByIdent(ICoreObject sourceObject, IIdent ident, XrefModelChangeSynchronizeTypes synchronizeTypes)
        {
            XRefObjectType sourceObjectType = IecplXRefSupportUtil.GetSupportedXRefObjectType((IBrowsable)sourceObject);

            return AddXRefLocationsByIdent(sourceObject, sourceObjectType, ident, synchronizeTypes);
        }

        /// <summary>
        /// Returns 0 without inserting when the ident fails
        /// XRefIdentValidationHelper.HasValidXRefInformation or when GetInsertDelegate finds no
        /// factory for its kind. Some factories also return null after their own validation, with
        /// the same result. Otherwise it returns the count of non-hidden locations passed to the
        /// delegate.
        /// </summary>
        private static int AddXRefLocationsByIdent(ICoreObject sourceObject, XRefObjectType sourceObjectType, IIdent ident, XrefModelChangeSynchronizeTypes synchronizeTypes)
        {
            // for test cases with incomplete identmanager: the number of xref locations might be greater than the number of real usages.
            // we need to check for enough interface data being available to do an XRef update without throwing
            if (!XRefIdentValidationHelper.HasValidXRefInformation(ident))
            {
                return 0;
            }

            InsertDelegate insertDelegate = GetInsertDelegate(sourceObject, sourceObjectType, ident);

            if (insertDelegate == null)
            {
                return 0;
            }

            var count = 0;
            // ToList iterates a separate list, so changes made to ident.XRefLocations while
            // ReaddLocation runs cannot break this loop.
            foreach (var xRefLoc in ident.XRefLocations.ToList())
            {
                // Hidden locations are neither inserted nor counted.
                if (xRefLoc.XRefHidden)
                {
                    continue;
                }

                // The recreate flag uses the same mask test as FillUsagesByInterface. It is the
                // same for every location of the ident because it depends only on
                // synchronizeTypes.
                insertDelegate(xRefLoc, (synchronizeTypes & XrefModelChangeSynchronizeTypes.SourceAndReferencedObjects) > 0);
                // Counted once the delegate returns, even when a closure returns early without
                // writing anything, for example after a failed interface member lookup.
                ++count;
            }

            return count;
        }

        /// <summary>
        /// For each non-hidden location, removes the source entry paired with referenceType. The
        /// location UID is first looked up as an interface member. On a hit, the source description
        /// carries that member's UID path and indices, with its type resolved from the path. On a
        /// miss, it describes the whole source object. Unlike the insert closures, this method does
        /// not branch on NetID.
        /// </summary>
        internal void DeleteXRefLocationsByIdent(ICoreObject sourceObject, IIdent ident, XRefObjectType referenceType)
        {
            foreach (var xRefLoc in ident.XRefLocations.ToList())
            {
                if (xRefLoc.XRefHidden)
                {
                    continue;
                }

                XrefSourceObjectDescription sourceDescription;
                ArrayOfUInt sourceMemberUids = null;
                // The UID is cast to uint before the lookup. A null result selects the
                // whole-object description in the else branch below.
                IMember memberInterfaceInformation = XRefDataSourceServiceCoordinator.LookupInterfaceMemberByUid(ident.IdentManager, (uint)xRefLoc.UID);

                if (memberInterfaceInformation != null)
                {
                    sourceMemberUids = new ArrayOfUInt(memberInterfaceInformation.MemberID.IdPathArray);
                    // Stays null when the member id has no indices, and XRefIndexInformation is
                    // then built from null. The global and local constant closures instead use the
                    // parameterless constructor in that case.
                    int[][] indices = null;
                    if (memberInterfaceInformation.MemberID.HasIndices)
                    {
                        indices = memberInterfaceInformation.MemberID.IndicesArray;
                    }

                    XRefIndexInformation indexInformation = new XRefIndexInformation(indices);

                    sourceDescription = new XrefSourceObjectDescription(
                        IecplXRefSupportUtil.GetSupportedXRefObjectType(sourceObject as IBrowsable, sourceMemberUids),
                        sourceObject,
                        sourceMemberUids,
                        indexInformation,
                        xRefLoc);
                }
                else
                {
                    sourceDescription = new XrefSourceObjectDescription(
                        IecplXRefSupportUtil.GetSupportedXRefObjectType((IBrowsable)sourceObject),
                        sourceObject,
                        xRefLoc);
                }

                XRefDataSourceServiceCoordinator.DeleteSourceEntryWithLocation(sourceDescription, referenceType, XRefUpdateContext.UndoRedo);
            }
        }

        /// <summary>
        /// Returns the first factory whose interface the ident implements, so the order of these
        /// checks decides the result when an ident implements several of them. For example, an
        /// ident that is both ICodeBlockOperand and IDataTypeBlock is handled as a code block
        /// operand. Returns null for any ident matching none of the listed interfaces.
        /// </summary>
        private static InsertDelegate GetInsertDelegate(
            ICoreObject sourceObject,
            XRefObjectType sourceObjectType,
            IIdent ident)
        {
            ICodeBlockOperand codeBlockOp = ident as ICodeBlockOperand;
            if (codeBlockOp != null)
            {
                return GetDelegateForCodeBlockOperand(sourceObject, sourceObjectType, codeBlockOp);
            }

            IDataTypeBlock dataTypeBlock = ident as IDataTypeBlock;
            if (dataTypeBlock != null)
            {
                return GetDelegateForDataTypeBlock(sourceObject, sourceObjectType, dataTypeBlock);
            }

            IGlobalConstant globalConst = ident as IGlobalConstant;
            if (globalConst != null)
            {
                return GetDelegateForGlobalConst(sourceObject, sourceObjectType, globalConst);
            }

            IAufDBBlock dataBlock = ident as IAufDBBlock;
            if (dataBlock != null)
            {
                return GetDelegateForAufDBBlock(sourceObject, sourceObjectType, dataBlock);
            }

            ILabel label = ident as ILabel;
            if (label != null)
            {
                return GetDelegateForLabel(sourceObject, sourceObjectType, label);
            }

            // Structured tag accesses are excluded here even if they implement ISimpleAccess. This
            // way they reach GetDelegateForStructuredTag further down instead of being recorded as
            // whole-tag accesses.
            ISimpleAccess simpleAccess = ident as ISimpleAccess;
            if (simpleAccess != null && !(simpleAccess is IStructuredTagAccess))
            {
                return GetDelegateForSimpleAccess(sourceObject, sourceObjectType, simpleAccess);
            }

            IGlobalAccess globalAccess = ident as IGlobalAccess;
            if (globalAccess != null)
            {
                return GetDelegateForGlobalAccess(sourceObject, sourceObjectType, globalAccess);
            }

            IInterfaceAccess interfaceAccess = ident as IInterfaceAccess;
            if (interfaceAccess != null)
            {
                return GetDelegateForInterfaceAccess(sourceObject, sourceObjectType, interfaceAccess);
            }

            IStructuredTagAccess structuredTagAccess = ident as IStructuredTagAccess;
            if (structuredTagAccess != null)
            {
                return GetDelegateForStructuredTag(sourceObject, sourceObjectType, structuredTagAccess);
            }

            ILocalConstant localConstant = ident as ILocalConstant;
            if (localConstant != null)
            {
                return GetDelegateForLocalConst(sourceObject, sourceObjectType, localConstant);
            }

            IInstructionInternal instruction = ident as IInstructionInternal;
            if (instruction != null)
            {
                return GetDelegateForInstruction(sourceObject, sourceObjectType, instruction);
            }

            // other idents such as jump instructions (goto statements) shall not be handled here as they are not subject to XRef.
            return null;
        }

        /// <summary>
        /// Every location of an instruction points at the linked library proxy, described as
        /// BlockInstruction with the instruction's RefId. This factory is the only one whose
        /// closure deletes before re-adding.
        /// </summary>
        private static InsertDelegate GetDelegateForInstruction(ICoreObject sourceObject, XRefObjectType sourceObjectType, IInstructionInternal instruction)
        {
            XRefObjectType referenceType;
            referenceType = SPLXRefObjectType.BlockInstruction;

            var instructionBlock = instruction.GetLinkedLibraryProxy();

            XrefObjectDescription referenceDescription = new XrefObjectDescription(referenceType, instructionBlock, instruction.RefId);

            return new InsertDelegate(
                (xrefLoc, recreateDatabase) =>
                {
                    XrefSourceObjectDescription sourceDescription = new XrefSourceObjectDescription(
                        sourceObjectType,
                        sourceObject,
                        xrefLoc);

                    // Deleting the existing entry for this source location and reference type
                    // first means the ReaddLocation below writes the entry fresh rather than
                    // leaving an older entry for the same location.
                    XRefDataSourceServiceCoordinator.DeleteSourceEntryWithLocation(sourceDescription, referenceType, XRefUpdateContext.UndoRedo);

                    // The usage kind comes from each location's own access kind, so reads and
                    // writes of the same instruction can be recorded differently.
                    var usage = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLoc.AccessKind);
                    XRefDataSourceServiceCoordinator.ReaddLocation(sourceDescription, referenceDescription, XRefRelationType.Plain, usage, recreateDatabase, XRefUpdateContext.UndoRedo);
                });
        }

        /// <summary>
        /// The reference is the block returned by GetBlock, with its type resolved from that block.
        /// This description is built once and shared by every location of the ident.
        /// </summary>
        private static InsertDelegate GetDelegateForDataTypeBlock(
            ICoreObject sourceObject,
            XRefObjectType sourceObjectType,
            IDataTypeBlock dataTypeBlock)
        {
            ICoreObject block = dataTypeBlock.GetBlock();
            var referenceType = IecplXRefSupportUtil.GetSupportedXRefObjectType(block as IBrowsable);
            var referenceDescription = new XrefObjectDescription(referenceType, block);
            return new InsertDelegate(
                (xrefLoc, recreateDatabase) =>
                {
                    XrefSourceObjectDescription sourceDescription = new XrefSourceObjectDescription(
                        sourceObjectType,
                        sourceObject,
                        xrefLoc);
                    var usage = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLoc.AccessKind);
                    XRefDataSourceServiceCoordinator.ReaddLocation(sourceDescription, referenceDescription, XRefRelationType.Plain, usage, recreateDatabase, XRefUpdateContext.UndoRedo);
                });
        }

        /// <summary>
        /// Every location points at the constant's TagRef as VariableReferenceAccess. In the
        /// closure, a NetID of 0 means the source is an interface member. That member is looked up
        /// by the location UID, and if it cannot be found the closure returns without writing.
        /// </summary>
        private static InsertDelegate GetDelegateForGlobalConst(
            ICoreObject sourceObject,
            XRefObjectType sourceObjectType,
            IGlobalConstant globalConst)
        {
            SPLXRefObjectType referenceType = SPLXRefObjectType.VariableReferenceAccess;
            var block = globalConst.TagRef;

            XrefObjectDescription referenceDescription = new XrefObjectDescription(referenceType, block);

            return new InsertDelegate(
            (xrefLoc, recreateDatabase) =>
            {
                ArrayOfUInt sourceMemberUids = null;
                XRefIndexInformation indexInformation;
                XRefObjectType sourceType;

                if (xrefLoc.NetID == 0)
                {
                    // if netwwork id == 0, then source is an interface member
                    IMember sourceInterfaceInfo = XRefDataSourceServiceCoordinator.LookupInterfaceMemberByUid(globalConst.IdentManager, (uint)xrefLoc.UID);

                    if (sourceInterfaceInfo == null)
                    {
                        // can't recover source information
                        return;
                    }

                    // The member's UID path and, when present, its indices narrow the source to
                    // that interface member.
                    sourceMemberUids = new ArrayOfUInt(sourceInterfaceInfo.MemberID.IdPathArray);
                    if (sourceInterfaceInfo.MemberID.HasIndices)
                    {
                        indexInformation = new XRefIndexInformation(sourceInterfaceInfo.MemberID.IndicesArray);
                    }
                    else
                    {
                        indexInformation = new XRefIndexInformation();
                    }

                    // Resolved from the source object together with the member path. The Interface
                    // check below depends on this result.
                    sourceType = IecplXRefSupportUtil.GetSupportedXRefObjectType(sourceObject as IBrowsable, sourceMemberUids);
                }
                else
                {
                    // otherwise source is a network
                    sourceType = sourceObjectType;
                    // Network sources leave sourceMemberUids null and use empty index information.
                    indexInformation = new XRefIndexInformation();
                }

                XrefSourceObjectDescription sourceDescription = new XrefSourceObjectDescription(
                    sourceType,
                    sourceObject,
                    sourceMemberUids,
                    indexInformation,
                    xrefLoc);

                // source information as "stored member - usage kind". Reference type is VariableReferenceAccess.
                var usage = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLoc.AccessKind);

                // Add a source entry into each interface specific reference.
                XRefDataSourceServiceCoordinator.ReaddLocation(sourceDescription, referenceDescription, XRefRelationType.Plain, usage, recreateDatabase, XRefUpdateContext.UndoRedo);

                // Worked trace: NetID 0 with a member path that resolves to Interface writes two
                // entries. The first uses type Interface and the second uses sourceObjectType,
                // both with the same member UIDs and indices. With a nonzero NetID, sourceType
                // equals sourceObjectType, so the second call happens only if sourceObjectType is
                // itself Interface.
                if (sourceType == SPLXRefObjectType.Interface)
                {
                    // if type of source is interface, then there is no representation for the block as such  - hence we need
                    // to add a corresponding reference to the backing block as source
                    XRefDataSourceServiceCoordinator.ReaddLocation(
                        new XrefSourceObjectDescription(
                            sourceObjectType,
                            sourceObject,
                            sourceMemberUids,
                            indexInformation,
                            xrefLoc),
                        referenceDescription,
                        XRefRelationType.Plain,
                        usage,
                        recreateDatabase,
                        XRefUpdateContext.UndoRedo);
                }
            });
        }

        /// <summary>
        /// Resolves everything inside the closure, including the referenced member, so each call
        /// reads the constant's current member. Source handling matches the global constant
        /// closure, except that the member-derived source type uses the member's own block instead
        /// of sourceObject. The reference is the constant's member, as Interface type on that
        /// member's block.
        /// </summary>
        private static InsertDelegate GetDelegateForLocalConst(
            ICoreObject sourceObject,
            XRefObjectType sourceObjectType,
            ILocalConstant localConstant)
        {
            return new InsertDelegate(
                (xrefLoc, recreateDatabase) =>
                {
                    ArrayOfUInt sourceMemberUids = null;
                    XRefIndexInformation indexInformation;
                    XRefObjectType sourceType;

                    if (xrefLoc.NetID == 0)
                    {
                        // if netwwork id == 0, then source is an interface member
                        IMember sourceInterfaceInfo = XRefDataSourceServiceCoordinator.LookupInterfaceMemberByUid(localConstant.IdentManager, (uint)xrefLoc.UID);

                        if (sourceInterfaceInfo == null)
                        {
                            // can't recover source information
                            return;
                        }

                        sourceMemberUids = new ArrayOfUInt(sourceInterfaceInfo.MemberID.IdPathArray);
                        if (sourceInterfaceInfo.MemberID.HasIndices)
                        {
                            indexInformation = new XRefIndexInformation(sourceInterfaceInfo.MemberID.IndicesArray);
                        }
                        else
                        {
                            indexInformation = new XRefIndexInformation();
                        }

                        // This resolves the type from the block that holds the looked-up member,
                        // not from sourceObject as the global constant closure does.
                        sourceType = IecplXRefSupportUtil.GetSupportedXRefObjectType(sourceInterfaceInfo.MemberView.Block as IBrowsable, sourceMemberUids);
                    }
                    else
                    {
                        // otherwise source is a network
                        sourceType = sourceObjectType;
                        indexInformation = new XRefIndexInformation();
                    }

                    XrefSourceObjectDescription sourceDescription = new XrefSourceObjectDescription(
                        sourceType,
                        sourceObject,
                        sourceMemberUids,
                        indexInformation,
                        xrefLoc);

                    // A constant with no member ends the call without writing, even though the
                    // source description above has already been built.
                    IMember member = localConstant.GetMember();
                    if (member == null)
                    {
                        return;
                    }

                    SPLXRefObjectType referenceType = SPLXRefObjectType.Interface;
                    ArrayOfUInt referenceMemberUids = new ArrayOfUInt(member.MemberID.IdPathArray);
                    XrefObjectDescription referenceDescription = new XrefObjectDescription(referenceType, member.MemberView.Block, referenceMemberUids);
                    var usage = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLoc.AccessKind);

                    // Add a source entry into each interface specific reference.
                    XRefDataSourceServiceCoordinator.ReaddLocation(sourceDescription, referenceDescription, XRefRelationType.Plain, usage, recreateDatabase, XRefUpdateContext.UndoRedo);
                });
        }

        /// <summary>
        /// The reference block is the source object itself, narrowed by the access's id path and
        /// Simple index information. Its type is resolved from that block and path. Returns null
        /// when validation fails, so AddXRefLocationsByIdent then inserts and counts nothing for
        /// this ident.
        /// </summary>
        private static InsertDelegate GetDelegateForInterfaceAccess(
            ICoreObject sourceObject,
            XRefObjectType sourceObjectType,
            IInterfaceAccess interfaceAccess)
        {
            // for test cases with incompleate identmanager: the number of xref locations might be greater than the number of real usages.
            // we have to check for enough interface data availables for doing an XRef update without throwing
            if (!XRefIdentValidationHelper.HasValidXRefInformation(interfaceAccess))
            {
                return null;
            }

            ICoreObject referenceBlock = sourceObject;
            ArrayOfUInt memberUids = new ArrayOfUInt(interfaceAccess.IdPath);
            XRefIndexInformation indexInformation = XRefIndexInformationHelper.GetXRefIndexInformation(interfaceAccess, InterfaceAccessType.Simple);
            XRefObjectType referenceType = IecplXRefSupportUtil.GetSupportedXRefObjectType(
                referenceBlock as IBrowsable,
                memberUids);

            XrefObjectDescription referenceDescription = new XrefObjectDescription(referenceType, referenceBlock, memberUids, indexInformation);
            return new InsertDelegate(
                (xrefLoc, recreateDatabase) =>
                {
                    XrefSourceObjectDescription sourceDescription = new XrefSourceObjectDescription(
                        sourceObjectType,
                        sourceObject,
                        xrefLoc);
                    var usage = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLoc.AccessKind);
                    XRefDataSourceServiceCoordinator.ReaddLocation(sourceDescription, referenceDescription, XRefRelationType.Plain, usage, recreateDatabase, XRefUpdateContext.UndoRedo);
                });
        }

        /// <summary>
        /// The source description is built once with type ArrayDB and no location. The closure
        /// ignores both the location and its access kind, so every call writes the same
        /// ArrayDB-to-UserDataTypeInstance TypeReference entry with DefaultUsageKind.
        /// </summary>
        private static InsertDelegate GetDelegateForArrDbOfUdt(
            ICoreObject sourceObject,
            XRefUsage xrefUsage)
        {
            SPLXRefObjectType sourceType = SPLXRefObjectType.ArrayDB;
            XrefSourceObjectDescription sourceDescription = new XrefSourceObjectDescription(
                sourceType,
                sourceObject,
                (IIdentXRefLocation?)null);

            SPLXRefObjectType referenceType = SPLXRefObjectType.UserDataTypeInstance;
            XrefObjectDescription referenceDescription = new XrefObjectDescription(referenceType, xrefUsage.ReferencedBlock);

            return new InsertDelegate(
                (xrefLoc, recreateDatabase) =>
                {
                    XRefDataSourceServiceCoordinator.ReaddLocation(sourceDescription, referenceDescription, XRefRelationType.TypeReference, XRefIdentValidationHelper.DefaultUsageKind, recreateDatabase, XRefUpdateContext.UndoRedo);
                });
        }

        /// <summary>
        /// The reference is normally the referenced block with its own resolved type. When that
        /// block has a linked instruction type, it is replaced by the linked object described as
        /// BlockInstruction. A NetID of 0 makes the source the interface member from
        /// xrefUsage.MemberID, with a TypeReference relation. Any other NetID uses the whole source
        /// object with a Plain relation.
        /// </summary>
        private static InsertDelegate GetDelegateForMfbUdt(
            ICoreObject sourceObject,
            XRefObjectType sourceObjectType,
            XRefUsage xrefUsage)
        {
            ICoreObject referencedBlock = xrefUsage.ReferencedBlock;
            XRefObjectType refObjType = IecplXRefSupportUtil.GetSupportedXRefObjectType(referencedBlock as IBrowsable);
            XrefObjectDescription referenceDescription = new XrefObjectDescription(refObjType, referencedBlock);

            if (IecplXRefSupportUtil.HasLinkedInstructionType(referencedBlock))
            {
                var linkedObject = referencedBlock.GetLinkedObject(CoreObject.IsDerivedFrom);

                referenceDescription = new XrefObjectDescription(SPLXRefObjectType.BlockInstruction, linkedObject);
            }

            // Taken from the XRefUsage, not from each location, so the location's AccessKind is
            // not used here. FillUsagesByInterface builds its synthetic locations from the same
            // access kind anyway.
            var usage = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefUsage.AccessKind);

            return new InsertDelegate(
                (xrefLoc, recreateDatabase) =>
                {
                    XRefRelationType relationType;
                    XRefObjectType sourceType;

                    ArrayOfUInt sourceMemberUids = null;
                    if (xrefLoc.NetID == 0)
                    {
                        relationType = XRefRelationType.TypeReference;
                        // The member path comes from the captured usage, not from the location
                        // UID, so no lookup can fail and this branch never returns early.
                        sourceMemberUids = new ArrayOfUInt(xrefUsage.MemberID.IdPathArray);
                        sourceType = IecplXRefSupportUtil.GetSupportedXRefObjectType(sourceObject as IBrowsable, sourceMemberUids);
                    }
                    else
                    {
                        relationType = XRefRelationType.Plain;
                        sourceType = sourceObjectType;
                    }

                    XrefSourceObjectDescription sourceDescription = new XrefSourceObjectDescription(
                        sourceType,
                        sourceObject,
                        sourceMemberUids,
                        xrefLoc);

                    // This first entry uses the relation and source type chosen above. The
                    // existing comment below explains the extra Plain entry.
                    XRefDataSourceServiceCoordinator.ReaddLocation(sourceDescription, referenceDescription, relationType, usage, recreateDatabase, XRefUpdateContext.UndoRedo);

                    // We need to store the "normal" references in case of FB/SFB usage,
                    // cos the used FB has to be located in the asys that also includes the using OB/FC/FB
                    // The usage of the currently used instance can be retrieved through an XRefUpdate from CreateInstanceInDB
                    if (sourceObjectType != SPLXRefObjectType.ArrayDB &&
                        sourceObjectType != SPLXRefObjectType.UserDataTypeInstance)
                    {
                        // Skipped for ArrayDB and UserDataTypeInstance sources. Worked trace: with
                        // NetID 0, the first call writes a TypeReference entry with the
                        // member-resolved type and this call writes a Plain entry with
                        // sourceObjectType. With a nonzero NetID, both calls pass the same source
                        // type, relation, null member UIDs and location.
                        XRefDataSourceServiceCoordinator.ReaddLocation(
                            new XrefSourceObjectDescription(
                                sourceObjectType,
                                sourceObject,
                                sourceMemberUids,
                                xrefLoc),
                            referenceDescription,
                            XRefRelationType.Plain,
                            usage,
                            recreateDatabase,
                            XRefUpdateContext.UndoRedo);
                    }
                });
        }

        /// <summary>
        /// The reference is the tag from TagRef, as StructVariableReference, narrowed by the
        /// access's id path and Simple index information. Unlike GetDelegateForSimpleAccess,
        /// entries point at a member of the tag, not the whole tag. Returns null when validation
        /// fails.
        /// </summary>
        private static InsertDelegate GetDelegateForStructuredTag(
            ICoreObject sourceObject,
            XRefObjectType sourceObjectType,
            IStructuredTagAccess structuredTagAccess)
        {
            // for test cases with incompleate identmanager: the number of xref locations might be greater than the number of real usages.
            // we have to check for enough interface data availables for doing an XRef update without throwing
            if (!XRefIdentValidationHelper.HasValidXRefInformation(structuredTagAccess))
            {
                return null;
            }

            ArrayOfUInt memberUids = new ArrayOfUInt(structuredTagAccess.IdPath);
            XRefIndexInformation indexInformation = XRefIndexInformationHelper.GetXRefIndexInformation(structuredTagAccess, InterfaceAccessType.Simple);
            SPLXRefObjectType referenceType = SPLXRefObjectType.StructVariableReference;
            ICoreObject referenceBlock = structuredTagAccess.TagRef;

            XrefObjectDescription referenceDescription = new XrefObjectDescription(referenceType, referenceBlock, memberUids, indexInformation);
            return new InsertDelegate(
                (xrefLoc, recreateDatabase) =>
                {
                    XrefSourceObjectDescription sourceDescription = new XrefSourceObjectDescription(
                        sourceObjectType,
                        sourceObject,
                        xrefLoc);
                    var usage = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLoc.AccessKind);
                    XRefDataSourceServiceCoordinator.ReaddLocation(sourceDescription, referenceDescription, XRefRelationType.Plain, usage, recreateDatabase, XRefUpdateContext.UndoRedo);
                });
        }

        /// <summary>
        /// Like GetDelegateForInterfaceAccess, but the reference block comes from GetBlock instead
        /// of the source object, and index information is read with InterfaceAccessType.Global. Its
        /// type is resolved from that block and the id path. Returns null when validation fails.
        /// </summary>
        private static InsertDelegate GetDelegateForGlobalAccess(
            ICoreObject sourceObject,
            XRefObjectType sourceObjectType,
            IGlobalAccess globalAccess)
        {
            // for test cases with incompleate identmanager: the number of xref locations might be greater than the number of real usages.
            // we have to check for enough interface data availables for doing an XRef update without throwing
            if (!XRefIdentValidationHelper.HasValidXRefInformation(globalAccess))
            {
                return null;
            }

            ICoreObject referenceBlock = globalAccess.GetBlock();
            ArrayOfUInt memberUids = new ArrayOfUInt(globalAccess.IdPath);
            XRefIndexInformation indexInformation = XRefIndexInformationHelper.GetXRefIndexInformation(globalAccess, InterfaceAccessType.Global);
            XRefObjectType referenceType = IecplXRefSupportUtil.GetSupportedXRefObjectType(
                referenceBlock as IBrowsable,
                memberUids);

            XrefObjectDescription referenceDescription = new XrefObjectDescription(referenceType, referenceBlock, memberUids, indexInformation);
            return new InsertDelegate(
                (xrefLoc, recreateDatabase) =>
                {
                    XrefSourceObjectDescription sourceDescription = new XrefSourceObjectDescription(
                        sourceObjectType,
                        sourceObject,
                        xrefLoc);
                    var usage = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLoc.AccessKind);
                    XRefDataSourceServiceCoordinator.ReaddLocation(sourceDescription, referenceDescription, XRefRelationType.Plain, usage, recreateDatabase, XRefUpdateContext.UndoRedo);
                });
        }

        /// <summary>
        /// Points every location at the whole TagRef object as BlockVariableReferenceAccess, with
        /// no member path or index information. GetInsertDelegate keeps structured tag accesses out
        /// of this path.
        /// </summary>
        private static InsertDelegate GetDelegateForSimpleAccess(
            ICoreObject sourceObject,
            XRefObjectType sourceObjectType,
            ISimpleAccess simpleAccess)
        {
            SPLXRefObjectType referenceType = SPLXRefObjectType.BlockVariableReferenceAccess;
            var block = simpleAccess.TagRef;

            XrefObjectDescription referenceDescription = new XrefObjectDescription(referenceType, block);

            return new InsertDelegate(
                (xrefLoc, recreateDatabase) =>
                {
                    XrefSourceObjectDescription sourceDescription = new XrefSourceObjectDescription(
                        sourceObjectType,
                        sourceObject,
                        xrefLoc);
                    var usage = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLoc.AccessKind);
                    XRefDataSourceServiceCoordinator.ReaddLocation(sourceDescription, referenceDescription, XRefRelationType.Plain, usage, recreateDatabase, XRefUpdateContext.UndoRedo);
                });
        }

        /// <summary>
        /// Labels are referenced inside the source object itself, as LabelAccess keyed by the
        /// label's RefId. Each location is recorded as a Plain entry with the usage kind taken from
        /// that location.
        /// </summary>
        private static InsertDelegate GetDelegateForLabel(
            ICoreObject sourceObject,
            XRefObjectType sourceObjectType,
            ILabel label)
        {
            ICoreObject referenceBlock = sourceObject;
            XrefObjectDescription referenceDescription = new XrefObjectDescription(
                SPLXRefObjectType.LabelAccess,
                referenceBlock,
                label.RefId);

            return new InsertDelegate(
                (xrefLoc, recreateDatabase) =>
                {
                    XrefSourceObjectDescription sourceDescription = new XrefSourceObjectDescription(
                        sourceObjectType,
                        sourceObject,
                        xrefLoc);
                    var usage = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLoc.AccessKind);
                    XRefDataSourceServiceCoordinator.ReaddLocation(
                        sourceDescription,
                        referenceDescription,
                        XRefRelationType.Plain,
                        usage,
                        recreateDatabase,
                        XRefUpdateContext.UndoRedo);
                });
        }

        /// <summary>
        /// Same shape as GetDelegateForDataTypeBlock. The reference is the block from GetBlock,
        /// resolved once, and each location becomes a Plain entry from the whole source object.
        /// </summary>
        private static InsertDelegate GetDelegateForAufDBBlock(
            ICoreObject sourceObject,
            XRefObjectType sourceObjectType,
            IAufDBBlock dataBlock)
        {
            ICoreObject block = dataBlock.GetBlock();
            var referenceType = IecplXRefSupportUtil.GetSupportedXRefObjectType(block as IBrowsable);
            var referenceDescription = new XrefObjectDescription(referenceType, block);
            return new InsertDelegate(
                (xrefLoc, recreateDatabase) =>
                {
                    XrefSourceObjectDescription sourceDescription = new XrefSourceObjectDescription(
                        sourceObjectType,
                        sourceObject,
                        xrefLoc);
                    var usage = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLoc.AccessKind);
                    XRefDataSourceServiceCoordinator.ReaddLocation(sourceDescription, referenceDescription, XRefRelationType.Plain, usage, recreateDatabase, XRefUpdateContext.UndoRedo);
                });
        }

        /// <summary>
        /// Same shape as GetDelegateForDataTypeBlock, applied to the block of a code block operand.
        /// The reference is resolved once and shared by every location of the ident.
        /// </summary>
        private static InsertDelegate GetDelegateForCodeBlockOperand(
            ICoreObject sourceObject,
            XRefObjectType sourceObjectType,
            ICodeBlockOperand codeBlock)
        {
            ICoreObject block = codeBlock.GetBlock();
            var referenceType = IecplXRefSupportUtil.GetSupportedXRefObjectType(block as IBrowsable);
            var referenceDescription = new XrefObjectDescription(referenceType, block);
            return new InsertDelegate(
                (xrefLoc, recreateDatabase) =>
                {
                    XrefSourceObjectDescription sourceDescription = new XrefSourceObjectDescription(
                        sourceObjectType,
                        sourceObject,
                        xrefLoc);
                    var usage = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLoc.AccessKind);
                    XRefDataSourceServiceCoordinator.ReaddLocation(sourceDescription, referenceDescription, XRefRelationType.Plain, usage, recreateDatabase, XRefUpdateContext.UndoRedo);
                });
        }

        /// <summary>
        /// Takes one location and the recreate flag, which each closure forwards unchanged as
        /// ReaddLocation's recreateDatabase argument.
        /// </summary>
        private delegate void InsertDelegate(IIdentXRefLocation location, bool recreateDatabase);
    }
}
