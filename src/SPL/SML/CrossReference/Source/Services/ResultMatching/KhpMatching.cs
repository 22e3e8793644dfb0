/*
 * Decides whether a block is know-how protected and still locked. It first checks the block's
 * protection attribute and then asks the block's object-protection language service whether it is
 * unlocked. One shared instance is created lazily.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.CrossReference.Services.ResultMatching
{
	internal class KhpMatching : IKhpMatching
	{
		private static IKhpMatching s_Instance;
		public static IKhpMatching Instance => LazyValue.Get(ref s_Instance, () => new KhpMatching());

		bool IKhpMatching.IsBlockKnowHowProtectedAndLocked(ICoreObject coreBlock)
		{
			if (!IsKnowHowProtected(coreBlock))
			{
				return false;
			}
			PlcLanguages.BlockLogic.IIecplObjectProtection iecplObjectProtection = GetIecplObjectProtection(coreBlock);
			// When no protection service can be found for a protected block, the block counts as
			// locked.
			if (iecplObjectProtection == null)
			{
				return true;
			}
			return !iecplObjectProtection.IsUnlocked;
		}

		private static PlcLanguages.BlockLogic.IIecplObjectProtection GetIecplObjectProtection(ICoreObject coreBlock)
		{
			if (!(PlcLanguages.BlockLogic.IecplUtilities.GetBusinessLogicBlock(coreBlock) is PlcLanguages.BlockLogic.IBlock block))
			{
				return null;
			}
			return PlcLanguages.BlockLogic.InternalUtilities.GetLanguageService<PlcLanguages.BlockLogic.IIecplObjectProtection>(block);
		}

		private bool IsKnowHowProtected(ICoreObject coreBlock)
		{
			// Relies on the ordering of eKnowHowProtectionType: any level at or above
			// KnowHowProtection counts as protected.
			return coreBlock.GetCoreAttributes().Protection >= PlcLanguages.Toolbox.eKnowHowProtectionType.KnowHowProtection;
		}
	}
}
