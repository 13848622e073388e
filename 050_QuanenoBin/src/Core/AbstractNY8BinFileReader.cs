/*
 * Reads NY8-family binary files by adapting the Microns word-file reader, and turns raw
 * configuration words, resources and chip definitions into display options. Option and pin
 * analysis see only the trailing 16 configuration words, through GetConfig. SpecialOptionSetting
 * rejects files whose configuration version is not positive. It then records checksum support and
 * whether the EV data carries an in-system-programming image. The protected helpers prune chip and
 * pin options to what an INY8BodyConstants body lists, relabel the input-high voltage, and add
 * version-gated special registers. Derived classes call these helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Map;
using Quaneno.Bin.Properties;
using Quaneno.Core;
using Quaneno.Util;
using InputVoltageLevel = Quaneno.Bin.Core.Options.InputVoltageLevel;

namespace Quaneno.Bin.Core {
    /// <summary>
    /// Base reader for NY8 bin files; RIFF speech and code option chunks are ignored, and only the
    /// NYASM chunk is converted.
    /// </summary>
    internal abstract class AbstractNY8BinFileReader : MicronsWordBinFileReader {
        #region Constructors and Destructors

        /// <summary>
        /// AbstractNY8BinFileReader 的新執行個體。
        /// </summary>
        /// <param name="fileName">檔案名稱。</param>
        internal AbstractNY8BinFileReader(string fileName) : base(fileName) { }

        /// <summary>
        /// AbstractNY8BinFileReader 的新執行個體。
        /// </summary>
        /// <param name="stream">檔案。</param>
        /// <param name="releaseStream">釋放檔案。</param>
        internal AbstractNY8BinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream) { }

        #endregion

        #region Internal Static Members

        /// <summary>
        /// Maps an oscillator clock setting to its frequency in hertz.
        /// </summary>
        internal static class OscillatorClockConverter {
            #region Static Members

            /// <summary>
            /// Every entry is a frequency in hertz, so K455 maps to 455000 and M14_4 maps to
            /// 14400000.
            /// </summary>
            private static readonly Dictionary<OscillatorClockType, double> COLLECTION =
                new Dictionary<OscillatorClockType, double>
                {
                    {OscillatorClockType.K455,455000d},
                    {OscillatorClockType.M1,1000000d},
                    {OscillatorClockType.M2,2000000d},
                    {OscillatorClockType.M4,4000000d},
                    {OscillatorClockType.M6,6000000d},
                    {OscillatorClockType.M8,8000000d},
                    {OscillatorClockType.M10,10000000d},
                    {OscillatorClockType.M12,12000000d},
                    {OscillatorClockType.M16,16000000d},
                    {OscillatorClockType.M20,20000000d},
                    {OscillatorClockType.M24,24000000d},
                    {OscillatorClockType.M32,32000000d},
                    {OscillatorClockType.M14_4,14400000},
                    {OscillatorClockType.M13_6,13600000},
                    {OscillatorClockType.M19_2,19200000},
                    {OscillatorClockType.M20_8,20800000}
                };

            /// <summary>
            /// Fallback key for clock values that have no entry in COLLECTION.
            /// </summary>
            private static OscillatorClockType DEFAULT_VALUE => OscillatorClockType.M20;

            #endregion

            #region Internal Static Methods
            /// <summary>
            /// Returns the mapped frequency, or 20000000 Hz for any value not in COLLECTION.
            /// </summary>
            internal static double Convert(OscillatorClockType value) {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            #endregion
        }

        #endregion

        /// <summary>
        /// Uses the file's oscillator clock option when it is present; otherwise it uses 20 MHz.
        /// </summary>
        protected override double Frequency {
            get {
                if (this.BaseViewBinFile.Option.ContainsKey(OptionItem.OscillatorClock))
                {
                    return OscillatorClockConverter.Convert(this.OptionValue<OscillatorClockType>(OptionItem.OscillatorClock));
                }
                return OscillatorClockConverter.Convert(OscillatorClockType.M20);
            }
        }

        #region Protected Overridden Methods

        protected override void NyasmOptionSetting(BinaryReader reader, RiffChunk infoChunk) {
            // Decodes the info chunk with the reader's own BinaryReader rather than the reader
            // parameter. Nothing is converted when the bin file is not an AbstractNY8ViewBinFile.
            this.GetObject<AbstractNY8ViewBinFile>(this.BinFile)?.Convert(new QuanenoRiffNY8BinFileInfo(this.BinaryReader, infoChunk));
        }

        protected override void QSpeechOptionSetting(BinaryReader reader, RiffChunk infoChunk) { }

        protected override void QCodeOptionSetting(BinaryReader reader, RiffChunk infoChunk) { }

        protected override void AnalysisOption(ushort[] datas) {
            // The base analysis receives only the last 16 words, not the whole data array.
            base.AnalysisOption(this.GetConfig(datas));
        }

        protected override void AnalysisPinsOption(ushort[] datas) {
            base.AnalysisPinsOption(this.GetConfig(datas));
        }

        /// <summary>
        /// Copies the last 16 words in order, so the input must hold at least 16. For 20 words, i
        /// runs from 4 to 19 and config[0..15] = datas[4..19].
        /// </summary>
        protected virtual ushort[] GetConfig(ushort[] datas) {
            ushort[] config = new ushort[16];
            for (int i = datas.Length - config.Length; i < datas.Length; i++) {
                config[i - datas.Length + config.Length] = datas[i];
            }

            return config;
        }

        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister {
            get {
                // A new map is built on every read, so callers that use it repeatedly keep a local
                // copy.
                return new Map_NY8_PinsOptionRegister();
            }
        }

        protected override void SpecialOptionSetting() {
            MicronsViewBinFile binFile = this.GetObject<MicronsViewBinFile>(this.BinFile);

            // Files with no positive configuration version are rejected before any option is
            // added.
            if (OptionValue<int>(OptionItem.Configuration_Version) <= 0) {
                throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
            }

            this.NYASMOptionSetting();

            // Each flag is true with digital 1 only when the NYASM info reports support. A missing
            // view file or missing info gives false and 0.
            this.BaseViewBinFile.Option.Add(OptionItem.System_ROM,
                binFile?.NyasmBinFileInfo?.SupportReadCodeChecksum == true,
                binFile?.NyasmBinFileInfo?.SupportReadCodeChecksum == true ? 1 : 0);
            this.BaseViewBinFile.Option.Add(OptionItem.System_Program,
                binFile?.NyasmBinFileInfo?.SupportProgramChecksum == true,
                binFile?.NyasmBinFileInfo?.SupportProgramChecksum == true ? 1 : 0);

            // Tries each OTP id in the chip's group in turn. The first id that has an ISP resource
            // and readable EV data decides the option, and the loop then stops.
            foreach (OtpId type in OtpManager.GetRealSameGroup(this.BinFile.Chip.OtpPN)) {
                byte[] ispPrograms = Properties.Resources.ResourceManager.GetObject(type.GetDescription() + "_ISP_Program") as byte[];
                if (ispPrograms != null) {
                    BinBufferResult result = this.BinFile.GetRawData(RawDataType.Ev);
                    if (result.Ok) {
                        bool ispSupport = true;
                        for (int index = 0; index < ispPrograms.Length; index++) {
                            // The ISP image is expected at byte offset 34 of the EV buffer, and
                            // any mismatching byte means no ISP support.
                            if (result.Buffer[index + 34] != ispPrograms[index]) {
                                ispSupport = false;
                                break;
                            }
                        }

                        this.BaseViewBinFile.Option.Add(OptionItem.InSystemProgramingSoftware, ispSupport, ispSupport ? 1 : 0);
                        break;
                    }
                }
            }
        }



        /// <summary>
        /// Removes every chip option that the register map defines but the body constants do not
        /// list. Options outside the register map are kept.
        /// </summary>
        protected void OptimizationOption(INY8BodyConstants constant) {
            foreach (OptionItem item in this.OptionRegister.Keys.Where(optionItem => constant.Options.All(option => optionItem != option) && this.BaseViewBinFile.Option.ContainsKey(optionItem))) {
                this.BaseViewBinFile.Option.Remove(item);
            }
        }

        protected void OptimizationPinOption(INY8BodyConstants constant, Option<OscillatorType> highOscillator, Option<OscillatorType> lowOscillator) {
            // As OptimizationOption does for the chip options: every pin register option this
            // body does not list is removed from the pins that have it.
            Dictionary<PinType, BaseOptionRegister> pinsOptionRegister = this.PinsOptionRegister;
            foreach (KeyValuePair<PinType, IOption> pin in this.BaseViewBinFile.Pins.Where(pin => pinsOptionRegister.ContainsKey(pin.Key) && pin.Value is Pin)) {
                OptionList option = ((Pin)pin.Value).Option;
                foreach (OptionItem item in pinsOptionRegister[pin.Key].Keys.Where(optionItem => constant.PinOptions.All(pinOption => optionItem != pinOption) && option.ContainsKey(optionItem)).ToList()) {
                    option.Remove(item);
                }
            }

            // While an external crystal is chosen, the crystal pins of the chip are oscillator
            // pins.
            bool externalCrystal = highOscillator?.Value == OscillatorType.E_HXT || highOscillator?.Value == OscillatorType.E_XT || lowOscillator?.Value == OscillatorType.E_LXT;
            // Returns without changes unless an external crystal is selected and the chip body is
            // an IMicronMaskRom with pin definitions.
            if (!externalCrystal || !(MaskRomManager.GetBody(this.BinFile.Chip.ChipName) is IMicronMaskRom maskRom) || maskRom.Pins == null) {
                return;
            }
            // Every defined pin that can serve as XIN or XOUT and matches a pin in the file has
            // its IO mode set to Osc.
            foreach (MicronPin definitionPin in maskRom.Pins.Where(definitionPin => definitionPin.Supports(MicronPinFunction.XIN) || definitionPin.Supports(MicronPinFunction.XOUT))) {
                if (TryGetPin(this.BinFile, definitionPin, out KeyValuePair<PinType, IOption> pin) && pin.Value is Pin crystalPin) {
                    crystalPin.Option.Add(OptionItem.PinIOMode, PinIoModeType.Osc, (long)PinIoModeType.Osc);
                }
            }
        }

        protected void ChangeInputHighVoltageDisplay(INY8BodyConstants constant, BaseViewBinFile binFile) {
            // Runs only when the body asks for it and the input-high level option is present and
            // readable.
            if (constant != null && constant.ChangeInputHighVoltageDisplay && binFile.Option.ContainsKey(OptionItem.VoltageInputHighLevel) && binFile.TryGetOption(OptionItem.VoltageInputHighLevel, out Option<InputVoltageLevel> value)) {
                Dictionary<InputVoltageLevel, string> items = new Dictionary<InputVoltageLevel, string>();
                items.Add(InputVoltageLevel.CMOS_HighLevel, "0.8VDD");
                items.Add(InputVoltageLevel.TTL_HighLevel, "0.6VDD");
                // Only CMOS and TTL levels get new display text, 0.8VDD and 0.6VDD. The option is
                // removed and added again with the same value and digital value, so only its text
                // changes; any other level is left as it is.
                foreach (KeyValuePair<InputVoltageLevel, string> item in items.Where(item => value.Value == item.Key)) {
                    binFile.Option.Remove(OptionItem.VoltageInputHighLevel);
                    binFile.Option.Add(OptionItem.VoltageInputHighLevel, value.Value, value.Digital, item.Value);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the first file pin that matches the definition. On failure the out value is GND
        /// with a null option.
        /// </summary>
        private static bool TryGetPin(IBinFile binFile, MicronPin definitionPin, out KeyValuePair<PinType, IOption> pin) {
            pin = new KeyValuePair<PinType, IOption>(PinType.GND, null);
            foreach (KeyValuePair<PinType, IOption> localPin in binFile.GetPins<KeyValuePair<PinType, IOption>>().Where(localPin => PinVerify(localPin.Value, definitionPin))) {
                pin = new KeyValuePair<PinType, IOption>(localPin.Key, localPin.Value);
                return true;
            }

            return false;
        }

        private static bool PinVerify(IOption option, MicronPin pin) {
            // Matches when the pin's type text equals the port followed by the pin number, for
            // example port PA and number 3 give PA3.
            return option.GetOption<PinType>(OptionItem.PinType).Text == string.Format("{0}{1}", pin.Port, pin.Feet);
        }

        #endregion

        /// <summary>
        /// Adds every unconditional special register, decoding each from the last 16 EV words for
        /// the chip series.
        /// </summary>
        protected void OptimizationSpecialRegister(INY8BodyConstants constant, int configurationVersion) {
            foreach (Tuple<OptionItem, BaseRegister> item in constant.GetSpecialRegister) {
                this.BaseViewBinFile.Option.Add(item.Item1, item.Item2, GetConfig(this.WordEvData), this.BinFileInfo.ChipSeries);
            }
            foreach (Tuple<int, Tuple<OptionItem, BaseRegister>[]> versions in constant.GetConfigurationVersionSpecialRegister) {
                // A version group applies while the file's version is at most its threshold. For
                // example, version 2 with thresholds 1 and 3 adds only the threshold-3 registers.
                if (configurationVersion <= versions.Item1) {
                    foreach (Tuple<OptionItem, BaseRegister> item in versions.Item2) {
                        this.BaseViewBinFile.Option.Add(item.Item1, item.Item2, GetConfig(this.WordEvData), this.BinFileInfo.ChipSeries);
                    }
                }
            }
        }
    }
}
