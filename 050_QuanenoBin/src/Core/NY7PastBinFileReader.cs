/*
 * Reads NY7 bin files through MicronsPastBinFileReader and produces an NY7ViewBinFile.
 * SpecialOptionSetting applies NYASM options and records the frequency. It then writes the same
 * fixed option table as NY7BinFileReader, with the same per-series and per-mask choices, but
 * without the package check, chip probe or IrTx pin check. Q-code options are left unset, and the
 * register maps are the same Map_VALRATRA types as in the newer reader.
 */
namespace Quaneno.Bin.Core;

using System;
using System.IO;
using System.Linq;
using Map;
using Quaneno.Core;
using Options;

/// <summary>
/// Microns file reader implementation
/// </summary>
internal sealed class NY7PastBinFileReader : MicronsPastBinFileReader {
    /// <summary>
    /// The opened stream goes to the stream constructor with no limit information.
    /// </summary>
    internal NY7PastBinFileReader(string fileName)
        : this(File.OpenRead(fileName)) {
    }

    /// <summary>
    /// information is optional and is passed to the base as given, including null.
    /// </summary>
    internal NY7PastBinFileReader(Stream inStream, Tuple<BinFileLimitInfo, uint, long>? information = null)
        : base(inStream, information) {
    }
    /// <summary>
    /// A new NY7ViewBinFile bound to this reader is created on each access.
    /// </summary>
    protected override IBinFile GetIBinFile => new NY7ViewBinFile(this);

    /// <summary>
    /// Stored below with code 78125, which is the frequency times ten cast to long.
    /// </summary>
    protected override double Frequency => 7812.5;

    protected override void SpecialOptionSetting()
    {
        NYASMOptionSetting(true);
        // 書き換えは行わず Input OptionFileにも書かないので、周波数だけ設定しておく
        BaseViewBinFile.Option.Add(OptionItem.Frequency, Frequency, (long)(Frequency * 10));
        // Disabled is written first, and each pin in Reset mode adds an Enabled entry, so with no
        // such pin only Disabled is written.
        BaseViewBinFile.Option.Add(OptionItem.ExternalReset, SwitchType.Disabled, 0L);
        // Uses GetOption rather than TryGetOption, and has no IrTx support check as
        // NY7BinFileReader does.
        foreach (var pinInfo in BaseViewBinFile.Pins.Where(pin => pin.Value.GetOption<PinIoModeType>(OptionItem.PinIOMode).Value == PinIoModeType.Reset)) {
            BaseViewBinFile.Option.Add(OptionItem.ExternalReset, SwitchType.Enabled, 1L);
        }
        BaseViewBinFile.Option.Add(OptionItem.MBugSetting, MBugSettingType.BugMode, 1L);
        BaseViewBinFile.Option.Add(OptionItem.WDT, SwitchType.Enabled, 1L);
        BaseViewBinFile.Option.Add(OptionItem.Oscillator, OscillatorType.INT, 0L);
        BaseViewBinFile.Option.Add(OptionItem.DacCurrentFineTune, 10, 10L);
        BaseViewBinFile.Option.Add(OptionItem.DacCurrentControl, 5, 5L);
        BaseViewBinFile.Option.Add(OptionItem.OLVN, 14, 14L);
        // Mask P28709 gets OLVP 3, and every other mask gets 2.
        if (BaseViewBinFile.Chip.MaskPN == MaskRomId.P28709) {
            BaseViewBinFile.Option.Add(OptionItem.OLVP, 3, 3L);
        }
        else {
            BaseViewBinFile.Option.Add(OptionItem.OLVP, 2, 2L);
        }
        BaseViewBinFile.Option.Add(OptionItem.RmopOrmph, 2, 2L);
        BaseViewBinFile.Option.Add(OptionItem.RmopOblcen, SwitchType.Enabled, 1L);
        BaseViewBinFile.Option.Add(OptionItem.RmopOblpcen, SwitchType.Enabled, 1L);
        BaseViewBinFile.Option.Add(OptionItem.RmopOuppcen, SwitchType.Enabled, 1L);
        BaseViewBinFile.Option.Add(OptionItem.TrmopOrmph, 2, 2L);
        BaseViewBinFile.Option.Add(OptionItem.TrmopOblcen, SwitchType.Enabled, 1L);
        BaseViewBinFile.Option.Add(OptionItem.TrmopOblpcen, SwitchType.Enabled, 1L);
        BaseViewBinFile.Option.Add(OptionItem.TrmopOuppcen, SwitchType.Enabled, 1L);
        // The series comes from this reader's own ChipSeries rather than BinFileInfo, and unlisted
        // series get none of these options.
        switch (ChipSeries) {
            case ChipSeries.NY7P05:
                BaseViewBinFile.Option.Add(OptionItem.PwmPsuedoBit, "12-bit", 3L);
                BaseViewBinFile.Option.Add(OptionItem.SinkCurrentOption, 5, 5L);
                break;
            case ChipSeries.NY7P15:
            case ChipSeries.NY7P25:
                BaseViewBinFile.Option.Add(OptionItem.SinkCurrentOption, 3, 3L);
                BaseViewBinFile.Option.Add(OptionItem.PpBufferOption, 3, 3L);
                BaseViewBinFile.Option.Add(OptionItem.PushPullRampUpDownSpeed, PushPullRampUpDownSpeedType.Slowest, 0L);
                break;
        }
        // Masks P28704 through P28709 get a 1/4 duty with code 0, and any other mask gets 1/8 with
        // code 7.
        switch (BaseViewBinFile.Chip.MaskPN) {
            case MaskRomId.P28704:
            case MaskRomId.P28705:
            case MaskRomId.P28706:
            case MaskRomId.P28707:
            case MaskRomId.P28708:
            case MaskRomId.P28709:
                BaseViewBinFile.Option.Add(OptionItem.Rq1lDuty, "1/4, 1/4, 1/4", 0L);
                break;

            default:
                BaseViewBinFile.Option.Add(OptionItem.Rq1lDuty, "1/8, 1/8, 1/8", 7L);
                break;
        }
        // PWM is rewritten only when present: Ultra keeps code 11, and any other value becomes
        // Normal with code 1.
        if (BaseViewBinFile.Option.ContainsKey(OptionItem.PWM)) {
            if (BaseViewBinFile.GetOption<PWMTypes>(OptionItem.PWM).Value == PWMTypes.Ultra) {
                BaseViewBinFile.Option.Add(OptionItem.PWM, PWMTypes.Ultra, 11L);
            }
            else {
                BaseViewBinFile.Option.Add(OptionItem.PWM, PWMTypes.Normal, 1L);
            }
        }
    }

    /// <summary>
    /// Empty, so no Q-code options are set for this format.
    /// </summary>
    protected override void QCodeOptionSetting() { }

    /// <summary>
    /// Built anew on each access, with the same map types as NY7BinFileReader.
    /// </summary>
    protected override BaseOptionRegister OptionRegister => new Map_VALRATRA_OptionRegister();
    protected override System.Collections.Generic.Dictionary<PinType, BaseOptionRegister> PinsOptionRegister => new Map_VALRATRA_PinsOptionRegister();
}
