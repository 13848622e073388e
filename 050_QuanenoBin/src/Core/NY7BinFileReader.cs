/*
 * Reads NY7 bin files through MicronsWordBinFileReader by overriding its hooks: a fixed frequency,
 * conversion of the config-block and NYASM info chunks into an NY7ViewBinFile, and a
 * SpecialOptionSetting pass that fills the view's option table. That pass checks the package,
 * probes the chip and applies NYASM options. It then throws BIN_FILE_OLD when an IrTx pin is not
 * supported by the mask ROM, and writes a fixed set of option values, some chosen by chip series
 * or mask part number. The register maps come back as new Map_VALRATRA instances.
 */
namespace Quaneno.Bin.Core;

using Configure.Core;
using Map;
using Quaneno.Core;
using Options;
using System;
using System.Collections.Generic;
using System.IO;
using Util;

/// <summary>
/// Microns file reader implementation
/// </summary>
internal class NY7BinFileReader : MicronsWordBinFileReader {
    internal NY7BinFileReader(string fileName)
        : base(fileName)
    {
    }

    internal NY7BinFileReader(Stream stream, bool releaseStream)
        : base(stream, releaseStream)
    {
    }

    /// <summary>
    /// Fixed at 7812.5 for every file this reader handles; NY7PastBinFileReader uses the same
    /// value.
    /// </summary>
    protected override double Frequency => 7812.5;

    /// <summary>
    /// Left empty, so no QSpeech options are taken from the info chunk.
    /// </summary>
    protected override void QSpeechOptionSetting(BinaryReader reader, RiffChunk infoChunk) { }

    protected override void ConfigBlockSetting(BinaryReader binaryReader, RiffChunk infoChunk)
    {
        // The null-conditional call skips the conversion when GetObject returns null; otherwise
        // the chunk is converted together with the Id of the chip's mask ROM body.
        GetObject<NY7ViewBinFile>(BinFile)?.Convert(new QuanenoRiffNY7ConfigBlockInfo(BinaryReader, infoChunk, MaskRomManager.GetBody(BinFileInfo.Chip).Id));
    }

    /// <summary>
    /// Left empty, so no Q-code options are taken from the info chunk.
    /// </summary>
    protected override void QCodeOptionSetting(BinaryReader reader, RiffChunk infoChunk) { }

    protected override void NyasmOptionSetting(BinaryReader reader, RiffChunk infoChunk)
    {
        // The NYASM info chunk is converted into the view the same way, and is skipped when
        // GetObject returns null.
        GetObject<NY7ViewBinFile>(BinFile)?.Convert(new QuanenoRiffNY7BinFileInfo(BinaryReader, infoChunk));
    }

    /// <summary>
    /// A new NY7ViewBinFile bound to this reader is created on each access.
    /// </summary>
    protected override IBinFile GetBinFile => new NY7ViewBinFile(this);

    /// <summary>
    /// Order matters here: ExternalReset is written Disabled before the pin loop can add an Enabled
    /// entry, and the PWM step at the end reads the value already in the table.
    /// </summary>
    protected override void SpecialOptionSetting()
    {
        var view = GetObject<MicronsViewBinFile>(BinFile);
        // The tool version read from the file is passed to PackageTest before any option is
        // written.
        var version = GetToolVersion();

        PackageTest(version);
        // The probe arguments are the same for every file this reader handles.
        ChipResetProbing(0x800, [0x80, 0x0F, 0x00, 0x00]);
        NYASMOptionSetting();
        BaseViewBinFile.Option.Add(OptionItem.ExternalReset, SwitchType.Disabled, 0L);

        // IrTx対応確認
        var target = MaskRomManager.GetBody(BaseViewBinFile.Chip.MaskPN) as IMicronMaskRom;
        foreach (var pinInfo in BaseViewBinFile.Pins) {
            // Pins without a PinIOMode option are skipped entirely, including the IrTx check.
            if (pinInfo.Value.TryGetOption<PinIoModeType>(OptionItem.PinIOMode, out var ioMode)) {
                if (ioMode.Value == PinIoModeType.Reset) {
                    BaseViewBinFile.Option.Add(OptionItem.ExternalReset, SwitchType.Enabled, 1L);
                }

                // The IrTx check runs only when the mask ROM implements IMicronMaskRom and the pin
                // has a PinType. Its text is compared with port and feet joined, e.g. port "A"
                // with feet 3 matches "A3".
                if (target is not null
                    && ioMode.Value == PinIoModeType.IrTx
                    && pinInfo.Value.TryGetOption<PinType>(OptionItem.PinType, out var pin)) {
                    foreach (var info in target.Pins) {
                        if (pin.Text != $"{info.Port}{info.Feet}") continue;
                        // The first mask ROM pin whose name matches decides the outcome. If it
                        // supports IR_Tx_CD12722CD, the search ends; otherwise BIN_FILE_OLD is
                        // thrown. When no name matches, nothing is thrown.
                        if (info.Supports(MicronPinFunction.IR_Tx_CD12722CD)) {
                            break;
                        }
                        throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
                    }
                }
            }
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
        } else {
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
        // Series other than NY7P05, NY7P15 and NY7P25 get none of these options.
        switch (BinFileInfo.ChipSeries) {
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
        // PWM is rewritten only when already present. Ultra is re-added with code 11, and any
        // other value is re-added as Normal with code 1.
        if (BaseViewBinFile.Option.ContainsKey(OptionItem.PWM)) {
            if (BaseViewBinFile.GetOption<PWMTypes>(OptionItem.PWM).Value == PWMTypes.Ultra) {
                BaseViewBinFile.Option.Add(OptionItem.PWM, PWMTypes.Ultra, 11L);
            } else {
                BaseViewBinFile.Option.Add(OptionItem.PWM, PWMTypes.Normal, 1L);
            }
        }
    }

    /// <summary>
    /// Both register maps are expression-bodied, so each access builds a new instance.
    /// </summary>
    protected override BaseOptionRegister OptionRegister => new Map_VALRATRA_OptionRegister();
    protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister => new Map_VALRATRA_PinsOptionRegister();
}
