using JetBrains.Annotations;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

namespace Siemens.Welrator.Lang.CrossReference.Utilities
{
    /// <summary>
    /// Helper class to check if an Ident has a valid state for XRef
    /// </summary>
    internal class XRefIdentValidationHelper
    {
        /// <summary>Usage kind of links whose access kind gives none.</summary>
        public static readonly UsageKind DefaultUsageKind = UsageKind.None;

        /// <summary>
        /// The helper keeps no state, so a fresh instance per call behaves the same as a shared
        /// one.
        /// </summary>
        public static bool HasValidXRefInformation([CanBeNull] IIdent ident)
        {
            return new XRefIdentValidationHelper().HasValidXRefInformationFor(ident);
        }

        /// <summary>
        /// Order matters. Null, deleted and online idents are rejected before any acceptance.
        /// Invalid idents pass only through the state exceptions inside the IsValid block. Valid
        /// idents fail only on the structure checks at the end.
        /// </summary>
        public bool HasValidXRefInformationFor([CanBeNull] IIdent ident)
        {
            #region general ident state and object type checks seems for simulation

            if (ident == null)
                return false;
         
            if (ident.IsDeleted)
                return false;

            // An ident whose context object is null counts as not online and is not rejected here.
            if (IsOnlineObject(ident.IdentManager.ExternalContext.ContextObject))
                return false;

            #endregion

            // Unresolved structured and global accesses are rejected before the flag acceptance
            // below, so a SimpleAccess or WideArray flag cannot let them through.
            if (ident is IStructuredTagAccess && ident.IdentState.HasAny(IdentStates.Unresolved))
                return false;

            // GlobalAccess is not resolvable for label
            if (ident is IGlobalAccess && ident.IdentState.HasAny(IdentStates.Unresolved))
                return false;

            // firt cop seen because a lot of instructions can get XRefData on ident state "SystemFunctionOverloaded" as overloading component
            if (ident is IInstruction && ident.IdentState.HasAny(IdentStates.ManualOverload))
                return true;

            // direct access, tag, widearray, ...
            if (ident.IdentState.HasAny((IdentStates.WideArray)
                                         | IdentStates.SimpleAccess
                                         | IdentStates.FromMemoryCache
                                         | IdentStates.FromImportAssignment))
                return true;

            #region invalid IInterfaceAccess XRef data

            if (!ident.IsValid())
            {
                if (ident is IInterfaceAccess
                    || ident is IGlobalAccess
                    || ident is ISimpleAccess)
                {
                    // Resolved Access with IdenType is complete but still invalid -> problematic state
                    if (ident.IdentState.HasAny(IdentStates.Complete)
                        || ident.IdentState.HasAny(IdentStates.Resolved))
                        return true;
                }

                if (ident is ILocalConstant 
                    || ident is IGlobalConstant)
                {
                    if (ident.IdentState.HasAny((IdentStates.Complete)
                        | IdentStates.Resolved))
                        return true;
                }

                // special case for non resolved address access via OPC
                // address access is also state InterfaceAccess, but here we need other check
                // XRefData for such state makes no sense for UsedTree, maybe for enhanced
                if (ident.IdentState.Equals(IdentStates.NotInterfaceAccess))
                    return true;

                // import of certain instructions -> LEGACY.xml -> Generator 
                if(ident is IInstruction)
                {
                    // This is an exact match, as above, so a generator mark combined with other
                    // flags does not qualify.
                    if(ident.IdentState.Equals(IdentStates.GeneratorMark))
                        return true;
                }

                // force addresses are invalid because of design active
                if ((ident.IdentState.HasAny(IdentStates.OperandImposedByIEC |
                                            IdentStates.OperandImposedByInterfaceType |
                                            IdentStates.OperandImposedByImport |
                                            IdentStates.OperandImposedByLinkInfo |
                                            IdentStates.ForceAddressAccess)))
                    return true;

                if (ident is ISimpleAccess)
                {
                    if (ident.IdentState.HasAny(IdentStates.DisableCrossReference))
                        return true;
                }

                if (ident is ICodeBlockOperand || ident is IAufDBBlock)
                {
                    if (ident.IdentState.HasAny(IdentStates.ASInstance))
                        return true;
                }

                // Any invalid ident not matched by one of the exceptions above gets no XRef data.
                return false;
            }

            #endregion

            // Unresolved structured and global accesses have already returned false, so the
            // unresolved check here only affects IInterfaceAccess.
            if (ident is IInterfaceAccess || ident is IGlobalAccess || ident is IStructuredTagAccess)
            {
                if (ident.IdentState.HasAny(IdentStates.Unresolved))
                    return false;

                // The cast throws InvalidCastException if the ident does not implement
                // IWelratorStorageInternal.
                if (!((IWelratorStorageInternal) ident).HasStructureInformation())
                    return false;
            }

            return true;
        }

        private bool IsOnlineObject (ICoreObject co)
        {
            return co != null && co.IsTypeOf(Automation.DomainModel.OnlineObjectData.FullName);
        }
    }
}
