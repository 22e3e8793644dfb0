using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.XRef.ExtensionContract;
using Siemens.Welrator.Lang.BuildingBlocks.Utilities;
using Siemens.Welrator.Lang.Common.Toolbox;
using Siemens.Welrator.Lang.CrossReference.Utilities;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Cast;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.Fbd;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.DlcIdMapping;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using IProgramBlocksFolder = Siemens.Automation.DomainModel.StandardElements.IProgramBlocksFolder;

#pragma warning disable 618
using DependencyDatablock = Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IDepDBBlock;
using ILocalConstant = Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.ILocalConstant;
using IStructuredTagAccess = Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IStructuredTagAccess;
#pragma warning restore 618
#pragma warning disable 618
using IConstant = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant;
using IGlobalAccess = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess;
using IInterfaceAccess = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess;
using ILabel = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ILabel;
using ISimpleAccess = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess;
using ITypeOperand = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ITypeOperand;
#pragma warning restore 618

namespace Siemens.Welrator.Lang.CrossReference.Services
{
    /// <summary>
    /// Provides non sharable XRefBrowsable instances (representing an Ident or ICoreObject) for specific control programming idents
    /// to allow fast navigation between different types of CrossReference/Usages.<br />
    /// The returned instance can be sharable, but in general single instances are used to provide better information or special return objects.
    /// </summary>
    [ExportDlc(DlcIds.Iecpl.CrossRef.XRefBrowsableProvider)]
    [TrimDlcInstantiation(TrimDlcInstantiationFlags.StaticConstructors | TrimDlcInstantiationFlags.ExportAttributes | TrimDlcInstantiationFlags.ImportDlcViaInterface)]
    internal class XRefBrowsableProvider : AbstractDlc, IXRefBrowsableProvider
    {
        /// <summary>
        /// Provides non sharable XRefBrowsable instances (representing an ident) for specific control programming idents
        /// (e.g. Symbol, FBAccess, FN's, FB's interface and Global access to DB's) to allow fast navigation between different types of CrossReference/Usages.<br />
        /// The returned instance can be sharable, but in general single instances are used to provide better information or special return objects.
        /// </summary>
        /// <param name="idents"> All desired idents of the same type, inconsistency lead to unspecified behavior.</param>
        /// <returns> returns also <b>null</b> if ident not supported or couldnt be resolved (context lost).</returns>
        public IEnumerable<IBrowsable> GetXRefBrowsables(IEnumerable<Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent> idents)
        {
            // A null input gives null rather than an empty list. Otherwise there is exactly one
            // entry per ident, in input order, and entries may be null.
            if (idents != null)
            {
                var result = new List<IBrowsable>();
                foreach (var ident in idents)
                {
                    result.Add(GetXRefBrowsable(ident));
                }
                return result;
            }
            return null;
        }

        /// <summary>
        /// Provides a non sharable XRefBrowsable instance (representing an ident) for the given ident,
        /// ignoring idents that only have hidden references.
        /// </summary>
        /// <param name="ident">Ident representing the object</param>
        /// <returns> returns also <b>null</b> if ident not supported or couldnt be resolved (context lost).</returns>
        public IBrowsable GetXRefBrowsable(Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident)
        {
            // By default, idents whose locations are all hidden give null.
            return GetXRefBrowsable(ident, false);
        }

