/*
 * Reads NY8LA-family bin files into a TELTENIX view and turns the chip's 48-byte configuration
 * block into option and pin settings. GetConfig cuts that block out of the raw data.
 * AnalysisOption and AnalysisPinsOption pass it on to the base reader, and the two register-map
 * properties tell the base how to decode it. SpecialOptionSetting first rejects files from older
 * tools or with unsupported NY8LP15A bits. It then picks body constants for the chip, prunes the
 * options the chip lacks, adds voltage, IR-frequency and tone-patch options, and gives each pin an
 * IO mode. Frequency depends on the oscillator clock option.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Map;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Bin.Core.Options;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    internal class NY8LABinFileReader : MicronsByteBinFileReader
    {
        internal NY8LABinFileReader(string fileName) : base(fileName) { }

        internal NY8LABinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream) { }

        /// <summary>
        /// Hands the config chunk to the view's Convert together with the mask ROM body id for the
        /// chip; when GetObject yields null, the null-conditional skips the call.
        /// </summary>
        protected override void ConfigBlockSetting(BinaryReader binaryReader, RiffChunk infoChunk) =>
            GetObject<TELTENIXViewBinFile>(BinFile)?.Convert(new QuanenoRiffTELTENIXConfigBlockInfo(BinaryReader, infoChunk, MaskRomManager.GetBody(BinFileInfo.Chip).Id));

        /// <summary>
        /// With no OscillatorClock option the value is 15625; otherwise it halves with each step
        /// down in clock: M8 gives 15625, M4 7812.5, M2 3906 and K500 976, and any other clock
        /// value also gives 15625.
        /// </summary>
        protected override double Frequency =>
            !BaseViewBinFile.Option.ContainsKey(OptionItem.OscillatorClock) ? 15625D :
            OptionValue<OscillatorClockType>(OptionItem.OscillatorClock) switch
            {
                OscillatorClockType.K500 => 976.0,
                OscillatorClockType.M2 => 3906.0,
                OscillatorClockType.M4 => 7812.5,
                OscillatorClockType.M8 => 15625.0,
                _ => 15625.0
            };

        /// <summary>
        /// The view is cast to MicronsViewBinFile so that Convert is resolved on that type when the
        /// NY8LA Nyasm info record is applied.
        /// </summary>
        protected override void NyasmOptionSetting(BinaryReader reader, RiffChunk infoChunk) =>
            ((MicronsViewBinFile?)GetObject<TELTENIXViewBinFile>(BinFile))?.Convert(new QuanenoRiffNY8LABinFileInfo(BinaryReader, infoChunk));

        /// <summary>
        /// This override and the QCode one below are empty, so those chunks add no options for this
        /// chip.
        /// </summary>
        protected override void QSpeechOptionSetting(BinaryReader reader, RiffChunk infoChunk) { }

        protected override void QCodeOptionSetting(BinaryReader reader, RiffChunk infoChunk) { }

        /// <summary>
        /// Each access builds a new view bound to this reader.
        /// </summary>
        protected override IBinFile GetBinFile => new TELTENIXViewBinFile(this);

        /// <summary>
        /// Order matters here: pruning runs before Voltage, IrFrequency and the tone-patch options
        /// are added, so those survive it, and pin IO modes are set last from the pin options
        /// already in place.
        /// </summary>
        protected override void SpecialOptionSetting()
        {
            // For OTP chips, files saved by either IDE below the version given for it are
            // rejected; && binds tighter than ||, so each version check applies only together with
            // its own application name.
            if (!BinFile.Chip.IsMaskChip)
            {
                if (BinFile.ApplicationName == ToolId.NYDK_IDE.GetDescription() && BinFile.ApplicationVersion.CompareTo(new QuanenoRiffFileInfo.QuanenoRiffFileVersion(2, 22, 190830, 0), false) < 0 ||
                    BinFile.ApplicationName == ToolId.NYDK_SimulatorIDE.GetDescription() && BinFile.ApplicationVersion.CompareTo(new QuanenoRiffFileInfo.QuanenoRiffFileVersion(1, 13, 0, 653), false) < 0)
                    throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
            }

            // For NY8LP15A, bits 1 and 2 of config byte 1 must both be clear; for example, byte
            // 0x04 gives (0x04 >> 1) & 3 = 2, and the file is rejected as old.
            if (!BaseViewBinFile.Chip.IsMaskChip)
                if (BaseViewBinFile.Chip.OtpPN == OtpId.NY8LP15A &&
                    ((GetConfig(EvData)[1] >> 1) & 0b11) != 0)
                    throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);

            NYASMOptionSetting();

            // Unknown mask or OTP part numbers fall back to the TELTENIX030A constants instead of
            // failing.
            INY8LBodyConstants constant;
            // Mask chips are chosen by MaskPN and OTP chips by OtpPN; NY8LP10A and NY8LP15A share
            // one constants class.
            if (BaseViewBinFile.Chip.IsMaskChip)
                constant = BaseViewBinFile.Chip.MaskPN switch
                {
                    MaskRomId.TELTENIX20A => new TELTENIX020A_BodyConstants(),
                    MaskRomId.TELTENIX30A => new TELTENIX030A_BodyConstants(),
                    MaskRomId.TELTENIX50A => new TELTENIX050A_BodyConstants(),
                    _ => new TELTENIX030A_BodyConstants()
                };
            else
                constant = BaseViewBinFile.Chip.OtpPN switch
                {
                    OtpId.TELTENIX05A => new NY8LP05A_BodyConstants(),
                    OtpId.NY8LP10A or OtpId.NY8LP15A => new NY8LP10A_BodyConstants(),
                    _ => new TELTENIX030A_BodyConstants()
                };

            // Removes every register-map option that these constants do not list, so later steps
            // see only the options this chip body supports.
            OptimizationOption(constant);

            // Voltage is read through the constants' own register rather than through the shared
            // map.
            BaseViewBinFile.Option.Add(OptionItem.Voltage, constant.GetVoltageRegister, EvData, BinFileInfo.ChipSeries);

            // Only at the K500 clock is the IR frequency field remapped; any IrFrequency option
            // already read is dropped first so that the remapped one replaces it.
            if (BaseViewBinFile.TryGetOption(OptionItem.OscillatorClock, out Option<OscillatorClockType>? oscillatorClockOption) &&
                oscillatorClockOption.Value == OscillatorClockType.K500)
            {
                if (BaseViewBinFile.Option.ContainsKey(OptionItem.IrFrequency))
                    BaseViewBinFile.Option.Remove(OptionItem.IrFrequency);

                // The last three arguments, used as in the patch loop below, place a 5-bit field
                // at OptionAddress + 6 from bit 0; five bits cover exactly the 32 codes listed,
                // and K3125 is the default.
                BaseViewBinFile.Option.Add(OptionItem.IrFrequency,
                                           new Register<IrFrequencyType>(IrFrequencyType.K3125,
                                                                         new Dictionary<int, IrFrequencyType>
                                                                         {
                                                                             {0, IrFrequencyType.K25000},
                                                                             {1, IrFrequencyType.K12500},
                                                                             {2, IrFrequencyType.K8333},
                                                                             {3, IrFrequencyType.K6250},
                                                                             {4, IrFrequencyType.K5000},
                                                                             {5, IrFrequencyType.K4167},
                                                                             {6, IrFrequencyType.K3571},
                                                                             {7, IrFrequencyType.K3125},
                                                                             {8, IrFrequencyType.K2778},
                                                                             {9, IrFrequencyType.K2500},
                                                                             {10, IrFrequencyType.K2273},
                                                                             {11, IrFrequencyType.K2083},
                                                                             {12, IrFrequencyType.K1923},
                                                                             {13, IrFrequencyType.K1786},
                                                                             {14, IrFrequencyType.K1667},
                                                                             {15, IrFrequencyType.K1563},
                                                                             {16, IrFrequencyType.K1471},
                                                                             {17, IrFrequencyType.K1389},
                                                                             {18, IrFrequencyType.K1316},
                                                                             {19, IrFrequencyType.K1250},
                                                                             {20, IrFrequencyType.K1190},
                                                                             {21, IrFrequencyType.K1136},
                                                                             {22, IrFrequencyType.K1087},
                                                                             {23, IrFrequencyType.K1042},
                                                                             {24, IrFrequencyType.K1000},
                                                                             {25, IrFrequencyType.K962},
                                                                             {26, IrFrequencyType.K926},
                                                                             {27, IrFrequencyType.K893},
                                                                             {28, IrFrequencyType.K862},
                                                                             {29, IrFrequencyType.K833},
                                                                             {30, IrFrequencyType.K806},
                                                                             {31, IrFrequencyType.K781}
                                                                         }, constant.OptionAddress + 6, 0, 5), EvData, BinFileInfo.ChipSeries);
            }

            // Each tone has 16 patch entries packed four per byte as 2-bit codes: tone 1 sits in
            // bytes OptionAddress + 26 to + 29 and tone 2 in + 30 to + 33; for example, i = 5
            // reads byte + 27 at shift 2.
            var pattics = new List<Option<PercentageType>>();
            var patticsN = new List<Option<PercentageType>>();
            for (var i = 0; i < 16; i++)
            {
                // An entry is appended only when GetOption returns an Option<PercentageType>, so a
                // skipped entry shortens the list and shifts the index of every later entry.
                if (new Register<PercentageType>(PercentageType.C100,
                                                 new Dictionary<int, PercentageType>
                                                 {
                                                     {0, PercentageType.C100},
                                                     {1, PercentageType.C50},
                                                     {2, PercentageType.C25},
                                                     {3, PercentageType.C00}
                                                 }, constant.OptionAddress + 26 + i / 4, (i % 4) * 2, 2).GetOption(EvData, BinFileInfo.ChipSeries, OptionItem.PatchPercentage) is Option<PercentageType> patti)
                    pattics.Add(patti);

                if (new Register<PercentageType>(PercentageType.C100,
                                                 new Dictionary<int, PercentageType>
                                                 {
                                                     {0, PercentageType.C100},
                                                     {1, PercentageType.C50},
                                                     {2, PercentageType.C25},
                                                     {3, PercentageType.C00}
                                                 }, constant.OptionAddress + 30 + i / 4, (i % 4) * 2, 2).GetOption(EvData, BinFileInfo.ChipSeries, OptionItem.PatchPercentage) is Option<PercentageType> pattin)
                    patticsN.Add(pattin);
            }

            // Both lists are always built, but they become options only on chips whose constants
            // support tone patch.
            if (constant.SupportTonePatch)
            {
                BaseViewBinFile.Option.Add(OptionItem.Tone1PatchSetting, pattics);
                BaseViewBinFile.Option.Add(OptionItem.Tone2PatchSetting, patticsN);
            }

            // adcCount is the total number of definition pins that support I2C, while ipinCount
            // counts the I2C-capable matched pins seen so far; their difference feeds the ADC test
            // below.
            var ipinCount = 0;
            var adcCount = Pins.Count(definitionPin => definitionPin.Supports(MicronPinFunction.I2C));

            foreach (var definitionPin in Pins)
            {
                // A view pin matches a definition pin when its PinType text equals the
                // definition's port and feet joined together.
                foreach (var originPin in BaseViewBinFile.Pins.Where(pin => pin.Value.GetOption<PinType>(OptionItem.PinType).Text == $"{definitionPin.Port}{definitionPin.Feet}"))
                    if (originPin.Value is Pin pin)
                    {
                        // Options for functions this pin lacks are removed before IO mode
                        // selection, so the enabled checks below only ever see supported
                        // functions.
                        if (!definitionPin.Supports(MicronPinFunction.OP_Out) &&
                            !definitionPin.Supports(MicronPinFunction.OSC))
                            pin.Option.Remove(OptionItem.External_OscillatorClock);

                        // Interrupt and reset each carry two options, and both are removed when
                        // the pin lacks the function.
                        var irregularOptions = new Dictionary<MicronPinFunction, Tuple<OptionItem, OptionItem>>
                                               {
                                                   {MicronPinFunction.INT, new Tuple<OptionItem, OptionItem>(OptionItem.Interrupt, OptionItem.InterruptInputType)},
                                                   {MicronPinFunction.RES, new Tuple<OptionItem, OptionItem>(OptionItem.Reset, OptionItem.ResetInputType)}
                                               };
                        foreach (var irregularOption in irregularOptions.Where(irregularOption => !definitionPin.Supports(irregularOption.Key)))
                        {
                            pin.Option.Remove(irregularOption.Value.Item1);
                            pin.Option.Remove(irregularOption.Value.Item2);
                        }

                        var otherOptions = new Dictionary<MicronPinFunction, OptionItem>
                                           {
                                               {MicronPinFunction.RF_CA, OptionItem.Rfc},
                                               {MicronPinFunction.PWM, OptionItem.PWM},
                                               {MicronPinFunction.BUZZER, OptionItem.BUZEN},
                                               {MicronPinFunction.L_CD, OptionItem.EL},
                                               {MicronPinFunction.IRTX, OptionItem.IrTxCurrent},
                                               {MicronPinFunction.SPI, OptionItem.Spi},
                                               {MicronPinFunction.KEY, OptionItem.KeyStrobe},
                                               {MicronPinFunction.SEG, OptionItem.Segment},
                                               {MicronPinFunction.NFC, OptionItem.Nfc},
                                               {MicronPinFunction.NFCOUT, OptionItem.NfcMonitor}
                                           };
                        foreach (var otherOption in otherOptions.Where(otherOption => !definitionPin.Supports(otherOption.Key)))
                            pin.Option.Remove(otherOption.Value);

                        // Pins without I2C lose the Adc option; the others raise ipinCount before
                        // their own ADC test, so that test already counts the pin itself.
                        if (!definitionPin.Supports(MicronPinFunction.I2C))
                            pin.Option.Remove(OptionItem.Adc);
                        else
                            ipinCount++;

                        // First priority: the first enabled option the loop finds among
                        // oscillator, interrupt, reset, NFC and NFC monitor sets the mode and ends
                        // the scan.
                        var machingModes = new Dictionary<OptionItem, PinIoModeType>
                                           {
                                               {OptionItem.External_OscillatorClock, PinIoModeType.Osc},
                                               {OptionItem.Interrupt, PinIoModeType.Interrupt},
                                               {OptionItem.Reset, PinIoModeType.Reset},
                                               {OptionItem.Nfc, PinIoModeType.Nfc},
                                               {OptionItem.NfcMonitor, PinIoModeType.NfcMonitor}
                                           };
                        foreach (var machingMode in machingModes)
                            if (PinOptionCompare(pin, machingMode.Key, SwitchType.Enabled))
                            {
                                pin.Option.Add(OptionItem.PinIOMode, machingMode.Value);
                                break;
                            }

                        // With no mode yet, ADC wins when OADCEN and the pin's Adc are enabled and
                        // adcCount - ipinCount is at most bits 5-6 of byte OptionAddress + 16; for
                        // example, 4 I2C pins, 2 counted so far and a byte of 0x40 give 2 <= 2, so
                        // the pin gets Adc.
                        if (!pin.Option.ContainsKey(OptionItem.PinIOMode))
                            //マトリクスキー(入力用)
                            if (OptionCompare(OptionItem.OADCEN, SwitchType.Enabled) &&
                                PinOptionCompare(pin, OptionItem.Adc, SwitchType.Enabled) &&
                                adcCount - ipinCount <= ((EvData[constant.OptionAddress + 16] >> 5) & 0x3))
                                pin.Option.Add(OptionItem.PinIOMode, PinIoModeType.Adc);
                            else
                                //波形出力
                            if (PinOptionCompare(pin, OptionItem.Rfc, SwitchType.Enabled))
                            {
                                // An RFC pin becomes InOut instead when bit 4 of byte
                                // OptionAddress + 11 is set and its PORT_EN option is enabled.
                                if (((EvData[constant.OptionAddress + 11] >> 4) & 1) == 1 &&
                                    PinOptionCompare(pin, OptionItem.PORT_EN, SwitchType.Enabled))
                                    pin.Option.Add(OptionItem.PinIOMode, PinIoModeType.InOut);
                                else
                                    pin.Option.Add(OptionItem.PinIOMode, PinIoModeType.Rfc);
                            }
                            else
                            {
                                //周辺機能の確認
                                var orOptions = new Dictionary<OptionItem, PinIoModeType>
                                                {
                                                    {OptionItem.EL, PinIoModeType.EL},
                                                    {OptionItem.IrTxCurrent, PinIoModeType.IrTx},
                                                    {OptionItem.Spi, PinIoModeType.Spi},
                                                    {OptionItem.KeyStrobe, PinIoModeType.KeyStrobe},
                                                    {OptionItem.PWM, PinIoModeType.Pwm},
                                                    {OptionItem.BUZEN, PinIoModeType.Buzzer},
                                                    {OptionItem.Segment, PinIoModeType.Segment}
                                                };
                                // Otherwise the first enabled peripheral option gives the mode,
                                // and a pin with none of them enabled falls back to InOut.
                                foreach (var orOption in orOptions)
                                    if (PinOptionCompare(pin, orOption.Key, SwitchType.Enabled))
                                    {
                                        pin.Option.Add(OptionItem.PinIOMode, orOption.Value);
                                        break;
                                    }

                                if (!pin.Option.ContainsKey(OptionItem.PinIOMode))
                                    pin.Option.Add(OptionItem.PinIOMode, PinIoModeType.InOut);
                            }
                    }
            }
        }

        /// <summary>
        /// Walks the keys of a freshly built register map; keys that the view does not hold are
        /// passed over.
        /// </summary>
        protected void OptimizationOption(INY8LBodyConstants constant)
        {
            foreach (var optionItem in OptionRegister.Keys)
                if (!constant.Options.Any(option => optionItem == option) &&
                    BaseViewBinFile.Option.ContainsKey(optionItem))
                    BaseViewBinFile.Option.Remove(optionItem);
        }

        /// <summary>
        /// Both analyses receive only the 48-byte config slice, not the whole data array.
        /// </summary>
        protected override void AnalysisOption(byte[] datas) => base.AnalysisOption(GetConfig(datas));

        protected override void AnalysisPinsOption(byte[] datas) => base.AnalysisPinsOption(GetConfig(datas));

        /// <summary>
        /// Copies 48 bytes starting at offset 768 for mask chips and 1920 for OTP chips, so a mask
        /// chip yields bytes 768 to 815; the source must hold at least offset + 48 bytes, or the
        /// indexing throws.
        /// </summary>
        protected byte[] GetConfig(byte[] datas)
        {
            var configDatas = new byte[48];
            for (var i = 0; i < configDatas.Length; i++)
                configDatas[i] = datas[(BinFile.Chip.IsMaskChip ? 768 : 1920) + i];

            return configDatas;
        }

        /// <summary>
        /// Each access to either property builds a new map instance.
        /// </summary>
        protected override BaseOptionRegister OptionRegister => new Map_TELTENIX_OptionRegister();
        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister => new Map_TELTENIX_PinsOptionRegister();
    }
}
