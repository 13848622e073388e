/*
 * Holds one pin row of the NY4 IO option grid, with pull-high, resistor and special-function
 * settings that notify through ViewModelBase only when a value changes. Setting IoType decides
 * whether the pull-high choice stays editable and reports, through IrOutputStatusChange, whether
 * the pin is now driving IR output; the owning view model uses that callback to enable or lock
 * chip-wide IR options.
 */
using System;
using System.Windows;
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY4.Model
{
    /// <summary>
    /// Io Model
    /// </summary>
    public class IoModel : ViewModelBase
    {
        #region 私有字段

        string _pinName;
        bool _pullHighEnable;
        bool _isPullHighOptionEnable;
        PullHighR _pullHighResistor;
        string _specialIoText;
        /// <summary>
        /// Starts true; the owner clears it for pins reserved by package test mode.
        /// </summary>
        bool _specialIoEnable = true;
        IoType _ioType;
        Visibility _specialIoVisibility;
        #endregion
        
        /// <summary>
        /// 引脚名
        /// </summary>
        public string PinName
        {
            get { return _pinName; }
            set
            {
                if (_pinName == value) return;
                _pinName = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 是否上拉
        /// </summary>
        public bool PullHighEnable
        {
            get
            {
                return _pullHighEnable;
            }
            set
            {
                if (_pullHighEnable == value) return;
                _pullHighEnable = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 是否上拉使能
        /// </summary>
        public bool IsPullHighOptionEnable
        {
            get { return _isPullHighOptionEnable; }
            set
            {
                if (_isPullHighOptionEnable == value) return;
                _isPullHighOptionEnable = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 上拉电阻大小
        /// </summary>
        public PullHighR PullHighResistor
        {
            get { return _pullHighResistor; }
            set
            {
                if (_pullHighResistor == value) return;
                _pullHighResistor = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// IO特殊功能名
        /// </summary>
        public string SpecialIoText
        {
            get { return _specialIoText; }
            set
            {
                if (_specialIoText == value) return;
                _specialIoText = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// IO特殊功能是否启用
        /// </summary>
        public bool SpecialIoEnable
        {
            get { return _specialIoEnable; }
            set
            {
                if (_specialIoEnable == value) return;
                _specialIoEnable = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// IO类型
        /// </summary>
        public IoType IoType
        {
            get { return _ioType; }
            set
            {
                if (_ioType == value) return;
                _ioType = value;
                RaisePropertyChanged();

                // Without a special-function text only the notification happens: no callback and
                // no change to IsPullHighOptionEnable. An object initializer that sets IoType
                // before SpecialIoText therefore triggers none of this.
                if (SpecialIoText == null) return;
                // The match is a case-sensitive substring test, so "IR Output" counts as IR while
                // "Reset Input" does not.
                if (_ioType == IoType.Special && SpecialIoText.Contains("IR"))
                {
                    if (IrOutputStatusChange != null)
                    {
                        IrOutputStatusChange(true);
                    }
                    // A pin in IR output mode has its pull-high choice locked, though
                    // PullHighEnable keeps its value.
                    IsPullHighOptionEnable = false;
                }
                else
                {
                    // Every other case, including a Reset pin switched to Special or an IR pin
                    // switched back to Normal, reports false and unlocks pull-high.
                    if (IrOutputStatusChange != null)
                    {
                        IrOutputStatusChange(false);
                    }
                    IsPullHighOptionEnable = true;
                }
            }
        }

        /// <summary>
        /// 特殊引脚显示
        /// </summary>
        public Visibility SpecialIoVisibility
        {
            get { return _specialIoVisibility; }
            set
            {
                if (_specialIoVisibility == value) return;
                _specialIoVisibility = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// IR Output Changed
        /// </summary>
        public Action<bool> IrOutputStatusChange { get; set; }
    }
}
