/*
 * Reads NY8F9 bin files in the Quaneno RIFF format. It converts the config and NYASM chunks into
 * an NY8F9ViewBinFile and ignores QSpeech and QCode chunks. SpecialOptionSetting matches each
 * defined pin to a view pin by name. For each match, it removes options for functions the pin
 * cannot perform, derives the pin's IO mode and interrupt number, and raises chip-level
 * ExternalReset when a pin is in Reset mode. Finally, it fills in defaults for ExternalReset and
 * Oscillator if no earlier step set them. The option and pin maps are the same for every chip
 * handled here.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Map;
using Quaneno.Configure.Core;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{

    #region NY8F9BinFileReader 類別

    /// <summary>
    /// 使用 Quaneno Riff 資料格式的 NY8F1 系列 Bin 檔案解讀器
    /// </summary>
    internal class NY8F9BinFileReader : MicronsByteBinFileReader
    {
        #region 建構函式
        internal NY8F9BinFileReader(string fileName) : base(fileName) { }

        internal NY8F9BinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream) { }
        #endregion

        #region 方法

        /// <summary>
        /// Config 區塊讀取並轉換的處理
        /// </summary>
        protected override void ConfigBlockSetting(BinaryReader binaryReader, RiffChunk infoChunk)
        {
            // If GetObject yields null, the ?. skips the conversion. The config info receives the
            // reader's BinaryReader property, the chunk and the body id from MaskRomManager.
            this.GetObject<NY8F9ViewBinFile>(this.BinFile)?.Convert(new QuanenoRiffNY8F9ConfigBlockInfo(this.BinaryReader, infoChunk, MaskRomManager.GetBody(this.BinFileInfo.Chip).Id));
        }


        protected override double Frequency
        {
            get
            {
                // A fixed value that does not depend on file content.
                return 7812.5;
            }
        }

        protected override void NyasmOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            // NYASM options are decoded with QuanenoRiffNY8EBinFileInfo and converted into the
            // NY8F9 view file.
            this.GetObject<NY8F9ViewBinFile>(this.BinFile)?.Convert(new QuanenoRiffNY8EBinFileInfo(this.BinaryReader, infoChunk));
        }

        protected override void QSpeechOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            // Left empty, so QSpeech chunks add no options for this reader.
            ;
        }


        protected override void QCodeOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            // Left empty, so QCode chunks add no options for this reader.
            ;
        }

        /// <summary>
        /// 取得 this.BinFile
        /// </summary>
        protected override IBinFile GetBinFile
        {
            get { return new NY8F9ViewBinFile(this); }
        }

        /// <summary>
        /// 額外特殊處理的 Option 設定
        /// </summary>
        protected override void SpecialOptionSetting()
        {
            // NYASMOptionSetting, cased differently from the NyasmOptionSetting override above,
            // runs before any pin processing.
            this.NYASMOptionSetting();

            foreach (MicronPin definitionPin in this.Pins)
            {
                // A view pin matches when its PinType text equals the defined pin's Port and Feet
                // joined as a string. Several view pins could match one definition.
                foreach (var pin in this.BaseViewBinFile.Pins.Where(pin => pin.Value.GetOption<PinType>(OptionItem.PinType).Text == $"{definitionPin.Port}{definitionPin.Feet}"))
                {
                    if (pin.Value is Pin currentPin)
                    {
                        // Each group lists functions and the options that depend on them. An
                        // option is removed only when the pin supports none of the listed
                        // functions. For example, a pin without XIN or XOUT loses
                        // External_OscillatorClock, while a pin supporting any INTE_n keeps INT.
                        List<Tuple<List<MicronPinFunction>, List<OptionItem>>> compareList = new List<Tuple<List<MicronPinFunction>, List<OptionItem>>>();
                        compareList.Add(Tuple.Create(new List<MicronPinFunction> { MicronPinFunction.XIN, MicronPinFunction.XOUT }, new List<OptionItem> { OptionItem.External_OscillatorClock }));
                        compareList.Add(Tuple.Create(new List<MicronPinFunction> { MicronPinFunction.RESET }, new List<OptionItem> { OptionItem.Reset }));
                        compareList.Add(Tuple.Create(new List<MicronPinFunction> { MicronPinFunction.INTE_0, MicronPinFunction.INTE_1, MicronPinFunction.INTE_2, MicronPinFunction.INTE_3, MicronPinFunction.INTE_4, MicronPinFunction.INTE_5, MicronPinFunction.INTE_6, MicronPinFunction.INTE_7 }, new List<OptionItem> { OptionItem.INT }));
                        foreach (var compare in compareList)
                        {
                            if (compare.Item1.All(function => !definitionPin.Supports(function)))
                            {
                                foreach (var option in compare.Item2)
                                {
                                    currentPin.Option.Remove(option);
                                }
                            }
                        }

                        // The break stops at the first enabled match, so this map gives a pin at
                        // most one IO mode: Osc when External_OscillatorClock is enabled, or Reset
                        // when Reset is enabled.
                        Dictionary<OptionItem, PinIoModeType> map = new Dictionary<OptionItem, PinIoModeType>();
                        map.Add(OptionItem.External_OscillatorClock, PinIoModeType.Osc);
                        map.Add(OptionItem.Reset, PinIoModeType.Reset);
                        foreach (var pair in map)
                        {
                            if (this.PinOptionCompare(currentPin, pair.Key, SwitchType.Enabled))
                            {
                                currentPin.Option.Add(OptionItem.PinIOMode, pair.Value);
                                break;
                            }
                        }

                        if (!currentPin.Option.ContainsKey(OptionItem.PinIOMode))
                        {
                            // A pin that got no mode above falls back to InOut.
                            currentPin.Option.Add(OptionItem.PinIOMode, PinIoModeType.InOut, 3);
                        }

                        if (this.PinOptionCompare(currentPin, OptionItem.PinIOMode, PinIoModeType.Reset))
                        {
                            // A single pin in Reset mode is enough to turn on chip-level
                            // ExternalReset.
                            this.BaseViewBinFile.Option.Add(OptionItem.ExternalReset, SwitchType.Enabled, 1);
                        }
                        if (!this.PinOptionCompare(currentPin, OptionItem.PinIOMode, PinIoModeType.InOut))
                        {
                            // Osc and Reset pins lose INT, so only InOut pins can report an
                            // interrupt number.
                            currentPin.Option.Remove(OptionItem.INT);
                        }

                        // The loop stops at the first supported interrupt function it finds. For
                        // example, a pin supporting only INTE_3 gets INT_Number 2, and INTE_0
                        // gives -1.
                        if (this.PinOptionCompare(currentPin, OptionItem.INT, SwitchType.Enabled))
                        {
                            Dictionary<MicronPinFunction, int> numMap = new Dictionary<MicronPinFunction, int>();
                            numMap.Add(MicronPinFunction.INTE_0, -1);
                            numMap.Add(MicronPinFunction.INTE_1, 0);
                            numMap.Add(MicronPinFunction.INTE_2, 1);
                            numMap.Add(MicronPinFunction.INTE_3, 2);
                            numMap.Add(MicronPinFunction.INTE_4, 3);
                            numMap.Add(MicronPinFunction.INTE_5, 4);
                            numMap.Add(MicronPinFunction.INTE_6, 5);
                            numMap.Add(MicronPinFunction.INTE_7, 6);
                            //INT = External Interrupt 0 [INT(n)]
                            foreach (var interruptEntry in numMap)
                            {
                                if (definitionPin.Supports(interruptEntry.Key))
                                {
                                    currentPin.Option.Add(OptionItem.INT_Number, interruptEntry.Value, interruptEntry.Value);
                                    break;
                                }
                            }
                        }

                    }
                }
            }

            // Without a Reset-mode pin, ExternalReset is shown as Disabled.
            if (!this.BaseViewBinFile.Option.ContainsKey(OptionItem.ExternalReset))
            {
                this.BaseViewBinFile.Option.Add(OptionItem.ExternalReset, SwitchType.Disabled);
            }

            if (!this.BaseViewBinFile.Option.ContainsKey(OptionItem.Oscillator))
            {
                // Adds INT as the Oscillator value only when no earlier step set one.
                this.BaseViewBinFile.Option.Add(OptionItem.Oscillator, OscillatorType.INT, 1);
            }
        }

        /// <summary>
        /// 取得 Option 的映射表
        /// </summary>
        protected override BaseOptionRegister OptionRegister
        {
            get
            {
                // The same option map is used regardless of chip.
                return new Map_NY8F9_OptionRegister();
            }
        }

        /// <summary>
        /// 取得 Pin 腳的 Option 映射表
        /// </summary>
        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister
        {
            get
            {
                // The same pin map is used for every chip, unlike the NY8B_Second reader, which
                // picks its map by part number.
                return new Map_NY8F9_PinsOptionRegister();
            }
        }
        #endregion
    }
    #endregion
}
