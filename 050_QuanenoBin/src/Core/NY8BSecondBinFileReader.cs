/*
 * Reads NY8B_Second series bin files in the Quaneno RIFF format. It supplies the view file, the
 * option map, and a pin option map chosen by chip part number. After the base processing,
 * SpecialOptionSetting reads the oscillator and configuration-version options and picks body
 * constants for four part numbers. It then adds an LVR option decoded from the last 32 words of
 * WordEvData and runs the body-specific adjustment steps. ConfigBlockSetting converts the config
 * chunk into the view file, using the body id from MaskRomManager.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Map;
using Quaneno.Configure.Core;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Bin.Core
{
    #region NY8BSecondBinFileReader 類別

    /// <summary>
    /// 使用 Quaneno Riff 資料格式的 NY8B_Second 系列 Bin 檔案解讀器
    /// </summary>
    internal class NY8BSecondBinFileReader : AbstractNY8BinFileReader
    {
        #region 建構函式

        public NY8BSecondBinFileReader(string fileName) : base(fileName) { }

        public NY8BSecondBinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream) { }

        #endregion

        #region 屬性

        /// <summary>
        /// 取得 this.BinFile
        /// </summary>
        protected override IBinFile GetBinFile
        {
            get
            {
                // Creates a new NY8BSecondViewBinFile bound to this reader on every access.
                return new NY8BSecondViewBinFile(this);
            }
        }

        /// <summary>
        /// 取得 Option 的映射表
        /// </summary>
        protected override BaseOptionRegister OptionRegister
        {
            get
            {
                return new Map_NY8B_Second_OptionRegister();
            }
        }

        /// <summary>
        /// 取得 Pin 腳的 Option 映射表
        /// </summary>
        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister
        {
            get
            {
                // NY8F2241_S and NY8F1241_S share one pin map, NY8F2481_S has its own, and every
                // other part number uses the series map.
                switch (this.BinFile.Chip.OtpPN)
                {
                    case OtpId.NY8F2481_S:
                        return new Map_NY8F2481_PinsOptionRegister();
                    case OtpId.NY8F2241_S:
                    case OtpId.NY8F1241_S:
                        return new Map_NY8F2241_PinsOptionRegister();
                    default:
                        return new Map_NY8B_Second_PinsOptionRegister();
                }
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// 特殊額外處理的 Option 設定
        /// </summary>
        protected override void SpecialOptionSetting()
        {
            // The base processing runs before the option lookups below.
            base.SpecialOptionSetting();

            // TryGetOption results are not checked. Only configVer is later guarded with ?. and
            // falls back to 0 when null.
            Option<OscillatorType> highOsc;
            this.BaseViewBinFile.TryGetOption(OptionItem.HighOscillatorFrequency, out highOsc);

            Option<OscillatorType> lowOsc;
            this.BaseViewBinFile.TryGetOption(OptionItem.LowOscillatorFrequency, out lowOsc);

            Option<int> configVer;
            this.BaseViewBinFile.TryGetOption(OptionItem.Configuration_Version, out configVer);

            // Stays null for any other part number, which skips both the LVR option and all the
            // adjustment steps below. Note that NY8F4461_Sofe uses the NY8BM84A body constants.
            INY8BodyConstants bodyConstants = null;
            switch (this.BaseViewBinFile.Chip.OtpPN)
            {
                case OtpId.NY8F4461_Sofe:
                    bodyConstants = new NY8BM84A_BodyConstants();
                    break;
                case OtpId.NY8F1241_S:
                    bodyConstants = new NY8F1241_BodyConstants();
                    break;
                case OtpId.NY8F2241_S:
                    bodyConstants = new NY8F2241_BodyConstants();
                    break;
                case OtpId.NY8F2481_S:
                    bodyConstants = new NY8F2481_BodyConstants();
                    break;
            }

            // Uses fixed inputs (version 0, M6, T4) instead of the options read above. When
            // bodyConstants is null, lvr is null.
            var lvr = bodyConstants?.GetLvrRegister(this.BaseViewBinFile.Chip.OtpPN, 0, OscillatorClockType.M6, InstructionClockType.T4);
            if (lvr != null)
            {
                // The LVR value is decoded from the last 32 words of WordEvData, as extracted by
                // GetConfig.
                this.BaseViewBinFile.Option.Add(OptionItem.LVR, lvr, GetConfig(this.WordEvData), this.BinFileInfo.ChipSeries);
            }

            if (bodyConstants != null)
            {
                // The steps run in this order: chip options, version-keyed special registers, pin
                // options using the two oscillators, the body's own adjustments, and finally the
                // input high-voltage display.
                this.OptimizationOption(bodyConstants);
                this.OptimizationSpecialRegister(bodyConstants, configVer?.Value ?? default(int));
                this.OptimizationPinOption(bodyConstants, highOsc, lowOsc);
                bodyConstants.SpecialOptionSetting(this.BaseViewBinFile);
                this.ChangeInputHighVoltageDisplay(bodyConstants, this.BaseViewBinFile);
            }
        }

        /// <summary>
        /// Config 區塊讀取並轉換的處理
        /// </summary>
        protected override void ConfigBlockSetting(BinaryReader binaryReader, RiffChunk infoChunk)
        {
            // If GetObject yields null, the ?. skips the conversion. The config info is built from
            // the reader's BinaryReader property, the info chunk and the chip's body id.
            this.GetObject<NY8BSecondViewBinFile>(this.BinFile)?.Convert(new QuanenoRiffNY8ConfigBlockInfo(this.BinaryReader, infoChunk, MaskRomManager.GetBody(this.BinFileInfo.Chip).Id));
        }

        /// <summary>
        /// 取得 LVR Table 轉換值
        /// </summary>
        protected override ushort[] GetConfig(ushort[] datas)
        {
            // Copies the last 32 words. For example, with 40 input words, i runs from 8 to 39 and
            // ret[0] = datas[8] through ret[31] = datas[39]. With fewer than 32 words, the start
            // index is negative and datas[i] throws IndexOutOfRangeException.
            ushort[] ret = new ushort[32];
            for (int i = datas.Length - ret.Length; i < datas.Length; i++)
            {
                ret[i - datas.Length + ret.Length] = datas[i];
            }
            return ret;
        }
        #endregion
    }
    #endregion
}
