/*
 * Reads NY5 word-based bin files through the same hook set as the other Microns readers, with a
 * frequency of 7812.5. Config block, QCode and NYASM chunks are converted into an NY5ViewBinFile,
 * and QSpeech chunks are ignored. SpecialOptionSetting runs the package test and chip probing,
 * then checks pin oscillator settings. It rejects one obsolete oscillator setup on a single mask
 * part. Files from tools older than version 1.60 stop after the oscillator and IR handling; newer
 * ones also get reset, LVR and WDT settings and have their channel options removed.
 */
using System;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
	/// <summary>
	/// NY5單晶片 OTP
	/// </summary>
	internal class NY5BinFileReader : MicronsWordBinFileReader
    {
        #region - Construction -
        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="fileName"></param>
        internal NY5BinFileReader(string fileName) : base(fileName) { }
        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="releaseStream"></param>
        internal NY5BinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream) { }
        #endregion
        #region - IBinFileReader -
        #region - Properties -
        #region - Information -
        /// <summary>
        /// 頻率
        /// </summary>
        protected override double Frequency { get { return 7812.5; } }
        #endregion
        #endregion
        #region - Setting -
        #region - SerialNumber -
        /// <summary>
        /// QSpeech chunks are accepted but produce no options for this chip.
        /// </summary>
        protected override void QSpeechOptionSetting(BinaryReader reader, RiffChunk infoChunk) { }
        #endregion
        #region - ConfigulationBlock -
        protected override void ConfigBlockSetting(BinaryReader binaryReader, RiffChunk infoChunk)
        {
            // The info object also gets the mask ROM body id looked up for the chip.
            GetObject<NY5ViewBinFile>(BinFile)?.Convert(new QuanenoRiffNY5ConfigBlockInfo(BinaryReader, infoChunk, MaskRomManager.GetBody(BinFileInfo.Chip).Id));
        }
        #endregion
        #region - QCode -
        protected override void QCodeOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            // The QCode info is read through the reader's BinaryReader property, not the reader
            // parameter.
            GetObject<NY5ViewBinFile>(BinFile)?.Convert(new QuanenoRiffNY5QCodeInformation(BinaryReader, infoChunk));
        }
        #endregion
        #region - VersionDevelopment -
        /// <summary>
        /// 開發資訊設定
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="infoChunk"></param>
        protected override void NyasmOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            (GetObject<NY5ViewBinFile>(BinFile) as MicronsViewBinFile)?.Convert(new QuanenoRiffNY5BinFileInfo(BinaryReader, infoChunk));
        }
        #endregion
        #region - UserDefinition -
        /// <summary>
        /// SpecialOptionSetting
        /// </summary>
        protected override void SpecialOptionSetting()
        {
            var version = GetToolVersion();
            PackageTest(version);
            // Unlike the other readers shown, chip probing runs here too, between the package test
            // and reset probing.
            ChipProbing(version);
            // Reset probing is called with index 0 and the fixed byte table as given.
            ChipResetProbing(0, new byte[] { 0X00, 0X03, 0X10, 0X03, 0X20, 0X03, 0X30, 0X03, 0XB0, 0X03, 0X04, 0X02, 0XB0, 0X03, 0X07, 0X02, 0XFA, 0X03 });
            NYASMOptionSetting();
            // Pins are matched to definition pins by port plus pin number, as text.
            foreach (MicronPin definitionPin in Pins)
                foreach (var pin in BaseViewBinFile.Pins.Where(pin => pin.Value.GetOption<PinType>(OptionItem.PinType).Text == $"{definitionPin.Port}{definitionPin.Feet}"))
                    if (pin.Value is Pin targetPin)
                    {
                        // The series values are compared as ints. All of these must hold for the
                        // throw: NY60 series, mask NY64A016S05, port 3 pin 2, and an oscillator
                        // option that is Disabled.
                        if ((int)BinFile.Chip.ChipSeries == (int)ChipSeries.NY60 &&
                            new MaskRomId[] { MaskRomId.NY64A016S05 }.Any(id => id == BinFile.Chip.MaskPN) &&
                            definitionPin.Port == MicronPort.Port3 && definitionPin.Feet == 2 &&
                            targetPin.TryGetOption<SwitchType>(OptionItem.Oscillator, out var option) &&
                            option.Value == SwitchType.Disabled)
                            //已死亡功能 - OscPin為IN
                            throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
                        // A pin without built-in OSC support must not carry an oscillator option.
                        if (!definitionPin.Supports(MicronPinFunction.BuildInOSC) &&
                            targetPin.Option.ContainsKey(OptionItem.Oscillator))
                            targetPin.Option.Remove(OptionItem.Oscillator);
                        // A built-in OSC pin whose oscillator is Disabled switches the chip-level
                        // oscillator to INT_EXT.
                        if (definitionPin.Supports(MicronPinFunction.BuildInOSC) &&
                            targetPin.TryGetOption<SwitchType>(OptionItem.Oscillator, out var isOsc) &&
                            isOsc.Value == SwitchType.Disabled)
                            BaseViewBinFile.Option.Add(OptionItem.Oscillator, OscillatorType.INT_EXT, 0L, null);
                    }
            // If no pin set the oscillator above, it falls back to INT.
            if (!BaseViewBinFile.Option.ContainsKey(OptionItem.Oscillator))
                BaseViewBinFile.Option.Add(OptionItem.Oscillator, OscillatorType.INT, 1L, null);
            if (Pins.All(pin => !pin.Supports(MicronPinFunction.IR)))
                foreach (var item in new OptionItem[] { OptionItem.IrFrequency, OptionItem.IrCarry })
                    if (BaseViewBinFile.Option.ContainsKey(item))
                        BaseViewBinFile.Option.Remove(item);
            // The version is compared against (1, 60). Example: a file from tool version 1.59
            // compares below, so it returns here and keeps its channel options and gets no reset,
            // LVR or WDT entries.
            if (((ProductVersion)Info.Version).CompareTo(1, 60) < 0)
                return;
            // A pin whose I/O mode digital code is 5 or 7 enables external reset, and the
            // ContainsKey check stops a second pin from adding it again.
            foreach (var item in BaseViewBinFile.Pins)
                if ((item.Value.GetOption<PinIoModeType>(OptionItem.PinIOMode).Digital == 5 ||
                     item.Value.GetOption<PinIoModeType>(OptionItem.PinIOMode).Digital == 7) &&
                    !BaseViewBinFile.Option.ContainsKey(OptionItem.ExternalReset))
                    BaseViewBinFile.Option.Add(OptionItem.ExternalReset, SwitchType.Enabled, 1L, null);
            // With no such pin, external reset is recorded as Disabled.
            if (!BaseViewBinFile.Option.ContainsKey(OptionItem.ExternalReset))
                BaseViewBinFile.Option.Add(OptionItem.ExternalReset, SwitchType.Disabled, 0L, null);
            BaseViewBinFile.Option.Add(OptionItem.LVR, SwitchType.Enabled, 1L, null);
            BaseViewBinFile.Option.Add(OptionItem.WDT, SwitchType.Enabled, 1L, null);
            // These four channels' mode and number options are removed whenever present.
            foreach (var item in new OptionItem[] {
                OptionItem.ChannelMode0, OptionItem.Channel1, OptionItem.ChannelMode1,
                OptionItem.Channel2, OptionItem.ChannelMode2, OptionItem.Channel3,
                OptionItem.ChannelMode3 })
                if (BaseViewBinFile.Option.ContainsKey(item))
                    BaseViewBinFile.Option.Remove(item);
        }
        #endregion
        /// <summary>
        /// GetBinFile
        /// </summary>
        protected override IBinFile GetBinFile => new NY5ViewBinFile(this);
        #endregion
        #endregion
        /// <summary>
        /// A new register map is built on each read of the property.
        /// </summary>
        protected override BaseOptionRegister OptionRegister => new Map.Map_NY5_OptionRegister();
        protected override System.Collections.Generic.Dictionary<PinType, BaseOptionRegister> PinsOptionRegister => new Map.Map_NY5_PinsOptionRegister();
    }
}
