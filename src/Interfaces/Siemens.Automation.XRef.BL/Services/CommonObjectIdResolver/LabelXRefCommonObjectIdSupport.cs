/*
 * Writes the common object id for a LabelXRefBrowsable. Only its RefId goes into the writer, and
 * the method returns its RootObject. ResolverDlcId gives the DLC id of
 * LabelXRefCommonObjectIdResolver, which reads that one Int32 back and pairs it with its parent
 * object.
 */
using System;
using Siemens.Automation.CommonServices.CommonObjectIdService;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.Lang.CrossReference.Services.CommonObjectIdResolver
{
	[Siemens.Automation.ObjectFrame.ExportDlc("Welrator.Lang.CrossReference.LabelXRefCommonObjectIdSupport")]
	internal class LabelXRefCommonObjectIdSupport : AbstractDlc, ICommonObjectIdSupport
	{
		string ICommonObjectIdSupport.ResolverDlcId
		{
			get
			{
				// This string matches the ExportDlc id on LabelXRefCommonObjectIdResolver, so
				// renaming one means renaming the other.
				return "Welrator.Lang.CrossReference.LabelXRefCommonObjectIdResolver";
			}
		}

		object ICommonObjectIdSupport.WriteId(object commonObject, CommonObjectIdFormat format, ICommonObjectIdWriter writer)
		{
			LabelXRefBrowsable labelXRefBrowsable = commonObject as LabelXRefBrowsable;
			// The type check runs before the writer check, so a wrong object raises
			// IECPL_XRefException even when the writer is null.
			if (labelXRefBrowsable == null)
			{
				throw new IECPL_XRefException("CommonObjectIdSupport.WriteId: Expected commonObject as label browsable");
			}
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			// The format is ignored, and this one Int32 is the whole payload.
			writer.WriteInt32(labelXRefBrowsable.RefId);
			return labelXRefBrowsable.RootObject;
		}
	}
}
