/*
 * Shared writer behaviour for QLink OCD devices: fixed capability flags plus a preview check run
 * before an FDB write. WritePreview validates the bin file and chip body, then probes the soldered
 * EV chip and the socket chip through the device's interfaces. It returns the first error found, a
 * warning when the bin lacks a recommended IC, or Ok.
 */
using System;
using Quaneno.Bin.Core;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.USBClassLibrary;
using Quaneno.Util;

namespace Quaneno.QWriter.Core;

internal abstract class Writer_QLinkDeviceBase : AbstractWriter_Device
{
    public override bool SupportManualUpdateFirmware { get; } = true;

    public override bool CheckDeviceLock { get; } = true;

    internal Writer_QLinkDeviceBase ( IDevice device ) : base ( device )
    {
    }

    public override bool SupportEvWriter => true;

    /// <summary>
    /// Auto-properties without initializers, so both report false unless a subclass overrides them.
    /// </summary>
    public override bool SupportFdbBinCompare { get; }

    public override bool SupportFdbPackWrite { get; }

    public override bool SupportReadOtpInfo => true;

    public override string GetEvName ( Ev ev ) { return ev.Id.GetDescription ( ); }


    public override bool SupportFdbWritingTime ( absBinFile binFile ) { return BinFileUtility.IsWritingTime ( binFile ); }

    public override bool SupportEvBody ( ChipFamily chipFamily ) { return DeviceHelp.IsDeviceEnumSupports ( Device , chipFamily ); }

    public override FdbPreviewResult WritePreview ( absBinFile binfile , DateTime remindDate )
    {
        if( binfile is null )
            return new FdbPreviewResult ( PreviewResultType.Error , MessageTable.NO_BIN_FILE , null , "" );

        var otp = OtpManager.GetBody ( binfile.Chip.OtpPN );
        if( otp.OcdSizeInByte == 0 )
            return new FdbPreviewResult ( PreviewResultType.Error , MessageTable.DeviceNotSupportIC , null , "" );

        // The 16-bit flag is set on the device before the EV and chip probes below run; a device
        // of another type leaves fdb null and skips it.
        var fdb = Device as QLinkOCDDevice;
        if( fdb is not null )
            fdb.IsNY816BitBody = otp.Generation == ChipGeneration.Ny8_16bit;

        // Both interfaces come from fdb, so when Device is not a QLinkOCDDevice both are null and
        // the not-connected error is returned.
        var iFdb = fdb as IEVDevice;
        var iOtp = fdb as IGetChip;

        if( iFdb is null && iOtp is null )
            return new FdbPreviewResult ( PreviewResultType.Error , MessageTable.FDB_WRITER_NOT_CONNECTED , null , "" );

        // 偵測FDB焊接的IC
        Ev selectedEv = null;
        var detectEvSuccess = false;
        if( iFdb is not null )
        {
            // A JIC-only result ends the preview at once with the detected EV, whatever the socket
            // holds.
            var detectEvResult = iFdb.GetEvType ( out selectedEv );
            // JIC不使用的FDB需要詢問是否強制使用
            if( detectEvResult.ErrorCode == MessageCode.Fdb_JIC_only )
                return new FdbPreviewResult ( PreviewResultType.Error , detectEvResult.Messages , selectedEv , "" );

            detectEvSuccess = detectEvResult.Success;
        }

        // 偵測FDB燒錄座的IC
        var detectOtpSuccess = iOtp is not null && iOtp.GetChip ( out _ ).Success;

        // FDB既的焊接和燒錄座都無法辨識時無法執行續作業
        if( !detectEvSuccess && !detectOtpSuccess )
            return new FdbPreviewResult ( PreviewResultType.Error , MessageTable.OTP_NOT_FOUND , selectedEv , "" );

        // 若不支援對應燒錄座則將對應的燒錄座呈現出來讓使用者更換
        if (!binfile.HasRecommendedIC)
        {
            return new FdbPreviewResult(PreviewResultType.Warning, string.Format(MessageTable.NO_RECOMMENDED_IC_FDB, binfile.BaseRecommendedFDB), selectedEv, "");
        }

        return new FdbPreviewResult ( PreviewResultType.Ok , MessageTable.OK , selectedEv , "" );
    }
}
