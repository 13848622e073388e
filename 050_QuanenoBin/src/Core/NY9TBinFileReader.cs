/*
 * Reads NY9T-family bin files on top of MicronsWordBinFileReader. Its RIFF hooks turn the config
 * block, NYASM options, QCODE information and the EV and OTP pal tables into an NY9TViewBinFile.
 * Each hook reaches the view through GetObject on BinFile and skips the conversion when that
 * lookup returns null. SpecialOptionSetting then works through the options by mask ROM. It rejects
 * files from older tool versions with BIN_FILE_OLD and pin combinations that conflict with
 * INVALID_BIN_FILE. It also removes option items, rewrites pin options, and finally adds the
 * defaults that every NY9T chip gets. QSPEECH input is ignored, and Frequency is a fixed value.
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

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NYTransferToolsの特別な値が設定さたファイルから情報を取得するObject
    /// </summary>
    internal class NY9TBinFileReader : MicronsWordBinFileReader
    {
        #region メソッドの実装
        // Protectedメソッドの実装
        #region 仮想メソッドの実装
        /// <summary>
        /// 周波数を取得します
        /// </summary>
        protected override double Frequency
        {
            //microns時代では予めチップごとに設定されていたが、
            //microns統合後は新配置設定を参照して周波数を算出する必要があるが、
            //現状、NY9Tでは標記に表示する情報としてしか使用されていないため、
            //仮の値に修正
            //AD-Dataのパワーオン周波数として参照されることはない
            get => 8385.4;
        }
        /// <summary>
        /// Configブロックのデータを変換、セットを行います。
        /// </summary>
        /// <param name="binaryReader">binファイルのBinaryReader</param>
        /// <param name="infoChunk">他の情報がセットされているInfoChunk</param>
        protected override void ConfigBlockSetting(BinaryReader binaryReader, RiffChunk infoChunk)
        {
            // Builds the config-block info from the reader property and the info chunk, together
            // with the mask ROM body Id looked up for the chip, and hands it to the NY9T view.
            GetObject<NY9TViewBinFile>(BinFile)?.Convert(new QuanenoRiffNY9TConfigBlockInfo(BinaryReader, infoChunk, MaskRomManager.GetBody(BinFileInfo.Chip).Id));
        }

        /// <summary>
        /// NYASMのオプションを変換、セットを行います。
        /// </summary>
        /// <param name="reader">binファイルのBinaryReader</param>
        /// <param name="infoChunk">他の情報がセットされているInfoChunk</param>
        protected override void NyasmOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            ((MicronsViewBinFile)GetObject<NY9TViewBinFile>(BinFile))?.Convert(new QuanenoRiffNY9TBinFileInfo(BinaryReader, infoChunk));
        }
        /// <summary>
        /// QSPEECHのオプションを変換、セットを行います。
        /// </summary>
        /// <param name="reader">binファイルのBinaryReader</param>
        /// <param name="infoChunk">他の情報がセットされているInfoChunk</param>
        protected override void QSpeechOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
        }
        /// <summary>
        /// QCODEのオプションを変換、セットを行います。
        /// </summary>
        /// <param name="reader">binファイルのBinaryReader</param>
        /// <param name="infoChunk">他の情報がセットされているInfoChunk</param>
        protected override void QCodeOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            // QCODE information is built with the same chip Id lookup as the config block and
            // converted into the NY9T view.
            GetObject<NY9TViewBinFile>(BinFile)?.Convert(new QuanenoRiffNY9TQCodeInformation(BinaryReader, infoChunk, MaskRomManager.GetBody(BinFileInfo.Chip).Id));
        }
        #endregion

        #region プロパティの取得
        /// <summary>
        /// BinFileのプロパティを取得
        /// </summary>
        protected override IBinFile GetBinFile => new NY9TViewBinFile(this);
        #endregion
        #endregion

        #region コンストラクタの実装
        // コンストラクタの実装
        /// <summary>
        /// NY9TBinFileReaderの初期化を行う
        /// </summary>
        /// <param name="stream">binファイル情報を保有するストリーム</param>
        /// <param name="releaseStream">ストリーム解放するか</param>
        internal NY9TBinFileReader(string fileName) : base(fileName)
        {
        }

        /// <summary>
        /// releaseStream is passed unchanged to the base constructor.
        /// </summary>
        internal NY9TBinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream)
        {
        }
        #endregion

        #region その他のメソッド
        // その他のメソッド
        /// <summary>
        /// チップ別の処理に使用するメソッドの補完
        /// </summary>
        protected override void SpecialOptionSetting()
        {
            // Both lookups may be null, and the tool-version checks here and in the chip cases run
            // only when both are non-null, so a file without version data skips every version
            // rejection.
            var ny9TViewBinFile = GetObject<MicronsViewBinFile>(BinFile);
            var nyasmToolVersion = GetToolVersion();

            if (nyasmToolVersion != null && ny9TViewBinFile != null)
            {
                // Applies to every chip: an OptimizerCore file is rejected as BIN_FILE_OLD when
                // its version compares equal to 1.31 (CompareTo returns 0), before any
                // chip-specific step runs.
                if (ny9TViewBinFile.NyasmBinFileInfo?.ToolType == ToolId.OptimizerCore &&
                    nyasmToolVersion.CompareTo(1, 31) == 0)
                {
                    throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
                }
            }

            // Each case handles one mask ROM, and chips without a case go straight on to the
            // drive-current and common steps below.
            switch (BaseViewBinFile.Chip.MaskPN)
            {
                // NY9TA11901 rejects OptimizerCore versions at or below 1.10 and Optimizer
                // versions at or below 2.10. It then rebuilds PwmIoFrameRate from a multi-register
                // over two IntRegister fields, whose table maps 0 and 1 to Hz66000, 2 to Hz4000
                // and 3 to Hz128, with Hz128 also given as the first argument.
                case MaskRomId.NY9TA11901:
                    {
                        if (nyasmToolVersion != null && ny9TViewBinFile != null)
                        {
                            if (ny9TViewBinFile.NyasmBinFileInfo?.ToolType == ToolId.OptimizerCore &&
                                nyasmToolVersion.CompareTo(1, 10) <= 0)
                            {
                                throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
                            }
                            if (ny9TViewBinFile.NyasmBinFileInfo?.ToolType == ToolId.Optimizer &&
                                nyasmToolVersion.CompareTo(2, 10) <= 0)
                            {
                                throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
                            }
                        }
                        //マルチレジスタの定義を行う
                        var frequencyTypeMultiRegister = new MultiRegister<FrequencyType>(FrequencyType.Hz128,
                            new Dictionary<int, FrequencyType>
                            {
                                { 2, FrequencyType.Hz4000 },
                                { 3, FrequencyType.Hz128 },
                                { 0, FrequencyType.Hz66000 },
                                { 1, FrequencyType.Hz66000 }
                            },
                            new IntRegister(84, 8, 1), new IntRegister(84, 9, 1));

                        // The loop runs over the fixed array, not the Option collection, so
                        // removing entries inside it does not change the sequence being
                        // enumerated; keys that are absent are simply not removed.
                        foreach (var optionItem in new[]
                            {
                                OptionItem.PwmIoFrameRate, OptionItem.G1Factorb, OptionItem.G2Factorb,
                                OptionItem.G3Factorb, OptionItem.G4Factorb
                            }.Where(optionItem => BaseViewBinFile.Option.ContainsKey(optionItem)))
                        {
                            // PwmIoFrameRate is dropped with the G factors and added again just
                            // below from the multi-register and WordEvData, so the value read
                            // earlier is not kept.
                            BaseViewBinFile.Option.Remove(optionItem);
                        }
                        //不要な情報を除去する

                        BaseViewBinFile.Option.Add(OptionItem.PwmIoFrameRate, frequencyTypeMultiRegister, WordEvData,
                            BaseViewBinFile.Chip.ChipSeries);
                        //オプションに追加する

                        break;
                    }
                // NY9TA21902 has no version check; it only strips the matrix, sensing,
                // calibration, bias, G-factor and PwmIoFrameRate items listed and adds none of
                // them back.
                case MaskRomId.NY9TA21902:
                    {
                        foreach (var optionItem in new[]
                            {
                                OptionItem.Matrixb, OptionItem.ActiveHlb, OptionItem.CalTimesSel, OptionItem.CalFixTimes,
                                OptionItem.SensSmtenb,
                                OptionItem.HysteresisLevel, OptionItem.PwmIoFrameRate, OptionItem.SensOpt,
                                OptionItem.BiasSelb, OptionItem.G1Factorb, OptionItem.G2Factorb, OptionItem.G3Factorb,
                                OptionItem.G4Factorb
                            }.Where(optionItem => BaseViewBinFile.Option.ContainsKey(optionItem)))
                        {
                            BaseViewBinFile.Option.Remove(optionItem);
                        }
                        break;
                    }
                // NY9TA31901 uses lower limits than NY9TA11901: OptimizerCore at or below 1.1 and
                // Optimizer at or below 2.0 are rejected.
                case MaskRomId.NY9TA31901:
                    {
                        if (nyasmToolVersion != null && ny9TViewBinFile != null)
                        {
                            if (ny9TViewBinFile.NyasmBinFileInfo?.ToolType == ToolId.OptimizerCore &&
                                nyasmToolVersion.CompareTo(1, 1) <= 0)
                            {
                                throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
                            }
                            if (ny9TViewBinFile.NyasmBinFileInfo?.ToolType == ToolId.Optimizer &&
                                nyasmToolVersion.CompareTo(2, 0) <= 0)
                            {
                                throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
                            }
                        }
                        // Both Matrixb and PwmIoFrameRate must be present; if either is missing,
                        // the PWM pin check is skipped.
                        if (BinFile.TryGetOption(OptionItem.Matrixb, out Option<MatrixbType> matrixbType) &&
                            BinFile.TryGetOption(OptionItem.PwmIoFrameRate, out Option<FrequencyType> frequencyType))
                        {
                            // Matrixb PWM with the Hz4000 frame rate conflicts with any of PE3 or
                            // PF0 to PF3 in Pwm IO mode. The first such pin makes the file
                            // INVALID_BIN_FILE, while pins absent from Pins or lacking PinIOMode
                            // are passed over.
                            if (matrixbType.Value == MatrixbType.PWM &&
                                frequencyType.Value == FrequencyType.Hz4000)
                            {
                                foreach (var pinType in new[]
                                    {
                                        PinType.PE3, PinType.PF0, PinType.PF1, PinType.PF2, PinType.PF3
                                    })
                                {
                                    if (BaseViewBinFile.Pins.ContainsKey(pinType) &&
                                        BaseViewBinFile.Pins[pinType].TryGetOption<PinIoModeType>(OptionItem.PinIOMode,
                                            out var optionValue) && optionValue.Value == PinIoModeType.Pwm)
                                    {
                                        throw new FaultException<BinFileErrorCode>(BinFileErrorCode.INVALID_BIN_FILE);
                                    }
                                }
                            }

                        }

                        //マトリクスbがPULLUPの場合のItemを修正する
                        if (BinFile.TryGetOption(OptionItem.Matrixb, out matrixbType) &&
                            BinFile.TryGetOption(OptionItem.ActiveHlb, out Option<ActiveHlbType> activeHlbType))
                        {
                            // In PULLUP mode, PE0 to PE3 become Pwm pins with floating input, C33
                            // output current and sink connection. ActiveHlb ACTH then gives CMOS
                            // output with Constant sink current, and any other value gives
                            // OpenDrain with Large.
                            if (matrixbType.Value == MatrixbType.PULLUP)
                            {
                                foreach (var pinType in new[]
                                    {
                                        PinType.PE0, PinType.PE1, PinType.PE2, PinType.PE3
                                    }.Where(pinType => BaseViewBinFile.Pins.ContainsKey(pinType)))
                                {
                                    // The Where filter already keeps only pins present in Pins,
                                    // and GetPin is still null-conditional, so a pin it does not
                                    // return is skipped.
                                    GetPin(pinType)?.Option.Add(OptionItem.PinIOMode,
                                        new Option<PinIoModeType>(PinIoModeType.Pwm, 3));
                                    GetPin(pinType)?.Option.Add(OptionItem.PinInputType,
                                        new Option<PinInputType>(PinInputType.Floating, 3));
                                    GetPin(pinType)?.Option.Add(OptionItem.OutputCurrent,
                                        new Option<PercentageType>(PercentageType.C33, 0));
                                    GetPin(pinType)?.Option.Add(OptionItem.Connect,
                                        new Option<ConnectType>(ConnectType.Sink, 0));
                                    if (activeHlbType.Value == ActiveHlbType.ACTH)
                                    {
                                        GetPin(pinType)?.Option.Add(OptionItem.PinOutputType,
                                            new Option<PinOutputType>(PinOutputType.CMOS, 1));
                                        GetPin(pinType)?.Option.Add(OptionItem.SinkCurrent,
                                            new Option<SinkCurrentType>(SinkCurrentType.Constant, 0));
                                    }
                                    else
                                    {
                                        GetPin(pinType)?.Option.Add(OptionItem.PinOutputType,
                                            new Option<PinOutputType>(PinOutputType.OpenDrain, 0));
                                        GetPin(pinType)?.Option.Add(OptionItem.SinkCurrent,
                                            new Option<SinkCurrentType>(SinkCurrentType.Large, 1));
                                    }
                                }

                                //Pinにより処理を分岐する
                                foreach (var pinType in new[]
                                    {
                                        PinType.PF0, PinType.PF1, PinType.PF2, PinType.PF3
                                    }.Where(pinType => BaseViewBinFile.Pins.ContainsKey(pinType)))
                                {
                                    // PF0 to PF3 get one fixed set whatever ActiveHlb is: InOut,
                                    // floating input, CMOS output, Large sink current, C100 output
                                    // current and sink connection.
                                    GetPin(pinType)?.Option.Add(OptionItem.PinIOMode,
                                        new Option<PinIoModeType>(PinIoModeType.InOut, 0));
                                    GetPin(pinType)?.Option.Add(OptionItem.PinInputType,
                                        new Option<PinInputType>(PinInputType.Floating, 3));
                                    GetPin(pinType)?.Option.Add(OptionItem.PinOutputType,
                                        new Option<PinOutputType>(PinOutputType.CMOS, 1));
                                    GetPin(pinType)?.Option.Add(OptionItem.SinkCurrent,
                                        new Option<SinkCurrentType>(SinkCurrentType.Large, 1));
                                    GetPin(pinType)?.Option.Add(OptionItem.OutputCurrent,
                                        new Option<PercentageType>(PercentageType.C100, 3));
                                    GetPin(pinType)?.Option.Add(OptionItem.Connect,
                                        new Option<ConnectType>(ConnectType.Sink, 0));
                                }
                            }
                        }

                        // Runs for NY9TA31901 whether or not the PULLUP rewrite took place,
                        // dropping the bias and G-factor items.
                        foreach (var optionItem in new[]
                            {
                                OptionItem.BiasSelb, OptionItem.G1Factorb, OptionItem.G2Factorb,
                                OptionItem.G3Factorb, OptionItem.G4Factorb
                            }.Where(optionItem =>
                                BaseViewBinFile.Option.ContainsKey(optionItem)))
                        {
                            BaseViewBinFile.Option.Remove(optionItem);
                        }
                        break;
                    }
            }

            //ドライブ能力の処理
            if (!(new[] { MaskRomId.NY9TA11901, MaskRomId.NY9TA21903 }.Contains(BaseViewBinFile.Chip.MaskPN)))
            {
                // Runs for every chip except NY9TA11901 and NY9TA21903 and removes DriveCurrent
                // from each pin, except that PE2 on NY9TA11903 keeps it. For example, on
                // NY9TA11903, PE0 loses DriveCurrent and PE2 keeps it, which limits the sink/drive
                // check at the end.
                foreach (var optionItem in new[]
                    {
                        OptionItem.DriveCurrent
                    })
                {
                    foreach (var pin in BaseViewBinFile.Pins)
                    {
                        if (BaseViewBinFile.Chip.MaskPN != MaskRomId.NY9TA11903 || pin.Key != PinType.PE2)
                        {
                            // Only values that are Pin instances holding DriveCurrent are changed;
                            // removal edits that pin's Option, not the Pins collection being
                            // enumerated.
                            if (pin.Value is Pin thisPin && thisPin.Option.ContainsKey(optionItem))
                            {
                                thisPin.Option.Remove(optionItem);
                            }
                        }
                    }
                }
            }

            //以下、共通処理
            {
                //ファクターbの情報を不要な場合は除去
                if (!(new[]
                    {
                        MaskRomId.NY9TA11901, MaskRomId.NY9TA11903,
                        MaskRomId.NY9TA21903
                    }.Contains(BaseViewBinFile.Chip.MaskPN)))
                {
                    // Factorb is removed from all pins unless the chip is NY9TA11901, NY9TA11903
                    // or NY9TA21903.
                    foreach (var optionItem in new[]
                    {
                        OptionItem.Factorb
                    })
                    {
                        // Values that are not Pin become null in the Select and are filtered out
                        // before removal.
                        foreach (var pin in BaseViewBinFile.Pins.Select(pin => pin.Value as Pin)
                            .Where(thisPin => thisPin != null && thisPin.Option.ContainsKey(optionItem)))
                        {
                            pin?.Option.Remove(optionItem);
                        }
                    }
                }

                //WDTを常時ONにする
                BaseViewBinFile.Option.Add(OptionItem.WDT, SwitchType.Enabled, 1);
                //Oscillatorは内蔵とする
                BaseViewBinFile.Option.Add(OptionItem.Oscillator, OscillatorType.INT, 0);
                //NYASM固有の設定
                NYASMOptionSetting();
                //ExternalResetの設定追加
                BaseViewBinFile.Option.Add(OptionItem.ExternalReset, SwitchType.Disabled, 0);
                // OLVN and OLVP are added with the fixed values 0 and 15, each passed as both
                // arguments.
                BaseViewBinFile.Option.Add(OptionItem.OLVN, 0, 0);
                BaseViewBinFile.Option.Add(OptionItem.OLVP, 15, 15);
                // ExternalReset is added as Disabled just above; for each pin whose PinIOMode is
                // Reset, an Enabled entry is added after it, once per such pin.
                foreach (var unused in BaseViewBinFile.Pins.Where(pin =>
                             pin.Value.GetOption<PinIoModeType>(OptionItem.PinIOMode).Value == PinIoModeType.Reset))
                {
                    BaseViewBinFile.Option.Add(OptionItem.ExternalReset, SwitchType.Enabled, 1);
                }

                //シンク電流とドライブ電流が共に定電流の場合は古いファイルとみなす
                if (new[] { MaskRomId.NY9TA11901, MaskRomId.NY9TA11903 }.Contains(BaseViewBinFile.Chip.MaskPN))
                {
                    // Only NY9TA11901 and NY9TA11903 reach this check: any pin whose SinkCurrent
                    // and DriveCurrent are both Constant marks the file BIN_FILE_OLD. On
                    // NY9TA11903 only PE2 still has DriveCurrent after the removal above, so only
                    // PE2 can trigger it there.
                    foreach (var pinPair in BaseViewBinFile.Pins)
                    {
                        var pin = pinPair.Value;
                        // Both options must exist on the pin, and DriveCurrent is read with the
                        // SinkCurrentType value type; a pin missing either one is not checked.
                        if (pin.TryGetOption(OptionItem.SinkCurrent, out Option<SinkCurrentType> sinkCurrentType) &&
                            pin.TryGetOption(OptionItem.DriveCurrent,
                                out Option<SinkCurrentType> driveCurrentTypeOption) &&
                            sinkCurrentType.Value == SinkCurrentType.Constant &&
                            driveCurrentTypeOption.Value == SinkCurrentType.Constant)
                        {
                            throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// プロパティを取得
        /// </summary>
        protected override BaseOptionRegister OptionRegister => new Map.Map_NY9T_OptionRegister();

        /// <summary>
        /// ピンのプロパティを取得
        /// </summary>
        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister =>
            new Map.Map_NY9T_PinsOptionRegister();

        #region MaskRomID別の処理設定
        /// <summary>
        /// EvパルテーブルのRiff更新
        /// </summary>
        /// <param name="binaryReader">Riffのreader</param>
        /// <param name="infoChunk">Riff格納チャンク</param>
        protected override void NY9TEvPalTableSetting(BinaryReader binaryReader, RiffChunk infoChunk)
        {
            // The EV pal table chunk is converted into the NY9T view and skipped when GetObject
            // returns null.
            GetObject<NY9TViewBinFile>(BinFile)?.Convert(new QuanenoRiffNY9TEvPalTableInfo(BinaryReader, infoChunk));
        }


        /// <summary>
        /// OTPパルテーブルのRiff更新
        /// </summary>
        /// <param name="binaryReader">Riffのreader</param>
        /// <param name="infoChunk">Riff格納チャンク</param>
        protected override void NY9TOtpPalTableSetting(BinaryReader binaryReader, RiffChunk infoChunk)
        {
            // The OTP pal table is handled the same way as the EV table, with its own info type.
            GetObject<NY9TViewBinFile>(BinFile)?.Convert(new QuanenoRiffNY9TOtpPalTableInfo(BinaryReader, infoChunk));
        }
        #endregion
        #endregion
    }
}
