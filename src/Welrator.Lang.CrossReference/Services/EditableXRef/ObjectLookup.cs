/*
 * Resolves a reference string into an IBrowsable relative to a target core object. LookUp first
 * treats the text as an absolute address and asks the address finder for tags at it. Otherwise it
 * scans the text symbolically and uses the first part as a block name and, failing that, as a root
 * tag name. When more parts follow, they are joined with "." and looked up in the found object's
 * structure root. It returns null when no step matches.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.CrossReference.Services.EditableXRef.Resolver;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.Lang.Model;

using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Scanner;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CrossReference.Services.EditableXRef
{
    [ExportDlc("Siemens.Welrator.Lang.CrossReference.Services.EditableXRef.ObjectLookup")]
    sealed internal class ObjectLookup : DlcBase, IObjectLookup
    {
        public IBrowsable LookUp(ICoreObject target, string memberPath)
        {
            // Searches blocks class by class unless the caller turns off useEditableXref.
            return LookUp(target, memberPath, true);
        }

        public IBrowsable LookUp(ICoreObject target, string memberPath, bool useEditableXref)
        {
            IBrowsable browsable;

            // The absolute form wins: if a tag is found at that address, no symbolic parsing
            // happens.
            if (TryGetTagFromAbsoluteAddress(target, memberPath, out browsable))
                return browsable;

            SymbolicInfo symbolInfo = SymbolicScanner.Scan(memberPath);

            // Text starting with '%' that found no tag ends here, because SymbolicScanner marks it
            // invalid with no parts.
            if (!symbolInfo.IsValid || symbolInfo.Level == 0)
                return null;

            // Only the first part names the block or tag, and the remaining parts form the member
            // path.
            Part firstPart = symbolInfo.Parts.First;
            string firstPartName = firstPart.Identifier;


            if (useEditableXref)
            {
                var listOfAllBlocks = new List<BlockClass>() { BlockClass.OB, BlockClass.FB, BlockClass.FC, BlockClass.DB};
                // Any stops at the first class that matches, so an OB with this name is found
                // before an FB, FC or DB of the same name.
                if (listOfAllBlocks.Any(type => TryGetBlockByName(target, firstPartName, type, symbolInfo, out browsable)))
                    return browsable;
            }
            else
            {
                // Makes a single lookup with BlockClass.Unknown instead of one per block class.
                if (TryGetBlockByName(target, firstPartName, BlockClass.Unknown, symbolInfo, out browsable))
                    return browsable;
            }

            // Tags are tried only after no block matched, so a block whose name and member path
            // resolve shadows a tag with the same name.
            if (TryGetTagByName(target, firstPartName, symbolInfo, out browsable))
                return browsable;


            return null;
        }

        bool TryGetBlockByName(ICoreObject target, string name, BlockClass type, SymbolicInfo symbolInfo, out IBrowsable browsable)
        {
            browsable = null;
            var blkService = ((IDlc)target.Context).WorkingContext.DlcManager.LoadByDlcId<IBlockService>(Siemens.Welrator.PlcLanguages.Utilities.DlcIds.Iecpl.BlockLogic.BlockService, true);

            ICoreObject block = ((IBlockLookupLegacy)blkService).FindBlockByName(target, type, name);

            if (block == null)
            {
                return false;
            }

            // Level above 1 means member parts follow: for "Blk.a.b", Level is 3 and the member
            // path is "a.b". If that member is missing this returns false, and LookUp moves on to
            // the next block class or to the tags.
            if (symbolInfo.Level > 1)
                browsable = GetMemberFromStructuredObject(symbolInfo, block);
            else
                browsable = block as IBrowsable;

            return browsable != null;
        }

        static bool TryGetTagByName(ICoreObject target, string name, SymbolicInfo symbolInfo, out IBrowsable browsable)
        {
            browsable = null;

            // Looks up a root tag by its name only, so member parts are resolved separately below.
            var tag = target.GetCommonService<ITagService>().FindRootTagByName(name, target, "", false);
            if (tag == null)
            {
                return false;
            }

            ICoreObject tagObject = tag.AccessService<ICoreObject>();
            if (tagObject == null)
            {
                return false;
            }

            if (symbolInfo.Level > 1)
            {
                browsable = GetMemberFromStructuredObject(symbolInfo, tagObject);
            }
            else
            {
                browsable = tagObject as IBrowsable;
            }

            return browsable != null;
        }

        static bool TryGetTagFromAbsoluteAddress( ICoreObject target, string memberPath, out IBrowsable browsable)
        {
            browsable = null;
            
            var absoluteInfo = Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Scanner.AbsoluteScanner.Scan(memberPath);
            if (absoluteInfo.IsValid)
            {
                var controllerTarget = target.GetAttributeSet<IControllerTarget>();
                var dlcMgr = ((IDlc)target.Context).WorkingContext.DlcManager;

                var addressService = dlcMgr.LoadByDlcId<IAddressService>(DlcIds.Platform.DomainServices.AddressService, true);

                // The scanned address is formed with Mnemonic.BOOL and resolved within the
                // controller target's address scope.
                var addressDescriptor = addressService.GetAddressDescriptor(controllerTarget.AddressScope, "EAMTZTagData", absoluteInfo.GetAddress(Mnemonic.BOOL), (IBLDataType)null);

                var addressFinder = dlcMgr.LoadByDlcId<IAddressFinder>(DlcIds.Platform.DomainServices.AddressFinder, true);

                var list = addressFinder.FindTagsByAddressDeep(target, addressDescriptor);

                if (list != null)
                {
                    if (list.Count > 0)
                    {
                        // When several tags share the address, the first one the finder returns is
                        // used.
                        browsable = list[0];
                        return true;
                    }
                }
            }

            return false;
        }

        static IBrowsable GetMemberFromStructuredObject(SymbolicInfo symbolInfo, ICoreObject structuredObject)
        {
            // The object is accessed again as ICoreObject to obtain its IStructureRoot.
            IStructureRoot structureRoot = structuredObject.AccessService<ICoreObject>().GetService<IStructureRoot>();

            string path = GetMemberPath(symbolInfo);

            IStructureItem structureItem = structureRoot.TryFindStructureItem(path);

            // If no structure item matches the path, the result is null rather than an exception.
            return structureItem?.GetService<IBrowsable>();
        }

        private static string GetMemberPath(SymbolicInfo symbolInfo)
        {
            // Starting at index 1 skips the block or tag name, so "Blk.a[1].b" becomes the member
            // path from "a" onward.
            return symbolInfo.GetPath(1, ".");
        }
    }
}
