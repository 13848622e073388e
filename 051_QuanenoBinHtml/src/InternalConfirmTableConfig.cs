/*
 * Settings for an internal confirm table. Like the confirm-table config, it stores its constructor
 * arguments and exposes them through explicit IConfig and ICoderConfig members. It also takes a
 * coder version and holds a list of custom option data. Its tool format is fixed at None and its
 * export flag at false. ConfigData recognises this class to pick the internal confirm-table
 * document type and to attach CustomOptionDatas to the coder setting.
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Bin.Html
{
    /// <summary>
    /// 提供產生Xml/Html用的參數資訊。
    /// </summary>
    public class InternalConfirmTableConfig : ICoderConfig
    {
        /// <summary>
        /// The coder version comes second, before the code number. File name, frequency (0.0), trim
        /// offset (NoChange), OTP id, halt-mode current and protect are optional.
        /// </summary>
        public InternalConfirmTableConfig(BuildType buildType,
                                 string? nyCoderVersion,
                                 string? codeNumber,
                                 char codeVer,
                                 string? prepare,
                                 string? fileName = null,
                                 double frequency = 0.0,
                                 Core.Options.TrimOffset trimOffset = Core.Options.TrimOffset.NoChange,
                                 OtpId? otpId = null,
                                 Core.Options.CurrentType? nx1ef_HaltModeCurrent = null,
                                 bool? protect = null)
        {
            _buildType = buildType;
            _otpId = otpId;
            _fileName = fileName;
            _codeNumber = codeNumber;
            _codeVer = codeVer;
            _prepare = prepare;
            _nyCoderVersion = nyCoderVersion;
            _frequency = frequency;
            _trimOffset = trimOffset;
            _nx1ef_HaltModeCurrent = nx1ef_HaltModeCurrent;
            _protect = protect;
        }

        /// <summary>
        /// Created empty with the object and never replaced, since it has no setter. Entries are
        /// added to this list itself, and ConfigData stores a reference to this same list rather
        /// than a copy.
        /// </summary>
        public List<CustomOptionData> CustomOptionDatas { get; } = new List<CustomOptionData>();

        private readonly BuildType _buildType;

        private readonly string? _codeNumber;

        private readonly char _codeVer;

        private readonly string? _fileName;

        private readonly double _frequency;

        private readonly Core.Options.CurrentType? _nx1ef_HaltModeCurrent;

        private readonly string? _nyCoderVersion;

        private readonly string? _prepare;

        private readonly bool? _protect;

        private readonly Core.Options.TrimOffset _trimOffset;

        /// <summary>
        /// Not readonly, because ICoderConfig.OtpId has a setter that writes here.
        /// </summary>
        private OtpId? _otpId;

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

        /// <summary>
        /// ConfigData does not read this value.
        /// </summary>
        public string? Company { get; set; }

        string? IConfig.FileName
        {
            get { return _fileName; }
        }

        double ICoderConfig.Frequency
        {
            get { return _frequency; }
        }

        Core.Options.CurrentType? IConfig.NX1EF_HaltModeCurrent
        {
            get { return _nx1ef_HaltModeCurrent; }
        }

        string? ICoderConfig.NyCoderVersion
        {
            get { return _nyCoderVersion; }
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
        /// Always None; the constructor takes no tool format.
        /// </summary>
        Tools.ToolId IConfig.SpecifyToolFormat
        {
            get { return Tools.ToolId.None; }
        }

        /// <summary>
        /// 內部振盪器補償(單位%)
        /// </summary>
        Core.Options.TrimOffset ICoderConfig.TrimOffset
        {
            get { return _trimOffset; }
        }

        /// <summary>
        /// Always false; the constructor has no export argument.
        /// </summary>
        bool ICoderConfig.QWrtierExport 
        { 
            get => false; 
        }
    }
}
