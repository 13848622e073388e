/*
 * Writer for the SmartWriter version A device, mostly a set of capability flags enabling OTP,
 * trim, SPI flash, multi-download and rolling-code features. Beyond flags it does two things: it
 * marks external-memory write actions as unsupported and switches CP download mode on the
 * underlying SmartWriterA.
 */
using Quaneno.USBClassLibrary;
using Quaneno.USBClassLibrary.Core;

namespace Quaneno.QWriter.Core;

internal class Writer_SmartWriterVerA : AbstractWriter_Device
{
    public override int CurrentFirmwareVersion { get; } = SmartWriterA.CurrentFirmware;

    public override bool SupportMultiBinCompare { get; } = true;

    public override bool SupportBuzzer { get; } = true;

    public override bool SupportWriterDisplaySetting { get; } = true;

    public override bool SupportCheckFirmwareVersion { get; } = true;

    public override bool SupportSpiFlash { get; } = true;

    public override bool SupportFreeSample { get; } = true;

    public override bool SupportCpVersion { get; } = true;

    public override bool SupportT9XChange { get; } = true;

    public override bool SupportMultiDownload { get; } = true;

    public override bool SupportDowngradeFirmware { get; } = true;

    #region Constructor & Destructor

    public Writer_SmartWriterVerA ( IDevice device ) : base ( device )
    {
    }

    #endregion Constructor & Destructor

    #region Base

    public override bool SupportOtpWriter => true;

    public override bool SupportTrim => true;

    public override bool SupportReadOtpInfo => true;

    public override bool SupportWritingTimes => true;

    public override bool SupportTrimVdd => true;

    public override bool SupportOtpActionCommand => true;

    public override bool SupportCheckDeviceID => true;

    public override bool SupportRepeatRollingCode => true;

    public override bool SupportReadSPIFlashData => true;

    /// <summary>
    /// No initializer, so this reports false while the neighbouring flags report true.
    /// </summary>
    public override bool SupportEnforceProgramSetting { get; }

    public override bool SupportMtpErase => true;

    /// <summary>
    /// Returns true, marking the action as unsupported, only when external memory is enabled in
    /// WriteData mode; other modes or a disabled action are accepted.
    /// </summary>
    public override bool UnsupportedtDeviceAction ( DeviceAction device )
    {
        return device.ExternalMemoryAction.Enable && device.ExternalMemoryAction.Mode == ExternalMemoryActionMode.WriteData;
    }

    public override void CpDownloadMode ( bool enable )
    {
        // If Device is not a SmartWriterA, wr is null and both calls below do nothing.
        var wr = Device as SmartWriterA;
        wr?.SetCpMode ( enable );

        // Enabling also turns the buzzer on; disabling leaves the buzzer state as it was.
        if( enable )
        {
            wr?.BuzzerSwitch ( true );
        }
    }

    #endregion Base

    #region Bin

    public override bool SupportRollingCode ( Bin.Core.IBinFile binFile ) { return true; }

    #endregion Bin
}
