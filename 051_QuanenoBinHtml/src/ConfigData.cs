/*
 * Flattens an IConfig into a mutable record that the HTML generation reads. The constructor copies
 * the common values and derives DocType from the concrete config class. When the input is a coder
 * config, it copies the coder values into a NYCoderSetting, adds the custom option data for
 * internal confirm tables and supplies a default rule when none was given. Clone gives a copy with
 * its own NYCoderSetting, so a sub-document can change PackBinParentOTP without touching the
 * parent.
 */
using Quaneno.Bin.Core.Options;
using TrimOffset = Quaneno.Bin.Core.Options.TrimOffset;
using Quaneno.Bin.Html.Config.details;
using Quaneno.Bin.Html.Factories;
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Bin.Html
{
    /// <summary>
    /// 參數資訊
    /// </summary>
    internal class ConfigData : System.ICloneable
    {        
        public BuildType BuildType;

        /// <summary>
        /// Left at the enum's default value when the config is none of the three classes checked in
        /// the constructor.
        /// </summary>
        public DocType DocType;

        public string? FileName;

        /// <summary>
        /// 強制輸出的客戶名稱
        /// </summary>
        public string? ForceClientName;

        /// <summary>
        /// NYCoder 參數設定
        /// </summary>
        public NYCoderSetting? NYCoderSetting;

        /// <summary>
        /// Starts as UNKNOWN. HtmlGenerator sets it on the clone made for an embedded SPI flash
        /// file, to the parent chip's OTP part or to the coder OTP id.
        /// </summary>
        public OtpId PackBinParentOTP = OtpId.UNKNOWN;

        public Tools.ToolId SpecifyToolFormat;

        public ConfigData(IConfig data)
        {
            FileName = data.FileName;
            BuildType = data.BuildType;
            SpecifyToolFormat = data.SpecifyToolFormat;

            if (data is CheckListConfig)
            {
                DocType = DocType.CheckList;
                ForceClientName = ((CheckListConfig)data).ForceClientName;
            }
            else if (data is ConfirmTableConfig)
            {
                DocType = DocType.ConfirmTable;
            }
            else if (data is InternalConfirmTableConfig)
            {
                DocType = DocType.InternalConfirmTable;
            }

            // Any ICoderConfig gets a coder setting here; a check-list config leaves
            // NYCoderSetting null.
            if (data is ICoderConfig coder)
            {
                NYCoderSetting = new NYCoderSetting();
                NYCoderSetting.CodeNumber = coder.CodeNumber;
                NYCoderSetting.CodeVer = coder.CodeVer;
                NYCoderSetting.CodeVerRule = coder.CodeVerRule;
                NYCoderSetting.Frequency = coder.Frequency;
                NYCoderSetting.NyCoderVersion = coder.NyCoderVersion;
                NYCoderSetting.OptionOverride = coder.OptionOverride;
                NYCoderSetting.OtpId = coder.OtpId;
                NYCoderSetting.Prepare = coder.Prepare;
                NYCoderSetting.TrimOffset = coder.TrimOffset;
                NYCoderSetting.NX1EF_HaltModeCurrent = coder.NX1EF_HaltModeCurrent;
                NYCoderSetting.Protect = coder.Protect;
                NYCoderSetting.QWriterExport = coder.QWrtierExport;
                if (data is InternalConfirmTableConfig)
                {
                    NYCoderSetting.CustomOptionDatas = ((InternalConfirmTableConfig)data).CustomOptionDatas;
                }
                // After this step a constructed coder setting never has a null CodeVerRule.
                if (NYCoderSetting.CodeVerRule == null)
                {
                    NYCoderSetting.CodeVerRule = new CodeVerRule();
                }
            }
        }

        /// <summary>
        /// 深層複製
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // MemberwiseClone copies every field, then the NYCoderSetting reference is replaced so
            // the clone holds its own settings object.
            var clone = this.MemberwiseClone() as ConfigData;
            if (NYCoderSetting != null)
            {
                clone!.NYCoderSetting = NYCoderSetting.Clone() as NYCoderSetting;
            }
            return clone!;
        }
    }

    /// <summary>
    /// Coder values copied field by field from an ICoderConfig in the ConfigData constructor.
    /// </summary>
    internal class NYCoderSetting : System.ICloneable
    {
        public string? CodeNumber;

        public char CodeVer;

        public ICodeVerRule? CodeVerRule;

        public List<CustomOptionData>? CustomOptionDatas;

        public double Frequency;

        public string? NyCoderVersion;

        public IOptionOverride? OptionOverride;

        public OtpId? OtpId;

        public string? Prepare;

        public TrimOffset TrimOffset;

        public CurrentType? NX1EF_HaltModeCurrent;

        public bool? Protect;

        public bool QWriterExport;


        /// <summary>
        /// This is a shallow copy. Reference fields such as CodeVerRule, OptionOverride and
        /// CustomOptionDatas still point to the same objects as the source.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
