/*
 * Describes a target chip and the per-model configuration kept with a bin file. A Chip is built in
 * one of three ways: from an OTP part number, from a mask ROM part number (optionally taking its
 * series from bin file info), or from a family and series alone. The family-only form stores -1 as
 * the mask number so that ChipName falls back to the family description. ConfigData collects trim
 * voltage, trim offset, rolling code, writing times, IR code and similar settings. It starts from
 * defaults or reads them from an IBinFile's options, and can copy itself deeply into a new or an
 * existing instance.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;

namespace Quaneno.Bin.Core
{
    public class Chip
    {
        /// <summary>
        /// Name returned by ChipName only when the active part number is -1; the family-only
        /// constructor fills it with the family description.
        /// </summary>
        private readonly string _chipName;

        /// <summary>
        /// 以 Otp 類型建立一個晶片。
        /// </summary>
        /// <param name="OtpPn">OtpPN。</param>
        /// <param name="series">所屬的型號系列。</param>
        internal Chip(OtpId OtpPn, ChipSeries series, string chipName)
        {
            IsMaskChip = false;
            OtpPN = OtpPn;
            ChipSeries = series;
            // The family always comes from the OTP registry body for the given number, while the
            // series is whatever the caller passes.
            ChipFamily = OtpManager.GetBody(OtpPN).Family;

            _chipName = chipName;
        }

        /// <summary>
        /// 以 Mask 類型建立一個晶片。
        /// </summary>
        /// <param name="maskPn">Mask PN。</param>
        /// <param name="chipName">名稱。</param>
        internal Chip(MaskRomId maskPn, string chipName, BinFileInfo binFileInfo = null)
        {
            IsMaskChip = true;
            MaskPN = maskPn;
            // A supplied BinFileInfo overrides the series recorded for the mask part, but the
            // family is still read from the mask registry in both cases.
            ChipSeries = binFileInfo?.ChipSeries ?? MaskRomManager.GetBody(MaskPN).Series;
            ChipFamily = MaskRomManager.GetBody(MaskPN).Family;

            _chipName = chipName;
        }

        /// <summary>
        /// 以 Mask 類型建立一個晶片，不指定 PN (OTP 也可)。
        /// </summary>
        /// <param name="family">晶片家族。</param>
        /// <param name="chipSeries">所屬的型號系列。</param>
        internal Chip(ChipFamily family, ChipSeries chipSeries)
        {
            IsMaskChip = true;
            // -1 is the marker ChipName checks before falling back to _chipName instead of a mask
            // description.
            MaskPN = (MaskRomId)(-1);
            ChipSeries = chipSeries;
            ChipFamily = family;

            _chipName = family.GetDescription();
        }

        /// <summary>
        /// 取得本晶片所屬的型號系列。
        /// </summary>
        public ChipSeries ChipSeries { get; private set; }

        /// <summary>
        /// 取得 Mask PN(Mask 型一定有 PN)。
        /// </summary>
        public MaskRomId MaskPN { get; }

        /// <summary>
        /// 取得 Otp PN(Mask 型也可能有 PN)。
        /// </summary>
        public OtpId OtpPN { get; }

        public ChipFamily ChipFamily { get; private set; }

        /// <summary>
        /// 取得是否為 Mask 型設備。
        /// </summary>
        public bool IsMaskChip { get; }

        /// <summary>
        /// IsMaskChip picks which part number is consulted: its enum description is returned, or
        /// the stored name when that number is -1. Example: a chip built from a family and series
        /// has MaskPN -1, so it returns the family description.
        /// </summary>
        public string ChipName
        {
            get
            {
                if (IsMaskChip)
                {
                    if ((int)MaskPN != -1)
                        return MaskPN.GetDescription();

                    return _chipName;
                }
                else
                {
                    // The OTP constructor keeps whatever OtpPN it was given, so this fallback
                    // applies only when -1 was passed in.
                    if (OtpPN != (OtpId)(-1))
                        return OtpPN.GetDescription();

                    return _chipName;
                }

            }
        }
    }

    /// <summary>
    /// 機種設定資料。
    /// </summary>
    public class ConfigData : IConfigData, ICloneable
    {
        /// <summary>
        /// 建立一個預設的設定資料。
        /// </summary>
        public ConfigData()
        {
        }

        /// <summary>
        /// 使用現有的 Bin 檔產生設定資料。
        /// </summary>
        /// <param name="binFile">現有的 Bin 檔。</param>
        public ConfigData(IBinFile binFile)
            : this()
        {
            // Each option is read only if the bin file carries it; otherwise the property
            // initializer stays, such as V30 for TrimVDD.
            if (binFile.TryGetOption<VoltageType>(OptionItem.Voltage, out Option<VoltageType> trimVoltage))
                this.TrimVDD = trimVoltage.Value;

            this.IsSupportRollingCode = binFile.IsSupportRollingCode;
            this.IsSupportWritingTimes = binFile.IsLimitWriteTime;
            // The file holds no writing count: the writer sets it.
            this.WritingTimes = new ConfigWritingTimes();

            // The enum option becomes a percent through the map, and a value not in the map or a
            // missing option gives 0.0. Example: Negative35 becomes -3.5. Field initializers run
            // before this body, so the map is already filled here.
            if (binFile.TryGetOption<Core.Options.TrimOffset>(OptionItem.QWriter_TrimOffset, out Option<Core.Options.TrimOffset> trimOffset))
                this.TrimOffset = _map_TrimOffsetList.ContainsKey(trimOffset.Value) ? _map_TrimOffsetList[trimOffset.Value] : 0.0f;
            else
                this.TrimOffset = 0.0f;

            // IRSelectedCode and PWMAntiNoise keep their default enum values when the file has no
            // such option.
            if (binFile.TryGetOption<IRSelectedCode>(OptionItem.SelectedCode, out Option<IRSelectedCode> selectedCode))
                this.IRSelectedCode = selectedCode.Value;
            if (binFile.TryGetOption<Decibel>(OptionItem.PWMAntiNoise, out Option<Decibel> pwmAntiNoise))
                this.PWMAntiNoise = pwmAntiNoise.Value;
        }

        /// <summary>
        /// 是否原廠限定為支援 Rolling Code(QWriter 轉入 Mask 的情況，資料會遺失此旗標)。
        /// </summary>
        public bool IsSupportRollingCode { get; internal set; }

        /// <summary>
        /// 是否原廠限定為支援 Writing Times(QWriter 轉入 Mask 的情況，資料會遺失此旗標)。
        /// </summary>
        public bool IsSupportWritingTimes { get; internal set; }

        /// <summary>
        /// 取得 QWriter Rolling Code 設定資料。
        /// </summary>
        public ConfigRollingCode RollingCode { get; private set; } = new ConfigRollingCode();

        /// <summary>
        /// 取得 QWriter Writing Times 設定資料。
        /// </summary>
        public ConfigWritingTimes WritingTimes { get; private set; } = new ConfigWritingTimes();

        /// <summary>
        /// 取得或設定校正電壓型式。
        /// </summary>
        public VoltageType TrimVDD { get; set; } = VoltageType.V30;

        /// <summary>
        /// 取得或設定 Halt Current 型式。
        /// </summary>
        public CurrentType HaltModeCurrent { get; set; } = CurrentType.A15;

        /// <summary>
        /// 取得或設定 Protect 型式。
        /// </summary>
        public SwitchType Protect { get; set; } = SwitchType.Disabled;

        /// <summary>
        /// 取得或設定強制燒錄。
        /// </summary>
        public bool EnforceProgram { get; set; }

        /// <summary>
        /// 取得或設定紅外線 Protocol 代碼。
        /// </summary>
        public IRSelectedCode IRSelectedCode { get; set; }

        /// <summary>
        /// 取得或設定 PWM 抗啾聲。
        /// </summary>
        public Decibel PWMAntiNoise { get; set; }

        /// <summary>
        /// 取得或設定是否為預設 LVD 電壓 3.0 V。
        /// </summary>
        public bool IsDefaultLVRVoltage { get; set; }

        /// <summary>
        /// 取得或設定是否為支援除錯模式機款。
        /// </summary>
        public bool DebugMode { get; set; }

        /// <summary>
        /// Backing field for TrimOffset, kept within -10 to +10 by the setter.
        /// </summary>
        private float _trimOffset = 0.0f;
        /// <summary>
        /// Maps each TrimOffset step to its percent, in 0.5 steps from -10.0 to +10.0. Every value
        /// lies inside the setter's range, so assigning a mapped value never throws.
        /// </summary>
        private readonly Dictionary<Core.Options.TrimOffset, float> _map_TrimOffsetList = new Dictionary<Core.Options.TrimOffset, float>()
        {
            { Core.Options.TrimOffset.Negative100, -10.0f },
            { Core.Options.TrimOffset.Negative95, -9.5f },
            { Core.Options.TrimOffset.Negative90, -9.0f },
            { Core.Options.TrimOffset.Negative85, -8.5f },
            { Core.Options.TrimOffset.Negative80, -8.0f },
            { Core.Options.TrimOffset.Negative75, -7.5f },
            { Core.Options.TrimOffset.Negative70, -7.0f },
            { Core.Options.TrimOffset.Negative65, -6.5f },
            { Core.Options.TrimOffset.Negative60, -6.0f },
            { Core.Options.TrimOffset.Negative55, -5.5f },
            { Core.Options.TrimOffset.Negative50, -5.0f },
            { Core.Options.TrimOffset.Negative45, -4.5f },
            { Core.Options.TrimOffset.Negative40, -4.0f },
            { Core.Options.TrimOffset.Negative35, -3.5f },
            { Core.Options.TrimOffset.Negative30, -3.0f },
            { Core.Options.TrimOffset.Negative25, -2.5f },
            { Core.Options.TrimOffset.Negative20, -2.0f },
            { Core.Options.TrimOffset.Negative15, -1.5f },
            { Core.Options.TrimOffset.Negative10, -1.0f },
            { Core.Options.TrimOffset.Negative05, -0.5f },
            { Core.Options.TrimOffset.NoChange, 0.0f },
            { Core.Options.TrimOffset.Positive05, +0.5f },
            { Core.Options.TrimOffset.Positive10, +1.0f },
            { Core.Options.TrimOffset.Positive15, +1.5f },
            { Core.Options.TrimOffset.Positive20, +2.0f },
            { Core.Options.TrimOffset.Positive25, +2.5f },
            { Core.Options.TrimOffset.Positive30, +3.0f },
            { Core.Options.TrimOffset.Positive35, +3.5f },
            { Core.Options.TrimOffset.Positive40, +4.0f },
            { Core.Options.TrimOffset.Positive45, +4.5f },
            { Core.Options.TrimOffset.Positive50, +5.0f },
            { Core.Options.TrimOffset.Positive55, +5.5f },
            { Core.Options.TrimOffset.Positive60, +6.0f },
            { Core.Options.TrimOffset.Positive65, +6.5f },
            { Core.Options.TrimOffset.Positive70, +7.0f },
            { Core.Options.TrimOffset.Positive75, +7.5f },
            { Core.Options.TrimOffset.Positive80, +8.0f },
            { Core.Options.TrimOffset.Positive85, +8.5f },
            { Core.Options.TrimOffset.Positive90, +9.0f },
            { Core.Options.TrimOffset.Positive95, +9.5f },
            { Core.Options.TrimOffset.Positive100, +10.0f }
        };

        /// <summary>
        /// 取得或設定 IRC 校正偏移量(±10.0%)。
        /// </summary>
        public float TrimOffset
        {
            get
            {
                return _trimOffset;
            }
            set
            {
                // Both bounds are inclusive: -10.0 and 10.0 are accepted, while -10.5 throws
                // ArgumentException and leaves the old value unchanged.
                if (value < -10.0f || value > 10.0f)
                    throw new ArgumentException("Trim offset only accept -10% ~ 10%");
                _trimOffset = value;
            }
        }

        /// <summary>
        /// 設定值的這一份實作。
        /// </summary>
        public virtual object Clone()
        {
            // MemberwiseClone copies every field, including references. The two nested config
            // objects are then replaced by their own clones, so edits to the copy do not reach
            // this instance. The offset map stays shared; it is readonly and nothing here writes
            // to it.
            ConfigData config = (ConfigData)this.MemberwiseClone();

            config.WritingTimes = (ConfigWritingTimes)this.WritingTimes.Clone();
            config.RollingCode = (ConfigRollingCode)this.RollingCode.Clone();

            return config;
        }

        /// <summary>
        /// 把值設定為一份實作。
        /// </summary>
        internal void Clone(ConfigData config)
        {
            // Copies into an existing instance. HaltModeCurrent and Protect are copied here,
            // as in the object Clone.
            config.WritingTimes = (ConfigWritingTimes)this.WritingTimes.Clone();
            // Nested objects are cloned rather than shared, just as in the object Clone.
            config.RollingCode = (ConfigRollingCode)this.RollingCode.Clone();

            // Plain values are assigned one by one. TrimOffset goes through its setter, so the
            // range check runs again on the target.
            config.TrimVDD = this.TrimVDD;
            config.HaltModeCurrent = this.HaltModeCurrent;
            config.Protect = this.Protect;
            config.IsSupportWritingTimes = this.IsSupportWritingTimes;
            config.IsSupportRollingCode = this.IsSupportRollingCode;
            config.TrimOffset = this.TrimOffset;
            config.EnforceProgram = this.EnforceProgram;
            config.IRSelectedCode = this.IRSelectedCode;
            config.PWMAntiNoise = this.PWMAntiNoise;
            config.IsDefaultLVRVoltage = this.IsDefaultLVRVoltage;
            config.DebugMode = this.DebugMode;
        }
    }
}
