/*
 * Reads bin files for a family of mask ROM and OTP chips and turns their config bytes into the
 * view bin file's chip options and per-pin settings. SpecialOptionSetting does most of the work.
 * It rejects files that are too old, then picks a body-constants object from the part id and
 * prunes options that part does not support. It then adds the voltage, IR frequency and tone patch
 * registers, trims each pin's options and gives each pin an IO mode. Option analysis reads a
 * 48-byte config window that GetConfig copies out of the data. The body-constants classes supply
 * per-part option lists, a voltage register, a tone patch flag and the option base address.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;
using PinType = Quaneno.Bin.Core.Options.PinType;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Reader for this chip family; it fills in the abstract option hooks of
    /// MicronsByteBinFileReader and chooses the view bin file, the option maps and the config
    /// window.
    /// </summary>
    internal class TELTENIXBinFileReader : MicronsByteBinFileReader
    {
        #region Constructor

        /// <summary>
        /// 宣告串流讀取物件
        /// </summary>
        /// <param name="fileName">檔案名稱</param>
        internal TELTENIXBinFileReader(string fileName) : base(fileName)
        {
        }

        /// <summary>
        /// 宣告串流讀取物件
        /// </summary>
        /// <param name="stream">資料流</param>
        /// <param name="releaseStream">釋放資料流</param>
        internal TELTENIXBinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream)
        {
        }

        #endregion Constructor

        #region Abstract Methods

        /// <summary>
        /// The chip id passed in comes from the body that MaskRomManager returns for the file's
        /// chip. The block is read through the BinaryReader property, not the binaryReader
        /// parameter.
        /// </summary>
        protected override void ConfigBlockSetting(BinaryReader binaryReader, RiffChunk infoChunk)
        {
            // The config block is decoded only when BinFile is an TELTENIXViewBinFile. For any other
            // type, nothing is converted.
            GetObject<TELTENIXViewBinFile>(BinFile)?.Convert(new QuanenoRiffTELTENIXConfigBlockInfo(BinaryReader, infoChunk, MaskRomManager.GetBody(BinFileInfo.Chip).Id));
        }

        /// <summary>
        /// Returns a per-clock constant. From M2 to M4 to M8 the value doubles (3906, 7812.5,
        /// 15625), and K500 gives 976.
        /// </summary>
        protected override double Frequency
        {
            get
            {
                // With no oscillator clock option, the result is 15625, the same as M8 and the
                // default branch.
                if (!BaseViewBinFile.Option.ContainsKey(OptionItem.OscillatorClock))
                {
                    return 15625;
                }
                switch (OptionValue<OscillatorClockType>(OptionItem.OscillatorClock))
                {
                    case OscillatorClockType.K500: return 976;
                    case OscillatorClockType.M2: return 3906;
                    case OscillatorClockType.M4: return 7812.5;
                    case OscillatorClockType.M8: return 15625;
                    default: return 15625;
                }
            }
        }

        /// <summary>
        /// The result is held as MicronsViewBinFile. If BinFile is not a TELTENIXViewBinFile, the
        /// variable is null and no NY8LA info is converted.
        /// </summary>
        protected override void NyasmOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            MicronsViewBinFile viewBinFile = GetObject<TELTENIXViewBinFile>(BinFile);
            viewBinFile?.Convert(new QuanenoRiffNY8LABinFileInfo(BinaryReader, infoChunk));
        }

        /// <summary>
        /// Empty: QSpeech option chunks add nothing for these files, and the chunk is not read.
        /// </summary>
        protected override void QSpeechOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
        }

        /// <summary>
        /// Empty: QCode option chunks add nothing for these files, and the chunk is not read.
        /// </summary>
        protected override void QCodeOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
        }

        /// <summary>
        /// Each access builds a new TELTENIXViewBinFile bound to this reader.
        /// </summary>
        protected override IBinFile GetBinFile => new TELTENIXViewBinFile(this);

        /// <summary>
        /// Order matters here: age checks come first, then NYASM options, then pruning against the
        /// chosen constants. Voltage, IR frequency and tone patch options are added only after that
        /// pruning. Per-pin trimming and IO mode selection run last and read several option values
        /// set earlier.
        /// </summary>
        protected override void SpecialOptionSetting()
        {
            if (!BinFile.Chip.IsMaskChip)
            {
                // Only non-mask chips are checked. Because && binds tighter than ||, each tool
                // name is paired with its own minimum version, and a file written by either tool
                // before that version is rejected as BIN_FILE_OLD.
                if (BinFile.ApplicationName == EnumEx.GetDescription(ToolId.MICE_NY8B) && BinFile.ApplicationVersion.CompareTo(new QuanenoRiffFileInfo.QuanenoRiffFileVersion(2, 22, 190830)) < 0 ||
                    BinFile.ApplicationName == EnumEx.GetDescription(ToolId.EXE_K123C64_V1) && BinFile.ApplicationVersion.CompareTo(new QuanenoRiffFileInfo.QuanenoRiffFileVersion(1, 13, 0, 653)) < 0)
                {
                    throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
                }
            }
            // For this one OTP part, bits 1–2 of config window byte 1 must be zero. For example,
            // byte 0x04 gives (0x04 >> 1) & 3 = 2 and the file is rejected, while byte 0x01 gives
            // 0 and passes. For OTP chips the window starts at 1920, so this reads EvData[1921].
            if (!BaseViewBinFile.Chip.IsMaskChip && BaseViewBinFile.Chip.OtpPN == OtpId.LCD_OSC_IR_INT_LED_ADC_8BIT && 
                (GetConfig(EvData)[1] >> 1 & 3) != 0)
            {
                throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
            }

            // 依晶片來取得電壓參考的暫存器物件實例 + 最佳化選項控制
            NYASMOptionSetting();
            // Selects the chip-specific constants: the supported options, the voltage register,
            // tone patch support and the config base address. Unknown parts use the TELTENIX030A
            // constants.
            INY8LBodyConstants constant;
            // Mask parts are keyed by MaskPN and OTP parts by OtpPN, so each branch has its own
            // table of constants.
            if (BaseViewBinFile.Chip.IsMaskChip)
            {
                switch (BaseViewBinFile.Chip.MaskPN)
                {
                    case MaskRomId.LCD16_OSC_IR_EL_ADC_8BIT:
                        constant = new TELTENIX020A_BodyConstants();
                        break;
                    case MaskRomId.LCD16_OSC_IR_EL_ADC_8BIT_BZ:
                        constant = new TELTENIX030A_BodyConstants();
                        break;
                    case MaskRomId.LCD16_OSC_IR_EL_ADC_8BIT_ScreenTest:
                        constant = new TELTENIX050A_BodyConstants();
                        break;
                    default:
                        constant = new TELTENIX030A_BodyConstants();
                        break;
                }
            }
            else
            {
                // The two LED_ADC OTP ids share NY8LP10A constants. The OSCTEST variant uses
                // NY8LP10B, which has a different option list.
                switch (BaseViewBinFile.Chip.OtpPN)
                {
                    case OtpId.LCD_OSC_IR_INT_LED_8BIT_POR: constant = new NY8LP05A_BodyConstants(); break;
                    case OtpId.LCD_OSC_IR_INT_LED_8BIT_POR_TEST: constant = new NY8LP05B_BodyConstants(); break;
                    case OtpId.LCD_OSC_IR_INT_EL_ADC_8BIT_BZFC: constant = new NY8LP08A_BodyConstants(); break;
                    case OtpId.LCD_OSC_IR_INT_LED_ADC_8BIT:
                    case OtpId.LCD_OSC_IR_INT_LED_ADC_8BIT_12C56:
                        constant = new NY8LP10A_BodyConstants();
                        break;
                    case OtpId.LCD_OSC_IR_INT_LED_ADC_8BIT_OSCTEST:
                        constant = new NY8LP10B_BodyConstants();
                        break;
                    default:
                        constant = new TELTENIX030A_BodyConstants();
                        break;
                }
            }
            // Options added after this call are not pruned against constant.Options, so the
            // voltage, IR frequency and tone patch entries below stay regardless of the list.
            OptimizationOption(constant);

            // 依晶片來取得電壓參考的暫存器物件實例 + 增加手動輸出電壓選項
            BaseViewBinFile.Option.Add(OptionItem.Voltage, constant.GetVoltageRegister, EvData, BinFileInfo.ChipSeries);

            // Only when the oscillator clock is K500 is IrFrequency rebuilt as a 32-entry register
            // at OptionAddress + 6, read from bit 0 with width 5, defaulting to K3125. For
            // example, with OptionAddress 0x300 the field sits at 0x306, and a raw value of 7 maps
            // to K3125.
            if (BaseViewBinFile.TryGetOption(OptionItem.OscillatorClock, out Option<OscillatorClockType> option) && option.Value == OscillatorClockType.K500)
            {
                // The earlier IrFrequency entry is removed first so that the entry added below
                // replaces it rather than sitting next to it.
                if (BaseViewBinFile.Option.ContainsKey(OptionItem.IrFrequency))
                {
                    BaseViewBinFile.Option.Remove(OptionItem.IrFrequency);
                }
                // 依晶片型別去取得 IrFrequency 暫存器物件實例
                BaseViewBinFile.Option.Add(OptionItem.IrFrequency, new Register<IrFrequencyType>(IrFrequencyType.K3125, new Dictionary<int, IrFrequencyType>
                {
                    {0,  IrFrequencyType.K25000},
                    {1,  IrFrequencyType.K12500},
                    {2,  IrFrequencyType.K8333},
                    {3,  IrFrequencyType.K6250},
                    {4,  IrFrequencyType.K5000},
                    {5,  IrFrequencyType.K4167},
                    {6,  IrFrequencyType.K3571},
                    {7,  IrFrequencyType.K3125},
                    {8,  IrFrequencyType.K2778},
                    {9,  IrFrequencyType.K2500},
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
            // Each tone has 16 patch slots of 2 bits, four per byte. Tone 1 uses bytes
            // OptionAddress + 26 to + 29 and tone 2 uses + 30 to + 33. For example, idx 5 reads
            // byte + 27 for tone 1 at bit offset 5 % 4 * 2 = 2, that is bits 2–3, where 0..3 map
            // to C100, C50, C25 and C00.
            List<Option<PercentageType>> tone1Patch = new List<Option<PercentageType>>();
            List<Option<PercentageType>> tone2Patch = new List<Option<PercentageType>>();
            for (int idx = 0; idx < 16; idx++)
            {
                var tone1Option = new Register<PercentageType>(PercentageType.C100, new Dictionary<int, PercentageType>
                {
                    {0,  PercentageType.C100},
                    {1,  PercentageType.C50},
                    {2,  PercentageType.C25},
                    {3,  PercentageType.C00}
                }, constant.OptionAddress + 26 + idx / 4, idx % 4 * 2, 2).GetOption(EvData, BinFileInfo.ChipSeries, OptionItem.PatchPercentage) as Option<PercentageType>;
                // A slot whose GetOption does not yield an Option<PercentageType> is skipped, so a
                // list can hold fewer than 16 entries.
                if (tone1Option != null)
                {
                    tone1Patch.Add(tone1Option);
                }
                var tone2Option = new Register<PercentageType>(PercentageType.C100, new Dictionary<int, PercentageType>
                {
                    {0,  PercentageType.C100},
                    {1,  PercentageType.C50},
                    {2,  PercentageType.C25},
                    {3,  PercentageType.C00}
                }, constant.OptionAddress + 30 + idx / 4, idx % 4 * 2, 2).GetOption(EvData, BinFileInfo.ChipSeries, OptionItem.PatchPercentage) as Option<PercentageType>;
                if (tone2Option != null)
                {
                    tone2Patch.Add(tone2Option);
                }
            }

            // The lists are built for every part but stored only when SupportTonePatch is true. Of
            // the shown constants, that holds only for TELTENIX030A and TELTENIX050A; TELTENIX020A
            // and every NY8LP class return false.
            if (constant.SupportTonePatch)
            {
                BaseViewBinFile.Option.Add(OptionItem.Tone1PatchSetting, tone1Patch, 0);
                BaseViewBinFile.Option.Add(OptionItem.Tone2PatchSetting, tone2Patch, 0);
            }

            /*
             * Pin腳處理
             * 1. 移除腳位不支援之中斷與重置選項
             * 7. 移除腳位不支援之功能選項
             * 3. 腳位不支援ADC時移除ADC選項，反之計數
             * 4. 依已啟用之功能決定IOMode，均無則為InputOutput
             */
            int adcPinCount = 0;
            // pinCount counts ADC-capable definition pins. adcPinCount rises each time a matched
            // view pin with ADC support is visited, so their difference shrinks as the loop
            // advances.
            int pinCount = Pins.Count(definitionPin => definitionPin.Supports(MicronPinFunction.Adc));
            
            // Each definition pin is matched to view pins whose PinType text equals the
            // definition's Port followed by its Feet.
            foreach (MicronPin definitionPin in Pins)
            {
                foreach (var pin in BaseViewBinFile.Pins
                    .Where(pin => pin.Value.GetOption<Quaneno.Bin.Core.Options.PinType>(OptionItem.PinType).Text ==
                                  $"{definitionPin.Port}{definitionPin.Feet}"))
                {
                    // Only view pins of type Pin have their options edited; any other value is
                    // left as it is.
                    if (!(pin.Value is Pin bvo)) continue;

                    // The external oscillator option is kept only on pins that support an external
                    // clock or a crystal/resistor oscillator.
                    if (!definitionPin.Supports(MicronPinFunction.ExternalClock) && !definitionPin.Supports(MicronPinFunction.CrystalResistorOscillator))
                        bvo.Option.Remove(OptionItem.External_OscillatorClock);
                    
                    #region 1

                    // For Interrupt and Reset, an unsupported function removes both the enable
                    // option and its input-type option.
                    Dictionary<MicronPinFunction, Tuple<OptionItem, OptionItem>> pinFunctionDict = new Dictionary<MicronPinFunction, Tuple<OptionItem, OptionItem>>
                    {
                        {MicronPinFunction.Interrupt, Tuple.Create(OptionItem.Interrupt, OptionItem.InterruptInputType)},
                        {MicronPinFunction.Reset, Tuple.Create(OptionItem.Reset, OptionItem.ResetInputType)}
                    };

                    foreach (KeyValuePair<MicronPinFunction, Tuple<OptionItem, OptionItem>> mapping in pinFunctionDict)
                    {
                        if (!definitionPin.Supports(mapping.Key))
                        {
                            bvo.Option.Remove(mapping.Value.Item1);
                            bvo.Option.Remove(mapping.Value.Item2);
                        }
                    }
                    #endregion

                    #region 7
                    // Each pin function maps to the single option it controls, which is removed
                    // when the definition pin lacks that function.
                    Dictionary<MicronPinFunction, OptionItem> MappingData = new Dictionary<MicronPinFunction, OptionItem>()
                    {
                        {MicronPinFunction.Rfc, OptionItem.Rfc},
                        {MicronPinFunction.Pwm, OptionItem.PWM},
                        {MicronPinFunction.Buzzer, OptionItem.BUZEN},
                        {MicronPinFunction.BuzzerBarOutput, OptionItem.BuzzerBarOutputPin},
                        {MicronPinFunction.Led, OptionItem.EL},
                        {MicronPinFunction.Ir, OptionItem.IrTxCurrent},
                        {MicronPinFunction.Sram, OptionItem.Spi},
                        {MicronPinFunction.Tk, OptionItem.KeyStrobe},
                        {MicronPinFunction.Segment, OptionItem.Segment},
                        {MicronPinFunction.Nfc, OptionItem.Nfc},
                        {MicronPinFunction.NfcMonitor, OptionItem.NfcMonitor}
                    };

                    foreach (KeyValuePair<MicronPinFunction, OptionItem> mapping in MappingData)
                    {
                        if (!definitionPin.Supports(mapping.Key))
                        {
                            bvo.Option.Remove(mapping.Value);
                        }
                    }
                    #endregion

                    #region 3
                    // The ADC count increases here, before the IO mode step for the same pin, so
                    // that pin is already counted when the ADC condition is tested.
                    if (!definitionPin.Supports(MicronPinFunction.Adc))
                    {
                        bvo.Option.Remove(OptionItem.Adc);
                    }
                    else
                    {
                        adcPinCount++;
                    }
                    #endregion

                    #region 4

                    // These functions take priority. The first one found enabled decides the IO
                    // mode and stops the search, in the order the entries are added.
                    Dictionary<OptionItem, PinIoModeType> pinIOModeByOptionDict = new Dictionary<OptionItem, PinIoModeType>();
                    pinIOModeByOptionDict.Add(OptionItem.External_OscillatorClock, PinIoModeType.Osc);
                    pinIOModeByOptionDict.Add(OptionItem.Interrupt, PinIoModeType.Interrupt);
                    pinIOModeByOptionDict.Add(OptionItem.Reset, PinIoModeType.Reset);
                    pinIOModeByOptionDict.Add(OptionItem.Nfc, PinIoModeType.Nfc);
                    pinIOModeByOptionDict.Add(OptionItem.NfcMonitor, PinIoModeType.NfcMonitor);

                    foreach (KeyValuePair<OptionItem, PinIoModeType> mapping in pinIOModeByOptionDict)
                    {
                        if (PinOptionCompare(bvo, mapping.Key, SwitchType.Enabled))
                        {
                            bvo.Option.Add(OptionItem.PinIOMode, mapping.Value);
                            break;
                        }
                    }

                    // Used only when none of the priority functions is enabled. ADC mode is tried
                    // first, then RFC, then the second list, and InOut is the last resort.
                    if (!bvo.Option.ContainsKey(OptionItem.PinIOMode))
                    {
                        // ADC mode needs OADCEN enabled, the pin's ADC enabled and the remaining
                        // ADC-capable count to be at most bits 5–6 of byte OptionAddress + 16. For
                        // example, with 4 capable pins and a field of 2, the first ADC pin gives 4
                        // − 1 = 3 > 2 and is not ADC, while later pins give 2, 1 and 0 and become
                        // ADC.
                        if (OptionCompare(OptionItem.OADCEN, SwitchType.Enabled) && 
                                PinOptionCompare(bvo, OptionItem.Adc, SwitchType.Enabled) && 
                                pinCount - adcPinCount <= (EvData[constant.OptionAddress + 16] >> 5 & 3))
                        {
                            bvo.Option.Add(OptionItem.PinIOMode, PinIoModeType.Adc);
                        }
                        else if (PinOptionCompare(bvo, OptionItem.Rfc, SwitchType.Enabled))
                        {
                            // An RFC pin becomes InOut only when bit 4 of byte OptionAddress + 11
                            // is set (for example, a byte of 0x10) and the pin's PORT_EN is
                            // enabled. Otherwise it stays Rfc.
                            if ((EvData[constant.OptionAddress + 11] >> 4 & 1) == 1 && PinOptionCompare(bvo, OptionItem.PORT_EN, SwitchType.Enabled))
                            {
                                bvo.Option.Add(OptionItem.PinIOMode, PinIoModeType.InOut);
                            }
                            else
                            {
                                bvo.Option.Add(OptionItem.PinIOMode, PinIoModeType.Rfc);
                            }
                        }
                        else
                        {
                            // Second priority list, used only after ADC and RFC have been ruled
                            // out. The first enabled option in this order sets the mode.
                            Dictionary<OptionItem, PinIoModeType> pinIOModeDict = new Dictionary<OptionItem, PinIoModeType>();
                            pinIOModeDict.Add(OptionItem.EL, PinIoModeType.EL);
                            pinIOModeDict.Add(OptionItem.IrTxCurrent, PinIoModeType.IrTx);
                            pinIOModeDict.Add(OptionItem.Spi, PinIoModeType.Spi);
                            pinIOModeDict.Add(OptionItem.KeyStrobe, PinIoModeType.KeyStrobe);
                            pinIOModeDict.Add(OptionItem.PWM, PinIoModeType.Pwm);
                            pinIOModeDict.Add(OptionItem.BUZEN, PinIoModeType.Buzzer);
                            pinIOModeDict.Add(OptionItem.Segment, PinIoModeType.Segment);

                            foreach (KeyValuePair<OptionItem, PinIoModeType> mapping in pinIOModeDict)
                            {
                                if (PinOptionCompare(bvo, mapping.Key, SwitchType.Enabled))
                                {
                                    bvo.Option.Add(OptionItem.PinIOMode, mapping.Value);
                                    break;
                                }
                            }

                            if (!bvo.Option.ContainsKey(OptionItem.PinIOMode))
                            {
                                bvo.Option.Add(OptionItem.PinIOMode, PinIoModeType.InOut);
                            }
                        }
                    }
                    #endregion
                }
            }
        }

        #endregion Abstract Methods

        /// <summary>
        /// Walks the keys of a freshly built option register map. Any option the chosen constants
        /// do not list is removed from the view bin file if present. Options outside the register
        /// map are not touched.
        /// </summary>
        protected void OptimizationOption(INY8LBodyConstants constant)
        {
            foreach (OptionItem optionItem in OptionRegister.Keys)
            {
                if (!constant.Options.Any(option => optionItem == option) &&
                    BaseViewBinFile.Option.ContainsKey(optionItem))
                {
                    BaseViewBinFile.Option.Remove(optionItem);
                }
            }
        }

        /// <summary>
        /// The base analysis gets only the 48-byte config window, not the whole data array.
        /// </summary>
        protected override void AnalysisOption(Byte[] datas)
        {
            base.AnalysisOption(GetConfig(datas));
        }

        /// <summary>
        /// Pin options are parsed from the same 48-byte window as chip options.
        /// </summary>
        protected override void AnalysisPinsOption(Byte[] datas)
        {
            base.AnalysisPinsOption(GetConfig(datas));
        }

        /// <summary>
        /// Copies 48 bytes starting at 768 (0x300) for mask chips or 1920 (0x780) otherwise. These
        /// offsets equal the OptionAddress of the mask constants and the NY8LP constants. The data
        /// must be at least 816 or 1968 bytes long, or indexing throws IndexOutOfRangeException.
        /// </summary>
        protected Byte[] GetConfig(Byte[] datas)
        {
            Byte[] configData = new Byte[48];
            for (int loop = 0; loop < configData.Length; loop++)
            {
                configData[loop] = datas[(BinFile.Chip.IsMaskChip ? 768 : 1920) + loop];
            }
            return configData;
        }

        /// <summary>
        /// 選項註冊表
        /// </summary>
        protected override BaseOptionRegister OptionRegister => new Map.Map_TELTENIX_OptionRegister();

        /// <summary>
        /// 腳位類選項註冊表
        /// </summary>
        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister
        {
            get
            {
                // The map is chosen by OtpPN even for mask chips. Only the two test-variant OTP
                // ids get the 10B pin map; every other id gets the default map.
                switch (BinFile.Chip.OtpPN)
                {
                    case OtpId.LCD_OSC_IR_INT_LED_8BIT_POR_TEST:
                    case OtpId.LCD_OSC_IR_INT_LED_ADC_8BIT_OSCTEST:
                        return new Map.Map_TELTENIX10B_PinsOptionRegister();
                    default:
                        return new Map.Map_TELTENIX_PinsOptionRegister();
                }
            }
        }
    }

    /// <summary>
    /// Same as TELTENIX030A except that OADCEN is also supported. The voltage register is a single
    /// bit at OptionAddress + 25, where 0 means V45, 1 means V30 and the default is V30.
    /// </summary>
    internal class TELTENIX050A_BodyConstants : INY8LBodyConstants
    {
        /// <summary>
        /// 電壓選項暫存器
        /// </summary>
        public BaseRegister GetVoltageRegister => new Register<VoltageType>(VoltageType.V30, new Dictionary<int, VoltageType>
        {
            {0, VoltageType.V45},
            {1, VoltageType.V30}
        }, OptionAddress + 25, 0, 1);

        /// <summary>
        /// 支援選項
        /// </summary>
        public OptionItem[] Options => new[]
        {
            OptionItem.OscillatorClock,
            OptionItem.Lcd,
            OptionItem.Led,
            OptionItem.LcdBias,
            OptionItem.LcdRegulator,
            OptionItem.LcdChargePump,
            OptionItem.LcdDuty,
            OptionItem.WDT,
            OptionItem.LcdConnect,
            OptionItem.IrFrequency,
            OptionItem.IrCarry,
            OptionItem.Oscillator,
            OptionItem.OADCEN
        };

        /// <summary>
        /// 支援音調輸出變奏
        /// </summary>
        public bool SupportTonePatch => true;

        /// <summary>
        /// 配置資訊位置
        /// </summary>
        public int OptionAddress => 0x0300;
    }

    /// <summary>
    /// Used for the BZ mask part and as the fallback for unknown mask and OTP ids. It supports tone
    /// patches and has its config base at 0x0300.
    /// </summary>
    internal class TELTENIX030A_BodyConstants : INY8LBodyConstants
    {
        /// <summary>
        /// 電壓選項暫存器
        /// </summary>
        public BaseRegister GetVoltageRegister => new Register<VoltageType>(VoltageType.V30, new Dictionary<int, VoltageType>
        {
            {0, VoltageType.V45},
            {1, VoltageType.V30}
        }, OptionAddress + 25, 0, 1);

        /// <summary>
        /// 支援選項
        /// </summary>
        public OptionItem[] Options => new[]
        {
            OptionItem.OscillatorClock,
            OptionItem.Lcd,
            OptionItem.Led,
            OptionItem.LcdBias,
            OptionItem.LcdRegulator,
            OptionItem.LcdChargePump,
            OptionItem.LcdDuty,
            OptionItem.WDT,
            OptionItem.LcdConnect,
            OptionItem.IrFrequency,
            OptionItem.IrCarry,
            OptionItem.Oscillator
        };

        /// <summary>
        /// 支援音調輸出變奏
        /// </summary>
        public bool SupportTonePatch => true;

        /// <summary>
        /// 配置資訊位置
        /// </summary>
        public int OptionAddress => 0x0300;
    }

    /// <summary>
    /// Unlike the other mask constants, raw voltage value 0 maps to V15 here, and tone patches are
    /// unsupported. Options and OptionAddress are virtual, and the NY8LP subclasses override them.
    /// </summary>
    internal class TELTENIX020A_BodyConstants : INY8LBodyConstants
    {
        /// <summary>
        /// 電壓選項暫存器
        /// </summary>
        public BaseRegister GetVoltageRegister => new Register<VoltageType>(VoltageType.V30, new Dictionary<int, VoltageType>
        {
            {0, VoltageType.V15},
            {1, VoltageType.V30}
        }, OptionAddress + 25, 0, 1);

        /// <summary>
        /// 支援選項
        /// </summary>
        public virtual OptionItem[] Options => new[]
        {
            OptionItem.OscillatorClock,
            OptionItem.Lcd,
            OptionItem.Led,
            OptionItem.LcdBias,
            OptionItem.LcdRegulator,
            OptionItem.LcdChargePump,
            OptionItem.LcdDuty,
            OptionItem.WDT,
            OptionItem.LcdConnect,
            OptionItem.IrFrequency,
            OptionItem.IrCarry,
            OptionItem.Oscillator
        };

        /// <summary>
        /// 支援音調輸出變奏
        /// </summary>
        public bool SupportTonePatch => false;

        /// <summary>
        /// 配置資訊位置
        /// </summary>
        public virtual int OptionAddress => 0x0300;

        /// <summary>
        /// Copies the list and appends each missing item after the existing ones, so order is kept
        /// and no duplicate is added. The input array is not changed.
        /// </summary>
        protected OptionItem[] OptionsAddSynthesis(OptionItem[] options, params OptionItem[] optionType)
        {
            var optionsEx = options.ToList();
            foreach (var optionItem in optionType)
            {
                if (!optionsEx.Contains(optionItem))
                    optionsEx.Add(optionItem);
            }

            return optionsEx.ToArray();
        }

        /// <summary>
        /// Works on a copy. List.Remove drops only the first occurrence of each item, so a value
        /// repeated in the input would keep its later copies.
        /// </summary>
        protected OptionItem[] OptionsRemoveSynthesis(OptionItem[] options, params OptionItem[] optionType)
        {
            var optionsEx = options.ToList();
            foreach (var optionItem in optionType)
            {
                if (optionsEx.Contains(optionItem))
                    optionsEx.Remove(optionItem);
            }

            return optionsEx.ToArray();
        }
    }

    /// <summary>
    /// Lists the same options as TELTENIX020A, with LcdChargePump and LcdRegulator swapped in
    /// order; membership checks ignore order. The base address of 0x0780 equals GetConfig's OTP
    /// offset of 1920. It inherits the V15/V30 voltage register and has no tone patches.
    /// </summary>
    internal class NY8LP10A_BodyConstants : TELTENIX020A_BodyConstants
    {
        /// <summary>
        /// 支援選項
        /// </summary>
        public override OptionItem[] Options => new[]
        {
            OptionItem.OscillatorClock,
            OptionItem.Lcd,
            OptionItem.Led,
            OptionItem.LcdBias,
            OptionItem.LcdChargePump,
            OptionItem.LcdRegulator,
            OptionItem.LcdDuty,
            OptionItem.WDT,
            OptionItem.LcdConnect,
            OptionItem.IrFrequency,
            OptionItem.IrCarry,
            OptionItem.Oscillator
        };

        /// <summary>
        /// 配置資訊位置
        /// </summary>
        public override int OptionAddress => 0x0780;
    }

    /// <summary>
    /// NY8LP10A's list plus VlcdSource, ElxtLoadCapacitance and BuzzerCurrent, minus Led,
    /// IrFrequency and IrCarry. The K500 IrFrequency register is added after pruning, whatever this
    /// list holds.
    /// </summary>
    internal class NY8LP10B_BodyConstants : NY8LP10A_BodyConstants
    {
        /// <summary>
        /// 支援選項
        /// </summary>
        public override OptionItem[] Options => OptionsRemoveSynthesis(OptionsAddSynthesis(base.Options, new[]
        {
            OptionItem.VlcdSource,
            OptionItem.ElxtLoadCapacitance,
            OptionItem.BuzzerCurrent
        }), OptionItem.Led, OptionItem.IrFrequency, OptionItem.IrCarry);
    }

    /// <summary>
    /// NY8LP10A's list plus VlcdSource, ElxtLoadCapacitance and BuzzerCurrent, with nothing
    /// removed.
    /// </summary>
    internal class NY8LP08A_BodyConstants : NY8LP10A_BodyConstants
    {
        /// <summary>
        /// 支援選項
        /// </summary>
        public override OptionItem[] Options => OptionsAddSynthesis(base.Options, new[]
        {
            OptionItem.VlcdSource,
            OptionItem.ElxtLoadCapacitance,
            OptionItem.BuzzerCurrent
        });
    }

    /// <summary>
    /// NY8LP10A's list plus VlcdSource and minus LcdRegulator, so pruning drops the regulator
    /// option for this part.
    /// </summary>
    internal class NY8LP05A_BodyConstants : NY8LP10A_BodyConstants
    {
        /// <summary>
        /// 支援選項
        /// </summary>
        public override OptionItem[] Options => OptionsRemoveSynthesis(OptionsAddSynthesis(base.Options, new[]
        {
            OptionItem.VlcdSource
        }), OptionItem.LcdRegulator);
    }

    /// <summary>
    /// NY8LP05A's list plus ElxtLoadCapacitance and BuzzerCurrent. That equals NY8LP10A's list with
    /// all three extra options added and LcdRegulator still removed.
    /// </summary>
    internal class NY8LP05B_BodyConstants : NY8LP05A_BodyConstants
    {
        /// <summary>
        /// 支援選項
        /// </summary>
        public override OptionItem[] Options => OptionsAddSynthesis(base.Options, new[]
        {
            OptionItem.ElxtLoadCapacitance,
            OptionItem.BuzzerCurrent
        });
    }
}
