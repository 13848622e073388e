/*
 * A Romter-based writer device with FDB bin compare support. It also has a write preview that
 * checks the bin file, the EV device connection and the EV type before allowing an FDB write.
 */
using System;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary;

namespace Quaneno.QWriter.Core;

internal class Writer_NYRomterC : Writer_RomterBase
{
	public override int CurrentFirmwareVersion { get; } = NYRomterC.CURRENT_FIRMWARE;

	public override bool SupportFdbBinCompare { get; } = true;

	internal Writer_NYRomterC(IDevice device)
		: base(device)
	{
	}

	/// <summary>
	/// Each check returns as soon as it applies. Errors come first (no bin file, no EV device, EV
	/// type query failed), then warnings, then Ok. The EV info is included in results from the type
	/// query onward.
	/// </summary>
	public override FdbPreviewResult WritePreview(absBinFile binfile, DateTime remindDate)
	{
		if (binfile == null)
		{
			return new FdbPreviewResult(PreviewResultType.Error, MessageTable.NO_BIN_FILE, null, "");
		}
		if (!(Device is IEVDevice evDevice))
		{
			return new FdbPreviewResult(PreviewResultType.Error, MessageTable.FDB_WRITER_NOT_CONNECTED, null, "");
		}
		IDeviceResult evType = evDevice.GetEvType(out var evInfo);
		if (!evType.Success)
		{
			return new FdbPreviewResult(PreviewResultType.Error, evType.Messages, evInfo, "");
		}
		// For example, family 112 with revision 3 or 4 gives a deprecation warning naming the EV.
		// Revision 5 passes on to the recommended-IC check.
		if ((int)evInfo.Family == 112 && (int)evInfo.Revision <= 4)
		{
			string evName = GetEvName(evInfo);
			return new FdbPreviewResult(PreviewResultType.Warning, string.Format(MessageTable.DEPRECATED_VALRATRA_EV, evName), evInfo, "");
		}
		if (!binfile.HasRecommendedIC)
		{
			return new FdbPreviewResult(PreviewResultType.Warning, string.Format(MessageTable.NO_RECOMMENDED_IC_FDB, binfile.RecommendedEvBoard), evInfo, "");
		}
		return new FdbPreviewResult(PreviewResultType.Ok, MessageTable.OK, evInfo, "");
	}
}