        /// <summary>
        /// Provides non sharable XRefBrowsable instances (representing an ident) for specific control programming idents
        /// (e.g. Symbol, FBAccess, FN's, FB's interface and Global access to DB's) to allow fast navigation between different types of CrossReference/Usages.<br />
        /// The returned instance can be sharable, but in general single instances are used to provide better information or special return objects.
        /// </summary>
        /// <param name="ident">Ident representing the object</param>
        /// <param name="resolveIdentsWithHiddenLocations">
        /// true to return <see cref="IBrowsable"/> for idents that only have hidden references.
        /// False to return null for idents that only have hidden references, default is false
        /// </param>
        /// <returns> returns also <b>null</b> if ident not supported or couldnt be resolved (context lost).</returns>
        public IBrowsable GetXRefBrowsable(Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, bool resolveIdentsWithHiddenLocations)
        {
            if (ident != null)
            {
                if (XRefIdentValidationHelper.HasValidXRefInformation(ident))
                {
                    IBrowsable result = null;
                    // This check comes before the hidden-location test, so a dependency datablock
                    // gives null whatever the flag says.
                    if (ident is DependencyDatablock)
                    {
                        // never replace DependencyDatablock
                        return null;
                    }
                    if (!resolveIdentsWithHiddenLocations)
                    {
                        // All() is true for an empty sequence, so an ident with no XRef locations
                        // also gives null here.
                        if (ident.XRefLocations.All(xRefLoc => xRefLoc.XRefHidden))
                        {
                            //ident has only hidden locations
                            return null;
                        }
                    }

                    // The first matching interface wins. An ident implementing several of these is
                    // handled by the earliest branch, so reordering the branches changes the
                    // result.
                    if (ident is IStructuredTagAccess)
                    {
                        result = GetTagMemberBrowsable(ident as IStructuredTagAccess);
                    }
                    else if (ident is ISimpleAccess)
                    {
                        // A TagRef that is not browsable yields null rather than an exception.
                        result = (ident as ISimpleAccess).TagRef as IBrowsable;
                    }
                    else if (ident is ILocalConstant)
                    {
                        result = (ident as ILocalConstant).GetMember().GetService<IBrowsable>();
                    }
                    else if (ident is IConstant)
                    {
                        result = (ident as IConstant).TagRef as IBrowsable;
                    }
                    else if (ident is IInterfaceAccess)
                    {
                        result = GetInterfaceAccessBrowsable((IInterfaceAccess) ident);
                    }
                    else if (ident is IGlobalAccess)
                    {
                        result = GetGlobalAccessBrowsable((IGlobalAccess) ident);
                    }
                    else if (ident is ITypeOperand)
                    {
                        result = (ident as ITypeOperand).GetBlock() as IBrowsable;
                    }
                    else if (ident is ILabel)
                    {
                        // Labels get a new browsable on every call, built from the context object
                        // and the RefId.
                        result = new LabelXRefBrowsable(ident.IdentManager.ExternalContext.ContextObject, ident.RefId);
                    }
                    else if (ident is IInstructionInternal)
                    {
                        result = (ident as IInstructionInternal).GetLinkedLibraryProxy() as IBrowsable;
                    }

                    // Idents of none of the listed types fall through with null.
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Provides non sharable XRefBrowsable instances representing the data type blocks by Block number and owner program block guid
        /// to allow fast navigation between different types of CrossReference/Usages.<br />
        /// The returned instance can be sharable, but in general single instances are used to provide better information or special return objects.
        /// Instance is not sharable between different controllers, since uids are not unique between controllers.
        /// </summary>
        /// <param name="controllerTarget">The target controller object</param>
        /// <param name="typeGuid">Short guid of the DataTypeBlock object</param>
        /// <param name="versionGuid">Long guid of the IEC-PL instruction proxy object</param>
        /// <returns> returns also <b>null</b> if specified data type block is not found.</returns>
        public IBrowsable GetXRefBrowsable(ICoreObject controllerTarget, Guid typeGuid, Guid versionGuid)
        {
            if (controllerTarget == null)
            {
                return null;
            }
            if (InternalUtilities.IsIECPLDisabled(controllerTarget))
            {
                return null;
            }
            IObjectTypeInfo instructionTypeInfo = controllerTarget.Context.Meta
                .GetObjectType(IECPLInstructionProxyData.TypeId);
            IProgramBlocksFolder programBlocksFolder = controllerTarget.GetProgramBlocksFolder();
            // Deleted and not-followed children are skipped. The using block disposes the
            // collection even when a match returns from inside the loop.
            using (ICoreObjectCollection instructions = programBlocksFolder.GetLinkedObjects(CoreObject.Children,
                instructionTypeInfo,
                GetLinkedObjectsFlags.IgnoreDeleted | GetLinkedObjectsFlags.IgnoreNotFollowed))
            {
                if (instructions != null)
                {
                    foreach (ICoreObject instruction in instructions)
                    {
                        ICoreAttributes instructionAttributes =
                            instruction.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
                        // Matching compares the instruction name with the version guid's text,
                        // ignoring case, and the first match wins. typeGuid plays no part in the
                        // search.
                        if (instructionAttributes != null && instructionAttributes.Name.Equals(versionGuid.ToString(),
                            StringComparison.InvariantCultureIgnoreCase))
                        {
                            return instruction.GetService<IBrowsable>();
                        }
                    }
                }
            }
            return null;
        }

        private static IBrowsable GetInterfaceAccessBrowsable(IInterfaceAccess interfaceAccessIdent)
        {
            XRefIndexInformation xrefIndexInformation = XRefIndexInformationHelper.GetXRefIndexInformation((IWelratorStorageExtended)interfaceAccessIdent, InterfaceAccessType.Simple);
            // This is non-null only for a variable index access. Otherwise the declared member's
            // browsable is used.
            IBrowsable result = UnifiedMemberAccessXRefBrowsable.CreateXRefBrowsableIfVariableIndexAccess(interfaceAccessIdent.IdentManager.ExternalContext.ContextObject,
                new ArrayOfUInt(interfaceAccessIdent.IdPath), xrefIndexInformation);
            return result ?? GetMemberBrowsableFromIdent(interfaceAccessIdent);
        }

        private static IBrowsable GetGlobalAccessBrowsable(IGlobalAccess globalAccessIdent)
        {
            XRefIndexInformation xrefIndexInformation = XRefIndexInformationHelper.GetXRefIndexInformation((IWelratorStorageExtended)globalAccessIdent, InterfaceAccessType.Global);
            // Unlike the interface case, the global access uses its block as the context for the
            // index access.
            IBrowsable result = 
                UnifiedMemberAccessXRefBrowsable.CreateXRefBrowsableIfVariableIndexAccess(globalAccessIdent.GetBlock(),
                    new ArrayOfUInt(globalAccessIdent.IdPath), xrefIndexInformation);
            return result ?? GetMemberBrowsableFromIdent(globalAccessIdent);
        }

        private static IBrowsable GetTagMemberBrowsable(IStructuredTagAccess structuredTagAccessIdent)
        {
            ICoreObject globalTagRef = structuredTagAccessIdent.TagRef;
            uint[] idPath = structuredTagAccessIdent.IdPath;
            // Accesses not bound to a type give null before the index array is read.
            if ((structuredTagAccessIdent.IdentState & Welrator.Lang.IdentManager.DOLExternal.Ident.IdentState.NotTypeBound) > 0)
            {
                return null;
            }

            XRefIndexInformation identXRefIndexInformation = new XRefIndexInformation(((IWelratorStorageInternal)structuredTagAccessIdent).GetIndexArray());

            return XRefBrowsable.util.XRefBrowsableUtil.GetTagMemberBrowsable(globalTagRef, new ArrayOfUInt(idPath), identXRefIndexInformation);
        }

        private static IBrowsable GetMemberBrowsableFromIdent(Welrator.Lang.IdentManager.DOLExternal.Ident.IWelratorStorage welratorStorageIdent)
        {
            IMember declarationMember = welratorStorageIdent.GetMember();
            return declarationMember.GetService<IBrowsable>();
        }
    }
}
