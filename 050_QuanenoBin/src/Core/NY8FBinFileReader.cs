/*
 * Reads NY8F section-style BIN files by specialising the Microns byte reader. It creates the NY8F
 * view file, fixes the frequency and supplies the NY8F option register maps. Config chunks are
 * decoded into that view file, and NYASM chunks are decoded through the NY8E format, while QSpeech
 * and QCode chunks are ignored. SpecialOptionSetting then matches each pin's options to the pin's
 * hardware functions and derives the pin IO mode, the external reset and the interrupt number.
 * Finally it fills in defaults for reset and the oscillator.
 */
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Bin.Map;
using Quaneno.Bin.Core.Options;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NY8F Section Style BIN
    /// </summary>
    internal class NY8FBinFileReader : MicronsByteBinFileReader
    {
        #region Constructor

        internal NY8FBinFileReader(string fileName) : base(fileName) { }

        internal NY8FBinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream) { }

        #endregion Constructor

        #region Property

        /// <summary>
        /// Each access constructs a new NY8FViewBinFile bound to this reader.
        /// </summary>
        protected override IBinFile GetBinFile { get { return new NY8FViewBinFile(this); } }

        protected override double Frequency { get { return 7812.5; } }

        #endregion Property

        #region Override Method

        /// <summary>
        /// Config区块的设定
        /// </summary>
        /// <param name="binaryReader"></param>
        /// <param name="infoChunk"></param>
        protected override void ConfigBlockSetting(BinaryReader binaryReader, RiffChunk infoChunk)
        {
            ((BaseViewBinFile)GetObject<NY8FViewBinFile>(BinFile))?.Convert((QuanenoRiffAbstractConfigBlockInfo)new QuanenoRiffNY8FConfigBlockInfo(BinaryReader, infoChunk, MaskRomManager.GetBody(BinFileInfo.Chip).Id));
        }

        /// <summary>
        /// NYASM区块的设定
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="infoChunk"></param>
        protected override void NyasmOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            GetObject<NY8FViewBinFile>(BinFile)?.Convert(new QuanenoRiffNY8EBinFileInfo(BinaryReader, infoChunk));    // NY8F 可以共用 EBin 格式
        }

        /// <summary>
        /// These overrides leave QSpeech and QCode chunks unprocessed for this device.
        /// </summary>
        protected override void QSpeechOptionSetting(BinaryReader reader, RiffChunk infoChunk) { }

        protected override void QCodeOptionSetting(BinaryReader reader, RiffChunk infoChunk) { }

        /// <summary>
        /// 特殊处理
        /// </summary>
        protected override void SpecialOptionSetting()
        {
            //OSC振荡器、Reset、INT
            NYASMOptionSetting();
            // Each definition pin is matched to the view pins whose PinType text equals the port
            // followed by the foot; for example, port A with foot 3 gives the text A3.
            foreach (var definitionPin in Pins)
            {
                foreach (var pin in from pin in BaseViewBinFile.Pins where Equals(pin.Value.GetOption<PinType>(OptionItem.PinType).Text, $"{definitionPin.Port}{definitionPin.Feet}") select pin)
                {
                    if (pin.Value is Quaneno.Bin.Core.Pin targetPin)
                    {
                        // Each pair lists hardware functions and the options that depend on them.
                        // The options are removed only when the pin supports none of the listed
                        // functions, e.g. a pin without OSCI or OSCO loses
                        // External_OscillatorClock.
                        var noPinFunction = new List<Tuple<List<MicronPinFunction>, List<OptionItem>>>();
                        noPinFunction.Add(new Tuple<List<MicronPinFunction>, List<OptionItem>>(new List<MicronPinFunction> { MicronPinFunction.OSCI, MicronPinFunction.OSCO }, new List<OptionItem> { OptionItem.External_OscillatorClock }));
                        noPinFunction.Add(new Tuple<List<MicronPinFunction>, List<OptionItem>>(new List<MicronPinFunction> { MicronPinFunction.Nres }, new List<OptionItem> { OptionItem.Reset }));
                        noPinFunction.Add(new Tuple<List<MicronPinFunction>, List<OptionItem>>(new List<MicronPinFunction> { MicronPinFunction.Nint, MicronPinFunction.Nint1, MicronPinFunction.Nint2, MicronPinFunction.Nint3, MicronPinFunction.Nint4, MicronPinFunction.Nint5, MicronPinFunction.Nint6, MicronPinFunction.Nint7 }, new List<OptionItem> { OptionItem.INT }));
                        foreach (var noPinFunctionItem in noPinFunction)
                        {
                            if (noPinFunctionItem.Item1.All((function) => { return !definitionPin.Supports(function); }))
                            {
                                foreach (var item in noPinFunctionItem.Item2)
                                {
                                    targetPin.Option.Remove(item);
                                }
                            }
                        }

                        // External clock is checked before Reset, and the loop stops at the first
                        // enabled one, so a pin with both enabled gets the Osc mode.
                        var checkOption = new Dictionary<OptionItem, Quaneno.Bin.Core.Options.PinIoModeType>();
                        checkOption.Add(OptionItem.External_OscillatorClock, Quaneno.Bin.Core.Options.PinIoModeType.Osc);
                        checkOption.Add(OptionItem.Reset, Quaneno.Bin.Core.Options.PinIoModeType.Reset);
                        foreach (var option in checkOption)
                        {
                            if (PinOptionCompare<SwitchType>(targetPin, option.Key, SwitchType.Enabled))
                            {
                                targetPin.Option.Add(OptionItem.PinIOMode, option.Value, 0, null);
                                break;
                            }
                        }
                        // A pin with neither option enabled falls back to the InOut mode.
                        if (!targetPin.Option.ContainsKey(OptionItem.PinIOMode))
                        {
                            targetPin.Option.Add(OptionItem.PinIOMode, Quaneno.Bin.Core.Options.PinIoModeType.InOut, 3, null);
                        }

                        // A pin in reset mode turns on the chip-wide ExternalReset option.
                        if (PinOptionCompare<Quaneno.Bin.Core.Options.PinIoModeType>(targetPin, OptionItem.PinIOMode, Quaneno.Bin.Core.Options.PinIoModeType.Reset))
                        {
                            BaseViewBinFile.Option.Add(OptionItem.ExternalReset, SwitchType.Enabled, 1, null);
                        }
                        // The interrupt option is kept only for pins in InOut mode, so Osc and
                        // Reset pins lose INT.
                        if (!PinOptionCompare<Quaneno.Bin.Core.Options.PinIoModeType>(targetPin, OptionItem.PinIOMode, Quaneno.Bin.Core.Options.PinIoModeType.InOut))
                        {
                            targetPin.Option.Remove(OptionItem.INT);
                        }

                        if (PinOptionCompare<SwitchType>(targetPin, OptionItem.INT, SwitchType.Enabled))
                        {
                            // Nint maps to -1, and Nint1 through Nint7 map to 0 through 6. The
                            // first supported function found sets INT_Number, e.g. a pin
                            // supporting only Nint3 gets 2.
                            var pinIntValues = new Dictionary<MicronPinFunction, int>();
                            pinIntValues.Add(MicronPinFunction.Nint, -1);
                            pinIntValues.Add(MicronPinFunction.Nint1, 0);
                            pinIntValues.Add(MicronPinFunction.Nint2, 1);
                            pinIntValues.Add(MicronPinFunction.Nint3, 2);
                            pinIntValues.Add(MicronPinFunction.Nint4, 3);
                            pinIntValues.Add(MicronPinFunction.Nint5, 4);
                            pinIntValues.Add(MicronPinFunction.Nint6, 5);
                            pinIntValues.Add(MicronPinFunction.Nint7, 6);
                            foreach (KeyValuePair<MicronPinFunction, int> addItem in pinIntValues)
                            {
                                if (definitionPin.Supports(addItem.Key))
                                {
                                    targetPin.Option.Add(OptionItem.INT_Number, addItem.Value, addItem.Value, null);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // Defaults are added only after all pins are processed. A reset pin found above
            // therefore keeps ExternalReset enabled; otherwise it is set to Disabled.
            if (!BaseViewBinFile.Option.ContainsKey(OptionItem.ExternalReset))
            {
                BaseViewBinFile.Option.Add(OptionItem.ExternalReset, SwitchType.Disabled, 0, null);
            }
            // When no oscillator option has been set, the internal oscillator type is added as the
            // default.
            if (!BaseViewBinFile.Option.ContainsKey(OptionItem.Oscillator))
            {
                BaseViewBinFile.Option.Add(OptionItem.Oscillator, OscillatorType.INT, 1, null);
            }
        }

        /// <summary>
        /// 具体器件的选项
        /// </summary>
        protected override BaseOptionRegister OptionRegister { get { return new Quaneno.Bin.Map.Map_NY8F_OptionRegister(); } }

        /// <summary>
        /// 具体器件IO部分选项
        /// </summary>
        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister { get { return new Map_NY8F_PinsOptionRegister(); } }

        #endregion Override Method
    }
}
