/*
 * Settings for a confirm-table document that carries coder values. The constructor stores every
 * argument, and explicit interface members expose them through IConfig and ICoderConfig.
 * CodeVerRule and OptionOverride are public settable properties, and the OTP id is the one stored
 * value that can be reassigned, through ICoderConfig.OtpId. ConfigData detects this class to
 * choose the confirm-table document type and copies its coder values into NYCoderSetting.
 */
using Quaneno.Core;

namespace Quaneno.Bin.Html
{
    /// <summary>
    /// 提供產生Xml/Html用的參數資訊。
    /// </summary>
    public class ConfirmTableConfig : ICoderConfig
    {
        /// <summary>
        /// Only the build type, code number, code version and prepare text are required. The rest
        /// default to no file name, frequency 0.0, TrimOffset.NoChange, no OTP id, ToolId.None, no
        /// halt-mode current, no protect value and export off.
        /// </summary>
        public ConfirmTableConfig(BuildType buildType,
                                  string? codeNumber,
                                  char codeVer,
                                  string? prepare,
                                  string? fileName = null,
                                  double frequency = 0.0,
                                  Core.Options.TrimOffset trimOffset = Core.Options.TrimOffset.NoChange,
                                  OtpId? otpId = null,
                                  Tools.ToolId specifyToolFormat = Tools.ToolId.None,
                                  Core.Options.CurrentType? nx1ef_HaltModeCurrent = null,
                                  bool? protect = null,
                                  bool writerExport = false)
        {
            _buildType = buildType;
            _fileName = fileName;
            _codeNumber = codeNumber;
            _codeVer = codeVer;
            _prepare = prepare;
            _frequency = frequency;
            _trimOffset = trimOffset;
            _specifyToolFormat = specifyToolFormat;
            _otpId = otpId;
            _nx1ef_HaltModeCurrent = nx1ef_HaltModeCurrent;
            _protect = protect;
            _writerExport = writerExport;
        }

        private readonly BuildType _buildType;

        private readonly string? _codeNumber;

        private readonly char _codeVer;

        private readonly string? _fileName;

        private readonly double _frequency;

        private readonly Core.Options.CurrentType? _nx1ef_HaltModeCurrent;

        private readonly string? _prepare;

        private readonly bool? _protect;

        private readonly Tools.ToolId _specifyToolFormat;

        private readonly Core.Options.TrimOffset _trimOffset;

        private readonly bool _writerExport;

        /// <summary>
        /// Not readonly, because ICoderConfig.OtpId has a setter that writes here.
        /// </summary>
        private OtpId? _otpId;

        /// <summary>
        /// Explicit implementations: these values can be read only through an IConfig or
        /// ICoderConfig reference, not directly on the class.
        /// </summary>
        BuildType IConfig.BuildType
        {
            get
            {
                return _buildType;
            }
        }

        string? ICoderConfig.CodeNumber
        {
            get { return _codeNumber; }
        }

        char ICoderConfig.CodeVer
        {
            get { return _codeVer; }
        }

        /// <summary>
        /// Coder運算規則
        /// </summary>
        public ICodeVerRule? CodeVerRule { get; set; }

        string? IConfig.FileName
        {
            get { return _fileName; }
        }

        /// <summary>
        /// Coder頻率
        /// </summary>
        double ICoderConfig.Frequency
        {
            get { return _frequency; }
        }

        Core.Options.CurrentType? IConfig.NX1EF_HaltModeCurrent
        {
            get { return _nx1ef_HaltModeCurrent; }
        }

        /// <summary>
        /// Always an empty string; this class takes no coder version.
        /// </summary>
        string? ICoderConfig.NyCoderVersion
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// 修改選項設定
        /// </summary>
        public IOptionOverride? OptionOverride { get; set; }

        /// <summary>
        /// OTP種類
        /// </summary>
        OtpId? ICoderConfig.OtpId
        {
            get { return _otpId; }
            set { _otpId = value; }
        }

        string? ICoderConfig.Prepare
        {
            get { return _prepare; }
        }

        bool? ICoderConfig.Protect
        {
            get { return _protect; }
        }

        /// <summary>
        /// Returns the writerExport constructor argument, which ConfigData copies into
        /// NYCoderSetting.QWriterExport.
        /// </summary>
        bool ICoderConfig.QWrtierExport
        {
            get { return _writerExport; }
        }

        Tools.ToolId IConfig.SpecifyToolFormat
        {
            get { return _specifyToolFormat; }
        }

        /// <summary>
        /// 內部振盪器補償(單位%)
        /// </summary>
        Core.Options.TrimOffset ICoderConfig.TrimOffset
        {
            get { return _trimOffset; }
        }
    }
}
