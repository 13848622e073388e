/*
 * Holds the option state of one IO pin for a WPF view to bind to: its name, IO type, pull-high and
 * output switches, wakeup and Tscan options, infrared transmit flag, and visibility and background
 * values. Every setter except BackgroundBrush's ignores an unchanged value; otherwise it stores
 * the value and raises PropertyChanged under the property's name. An owner learns of IO type and
 * wakeup changes through IoTypeChangeAction and WakeupOptionChangeAction. Both actions identify
 * the pin only by PinName, so PinName should be set first. Setting IrTxIndicated rewrites most of
 * the other options in one pass through their setters.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.ViewModel;
using Quaneno.Core;
using GalaSoft.MvvmLight;
using System;
using System.Windows;
using System.Windows.Media;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.Model
{
    /// <summary>
    /// IO 管脚模型
    /// </summary>
    public class IoModel : ViewModelBase
    {
        #region PrivateField

        /// <summary>
        /// IO 名称
        /// </summary>
        private string _pinName;

        /// <summary>
        /// IO 类型
        /// </summary>
        private IoType _ioType;

        /// <summary>
        /// Tscan使能选择
        /// </summary>
        private OptionSwitch _tScanEnable;

        /// <summary>
        /// 唤醒使能是否可选
        /// </summary>
        private bool _isWakeupEnableSelect;

        /// <summary>
        /// 唤醒使能
        /// </summary>
        private OptionSwitch _wakeupEnable;

        /// <summary>
        /// 是否是红外发送管脚
        /// </summary>
        private bool _irTxIndicated;

        /// <summary>
        /// 下拉电阻
        /// </summary>
        private bool _isIoPHEnable = true;

        /// <summary>
        /// 输出缓冲开关
        /// </summary>
        private bool _isOutputEnabled = true;

        /// <summary>
        /// 是否Tcan有效
        /// </summary>
        private bool _isTSCanEnable = true;


        /// <summary>
        /// 开漏可见性
        /// </summary>
        private Visibility _openDrainVisibility;

        /// <summary>
        /// 输出低可见性
        /// </summary>
        private Visibility _outputLowVisibility;

        /// <summary>
        /// 输出高可见性
        /// </summary>
        private Visibility _outputHighVisibility;

        /// <summary>
        /// 悬空可见性
        /// </summary>
        private Visibility _floatingVisibility;

        /// <summary>
        /// 下拉可见性
        /// </summary>
        private Visibility _pullHighVisibility;

        /// <summary>
        /// 唤醒选项显示
        /// </summary>
        private Visibility _wakeupOptionVisibility;

        /// <summary>
        /// 红外显示管脚可见性
        /// </summary>
        private Visibility _irTxIndicatedVisibility;

        /// <summary>
        /// 背景色
        /// </summary>
        private Brush _backgroundBrush;

        #endregion

        #region Property

        /// <summary>
        /// IO 名称
        /// </summary>
        public string PinName
        {
            get
            {
                return _pinName;
            }

            // PinName is the only key passed to both change actions, so the owner can tell pins
            // apart only if each model has a distinct name. Renaming a pin raises PropertyChanged
            // but invokes neither action.
            set
            {
                // Returning early on an equal value keeps bindings from refreshing needlessly. In
                // the setters that invoke actions, it also keeps the owner from being told about a
                // change that did not happen.
                if (_pinName == value)
                {
                    return;
                }

                _pinName = value;
                // The string must match the property name exactly, or bindings to this property
                // are not refreshed.
                RaisePropertyChanged("PinName");
            }
        }

        /// <summary>
        /// IO 类型
        /// </summary>
        public IoType IoType
        {
            get
            {
                return _ioType;
            }

            set
            {
                if (_ioType == value)
                {
                    return;
                }

                _ioType = value;
                RaisePropertyChanged("IoType");

                // The action runs after the new type is stored and announced, so a handler that
                // reads IoType sees the new value. The handler receives only the pin name, not the
                // old or new type.
                if (IoTypeChangeAction != null)
                {
                    IoTypeChangeAction(PinName);
                }
            }
        }

        /// <summary>
        /// IO下拉电阻使能
        /// </summary>
        public bool IsIoPHEnable
        {
            // This switch starts true, as do IsOutputEnabled and IsTScanEnable, so a new pin
            // allows these options until IrTxIndicated turns them off.
            get
            {
                return _isIoPHEnable;
            }

            set
            {
                if (_isIoPHEnable == value)
                {
                    return;
                }

                _isIoPHEnable = value;
                RaisePropertyChanged("IsIoPHEnable");
            }
        }

        /// <summary>
        /// 输出缓冲是否可修改开关
        /// </summary>
        public bool IsOutputEnabled
        {
            get
            {
                return _isOutputEnabled;
            }

            set
            {
                if (_isOutputEnabled == value)
                {
                    return;
                }

                _isOutputEnabled = value;
                RaisePropertyChanged("IsOutputEnabled");
            }
        }

        /// <summary>
        /// Tscan使能值
        /// </summary>
        public OptionSwitch TScanEnable
        {
            get
            {
                return _tScanEnable;
            }

            set
            {
                if (_tScanEnable == value)
                {
                    return;
                }

                _tScanEnable = value;
                RaisePropertyChanged("TScanEnable");
            }
        }

        /// <summary>
        /// TSCanEnable是否可见
        /// </summary>
        public bool IsTScanEnable
        {
            get
            {
                return _isTSCanEnable;
            }

            set
            {
                if (_isTSCanEnable == value)
                {
                    return;
                }

                _isTSCanEnable = value;
                RaisePropertyChanged("IsTScanEnable");
                // Clearing this flag also forces TScanEnable to Disable through its setter.
                // Setting the flag back to true leaves TScanEnable unchanged; only the false
                // branch of IrTxIndicated turns both back on.
                if (!_isTSCanEnable)
                {
                    TScanEnable = OptionSwitch.Disable;
                }
            }
        }

        /// <summary>
        /// 唤醒使能是否可选
        /// </summary>
        public bool IsWakeupEnableSelect
        {
            get
            {
                return _isWakeupEnableSelect;
            }

            set
            {
                if (_isWakeupEnableSelect == value)
                {
                    return;
                }

                // Unlike IsTScanEnable, clearing this flag does not reset WakeupEnable. Callers
                // set both values themselves, as the IrTxIndicated setter does.
                _isWakeupEnableSelect = value;
                RaisePropertyChanged("IsWakeupEnableSelect");              
            }
        }


        /// <summary>
        /// 唤醒使能
        /// </summary>
        public OptionSwitch WakeupEnable
        {
            get
            {
                return _wakeupEnable;
            }
            set
            {
                if (_wakeupEnable == value)
                {
                    return;
                }

                _wakeupEnable = value;
                RaisePropertyChanged("WakeupEnable");
                // The action receives the pin name and the value just stored. It fires on every
                // real change, including the changes the IrTxIndicated setter makes.
                if (WakeupOptionChangeAction != null)
                {
                    WakeupOptionChangeAction(PinName, _wakeupEnable);
                }
            }
        }

        /// <summary>
        /// 是否是红外发送管脚
        /// </summary>
        public bool IrTxIndicated
        {
            get
            {
                return _irTxIndicated;
            }
            set
            {
                if (_irTxIndicated == value)
                {
                    return;
                }

                _irTxIndicated = value;
                RaisePropertyChanged("IrTxIndicated");

                // Each assignment below goes through a property setter. As a result, only values
                // that actually change raise notifications, and changes to IoType or WakeupEnable
                // also invoke their actions.
                if (_irTxIndicated)
                {
                    IoType = IoType.Unknown;
                    IsIoPHEnable = false;
                    IsOutputEnabled = false;
                    WakeupEnable = Core.OptionSwitch.Disable;
                    IsWakeupEnableSelect = false;
                    // TScanEnable is set to Disable before IsTScanEnable is cleared. The forced
                    // reset inside IsTScanEnable's setter then finds the value already Disable and
                    // returns without a second notification.
                    TScanEnable = Core.OptionSwitch.Disable;
                    IsTScanEnable = false;
                }
                else
                {
                    // Clearing the flag restores the defaults: pull-high IO type, pull-high and
                    // output enabled, and wakeup and Tscan enabled and selectable. For example, a
                    // pin of type IoPullHigh that is toggled to true and back invokes
                    // IoTypeChangeAction twice, first for Unknown and then for IoPullHigh. Because
                    // _irTxIndicated starts false, assigning false to a new model returns early
                    // and applies none of these defaults.
                    IoType = IoType.IoPullHigh;
                    IsIoPHEnable = true;
                    IsOutputEnabled = true;
                    WakeupEnable = Core.OptionSwitch.Enable;
                    IsWakeupEnableSelect = true;
                    TScanEnable = Core.OptionSwitch.Enable;
                    IsTScanEnable = true;
                }
            }
        }

        #region Visibility

        /// <summary>
        /// 开漏可见性
        /// </summary>
        public Visibility OpenDrainVisibility
        {
            // The visibility fields start as Visible, which is the zero value of the WPF
            // Visibility enum. This class never changes them itself; only an owner's assignment
            // does.
            get
            {
                return _openDrainVisibility;
            }

            set
            {
                if (_openDrainVisibility == value)
                {
                    return;
                }

                _openDrainVisibility = value;
                RaisePropertyChanged("OpenDrainVisibility");
            }
        }

        /// <summary>
        /// 输出低可见性
        /// </summary>
        public Visibility OutputLowVisibility
        {
            get
            {
                return _outputLowVisibility;
            }

            set
            {
                if (_outputLowVisibility == value)
                {
                    return;
                }

                _outputLowVisibility = value;
                RaisePropertyChanged("OutputLowVisibility");
            }
        }

        /// <summary>
        /// 输出高可见性
        /// </summary>
        public Visibility OutputHighVisibility
        {
            get
            {
                return _outputHighVisibility;
            }

            set
            {
                if (_outputHighVisibility == value)
                {
                    return;
                }

                _outputHighVisibility = value;
                RaisePropertyChanged("OutputHighVisibility");
            }
        }

        /// <summary>
        /// 悬空可见性
        /// </summary>
        public Visibility FloatingVisibility
        {
            get
            {
                return _floatingVisibility;
            }

            set
            {
                if (_floatingVisibility == value)
                {
                    return;
                }

                _floatingVisibility = value;
                RaisePropertyChanged("FloatingVisibility");
            }
        }

        /// <summary>
        /// 下拉电阻可见性
        /// </summary>
        public Visibility PullHighVisibility
        {
            get
            {
                return _pullHighVisibility;
            }

            set
            {
                if (_pullHighVisibility == value)
                {
                    return;
                }

                _pullHighVisibility = value;
                RaisePropertyChanged("PullHighVisibility");
            }
        }

        /// <summary>
        /// 唤醒选项显示
        /// </summary>
        public Visibility WakeupOptionVisibility
        {
            get
            {
                return _wakeupOptionVisibility;
            }

            set
            {
                if (_wakeupOptionVisibility == value)
                {
                    return;
                }

                _wakeupOptionVisibility = value;
                RaisePropertyChanged("WakeupOptionVisibility");
            }
        }

        /// <summary>
        /// 红外显示管脚可见性
        /// </summary>
        public Visibility IrTxIndicatedVisibility
        {
            get
            {
                return _irTxIndicatedVisibility;
            }
            set
            {
                if (_irTxIndicatedVisibility == value)
                {
                    return;
                }
                _irTxIndicatedVisibility = value;
                // This value is not linked to IrTxIndicated in either direction. Only whoever sets
                // the two keeps them in step.
                RaisePropertyChanged("IrTxIndicatedVisibility");
            }
        }

        #endregion

        /// <summary>
        /// 背景色
        /// </summary>
        public Brush BackgroundBrush
        {
            get
            {
                return _backgroundBrush;
            }
            // This setter has no equality check, so assigning the same brush again still raises
            // PropertyChanged and refreshes the binding.
            set
            {
                _backgroundBrush = value;
                RaisePropertyChanged("BackgroundBrush");
            }
        }

        #endregion

        #region ViewModelAPI

        /// <summary>
        /// io类型变化时操作
        /// </summary>
        public Action<string> IoTypeChangeAction { get; set; }

        /// <summary>
        /// 唤醒选项变化时操作
        /// </summary>
        public Action<string, OptionSwitch> WakeupOptionChangeAction { get; set; }
        #endregion
    }
}
