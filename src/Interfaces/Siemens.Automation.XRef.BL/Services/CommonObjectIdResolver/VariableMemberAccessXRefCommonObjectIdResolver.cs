/*
 * Rebuilds a variable member access browsable from a stored common object id. The parent must be
 * an ICoreObject. VariableMemberCommonObjectIdHelper.Resolve then reads an id path and index
 * information from the reader, and UnifiedMemberAccessXRefBrowsable.TryCreateXRefBrowsable builds
 * the result from those with the parent. Both Resolve entry points share this path, and the format
 * is ignored.
 */
using Siemens.Automation.CommonServices.CommonObjectIdService;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.Lang.CrossReference.Services.CommonObjectIdResolver
{
	[ExportDlc("Welrator.Lang.CrossReference.VariableMemberAccessXRefCommonObjectIdResolver")]
	internal class VariableMemberAccessXRefCommonObjectIdResolver : AbstractDlc, ICommonObjectIdResolver, IStrongCommonObjectIdResolver
	{
		object ICommonObjectIdResolver.Resolve(CommonObjectIdFormat format, ICommonObjectIdReader reader, object parent)
		{
			return ((IStrongCommonObjectIdResolver)this).Resolve(reader, parent);
		}

		object IStrongCommonObjectIdResolver.Resolve(ICommonObjectIdReader reader, object parent)
		{
			// The parent is checked before the helper reads anything, so a wrong parent consumes
			// nothing from the reader.
			ICoreObject coreObject = parent as ICoreObject;
			if (coreObject == null)
			{
				throw new IECPL_XRefException("Resolve common object id: parent object must be a core object instance");
			}
			ArrayOfUInt idPath;
			XRefIndexInformation xrefIndexInfo;
			VariableMemberCommonObjectIdHelper.Resolve(reader, out idPath, out xrefIndexInfo);
			// The helper's result is returned as is, with the trailing false passed unchanged.
			return UnifiedMemberAccessXRefBrowsable.TryCreateXRefBrowsable(coreObject, idPath, xrefIndexInfo, false);
		}
	}
}
