/*
 * Reads NY8B-family bin files, choosing register maps and chip-specific settings by Chip.OtpPN.
 * OptionRegister and PinsOptionRegister pick the option and pin register maps, and
 * PinsOptionRegister falls back to the base reader for parts it does not list.
 * SpecialOptionSetting runs the base handling first and then picks a body-constants object for the
 * part. It adds an LVR option from that object, applies the option, special-register and pin
 * adjustments, and lets the constants run their own settings. Last, it rejects NY8B060A files that
 * fail a configuration-word check. ConfigBlockSetting converts the RIFF config block into the NY8B
 * view.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Map;
using Quaneno.Core;
using Quaneno.Configure.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;

#pragma warning disable 0618

namespace Quaneno.Bin.Core
{
    internal class NY8BBinFileReader : AbstractNY8BinFileReader
    {
        public NY8BBinFileReader(string fileName)
            : base(fileName)
        {
        }

        public NY8BBinFileReader(Stream stream, bool releaseStream)
            : base(stream, releaseStream)
        {
        }
        
        /// <summary>
        /// Builds a new view bin file around this reader on every access.
        /// </summary>
        protected override IBinFile GetBinFile => new NY8BViewBinFile(this);

        /// <summary>
        /// 取得選項暫存器記錄
        /// </summary>
        protected override BaseOptionRegister OptionRegister
        {
            get
            {
                // Only PONX_NY8Y093G uses the NY8T option map. The cast gives both branches of the
                // conditional operator a common type.
                return BinFile.Chip.OtpPN != OtpId.PONX_NY8Y093G ? new Map_NY8B_OptionRegister() as BaseOptionRegister : new Map_NY8T_OptionRegister();
            }
        }

        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister
        {
            get
            {
                // Several parts share one map: NY8B060A uses the NY8B060D map and NY8BE62D the
                // NY8B062A map. Parts such as NY8B061D, NY8B062E and NY8B071A, which do get body
                // constants below, still fall to the base map here.
                switch (BinFile.Chip.OtpPN)
                {
                    case OtpId.NY8B062D:
                    case OtpId.NY8B060A:
                        return new Map_NY8B060D_PinsOptionRegister();
                    case OtpId.NY8B060F:
                        return new Map_NY8B060F_PinsOptionRegister();
                    case OtpId.NY8B062A:
                    case OtpId.NY8B062B:
                    case OtpId.NY8BE62D:
                        return new Map_NY8B062A_PinsOptionRegister();
                    case OtpId.NY8B061F:
                        return new Map_NY8B061F_PinsOptionRegister();
                    case OtpId.NY8B062F1:
                        return new Map_NY8B062F1_PinsOptionRegister();
                    case OtpId.NY8BM62D:
                    case OtpId.NY8BM62DS:
                        return new Map_NY8BM62D_PinsOptionRegister();
                    case OtpId.NY8BM72A:
                        return new Map_NY8BM72A_PinsOptionRegister();
                    case OtpId.PONX_NY8Y093G:
                        return new Map_NY8TE64A_PinsOptionRegister();
                    default:
                        return base.PinsOptionRegister;
                }
            }
        }

        /// <summary>
        /// 特殊處理的項目設定
        /// </summary>
        protected override void SpecialOptionSetting()
        {
            // Runs the base handling before any chip-specific adjustment.
            base.SpecialOptionSetting();
            Option<OscillatorType> highOscillatorOption;
            // The oscillator options are handed to OptimizationPinOption as found, without a null
            // check here.
            BaseViewBinFile.TryGetOption(OptionItem.HighOscillatorFrequency, out highOscillatorOption);
            Option<OscillatorType> lowOscillatorOption;
            BaseViewBinFile.TryGetOption(OptionItem.LowOscillatorFrequency, out lowOscillatorOption);
            Option<int> configurationVersionOption;
            BaseViewBinFile.TryGetOption(OptionItem.Configuration_Version, out configurationVersionOption);
            INY8BodyConstants bodyConstants = null;
            // Parts without a case leave bodyConstants null. That skips the LVR option and every
            // adjustment below, but not the final NY8B060A check. Some parts reuse another part's
            // constants: NY8B060A uses NY8B060E's, NP9B062D uses NY8B062D's, NY8B162E and NY8P062E
            // use NY8B062E's, and NY8B061F uses NY8B062F1's.
            switch (BaseViewBinFile.Chip.OtpPN)
            {
                case OtpId.NY8B062A:
                    bodyConstants = new NY8B062A_BodyConstants();
                    break;
                case OtpId.NY8B062B:
                    bodyConstants = new NY8B062B_BodyConstants();
                    break;
                case OtpId.NY8B062D:
                    bodyConstants = new NY8B062D_BodyConstants();
                    break;
                case OtpId.NY8B060A:
                    bodyConstants = new NY8B060E_BodyConstants();
                    break;
                case OtpId.NY8B060F:
                    bodyConstants = new NY8B060F_BodyConstants();
                    break;
                case OtpId.NY8B061D:
                    bodyConstants = new NY8B061D_BodyConstants();
                    break;
                case OtpId.NY8B062E:
                    bodyConstants = new NY8B062E_BodyConstants();
                    break;
                case OtpId.NP9B062D:
                    bodyConstants = new NY8B062D_BodyConstants();
                    break;
                case OtpId.NY8B162E:
                    bodyConstants = new NY8B062E_BodyConstants();
                    break;
                case OtpId.NY8P062E:
                    bodyConstants = new NY8B062E_BodyConstants();
                    break;
                case OtpId.NY8B062F1:
                case OtpId.NY8B061F:
                    bodyConstants = new NY8B062F1_BodyConstants();
                    break;
                case OtpId.NY8B071A:
                    bodyConstants = new NY8B071A_BodyConstants();
                    break;
                case OtpId.NY8B072A:
                    bodyConstants = new NY8B072A_BodyConstants();
                    break;
                case OtpId.NY8BE62D:
                    bodyConstants = new NY8BE62D_BodyConstants();
                    break;
                case OtpId.PONX_NY8Y093G:
                    bodyConstants = new NY8TE64A_BodyConstants();
                    break;
                case OtpId.NY8BM62D:
                case OtpId.NY8BM62DS:
                    bodyConstants = new NY8BM62D_BodyConstants();
                    break;
                case OtpId.NY8BM72A:
                    bodyConstants = new NY8BM72A_BodyConstants();
                    break;
            }

            //LVR
            var lvrRegist = bodyConstants?.GetLvrRegister(BaseViewBinFile.Chip.OtpPN, 0, OscillatorClockType.M6, InstructionClockType.T4);
            // The register is requested with fixed arguments (version 0, M6, T4), not values read
            // from the file. The null check covers both a missing constants object and a null
            // result.
            if (lvrRegist != null)
            {
                BaseViewBinFile.Option.Add(OptionItem.LVR, lvrRegist, GetConfig(WordEvData), BinFileInfo.ChipSeries);
            }

            if (bodyConstants != null)
            {
                // ===============
                // 平臺優化
                OptimizationOption(bodyConstants);
                // When no configuration-version option is found, version 0 is passed.
                OptimizationSpecialRegister(bodyConstants, configurationVersionOption?.Value ?? 0);
                OptimizationPinOption(bodyConstants, highOscillatorOption, lowOscillatorOption);

                //特殊設定
                bodyConstants.SpecialOptionSetting(BaseViewBinFile);
                // ===============

                ChangeInputHighVoltageDisplay(bodyConstants, BaseViewBinFile);
            }

            // Checked last, after all options are set up. Every bit of mask 0xE30 must be set in
            // word 0x405. For example, a word of 0x0E00 gives 0x0E00 & 0xE30 = 0x0E00, which
            // differs from 0xE30, so the file is rejected as old.
            if (BaseViewBinFile.Chip.OtpPN == OtpId.NY8B060A && (WordEvData[0x405] & 0xE30) != 0xE30)
                throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
        }

        protected override void ConfigBlockSetting(BinaryReader binaryReader, RiffChunk infoChunk)
        {
            // Passes the info chunk and the chip's mask-ROM body id to the converter. The
            // null-conditional call skips conversion when GetObject yields null for BinFile.
            GetObject<NY8BViewBinFile>(BinFile)?.Convert(new QuanenoRiffNY8ConfigBlockInfo(BinaryReader, infoChunk, MaskRomManager.GetBody(BinFileInfo.Chip).Id));
        }
    }
}
