/*
 * View model for the built-in load capacitance option. It holds the selected ELxtBuildInCap value,
 * an overall enable flag, one enable flag per capacitor choice, the panel's visibility and its
 * displayed option name. Each setter stores the value and raises PropertyChanged only on a real
 * change. Only BuildInCap also calls the BuildInCapChanged callback, which lets an owner react to
 * a new capacitance selection.
 */
using System;
using System.Windows;
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    /// <summary>
    /// 电容值配置
    /// </summary>
    public class BuildInCapViewModel : ViewModelBase
    {
        /// <summary>
        /// Not initialized, so the panel starts Visible (the Visibility default) and IsEnable
        /// starts false.
        /// </summary>
        private Visibility _controlVisibility;
        private bool _isEnable;
        private ELxtBuildInCap _buildInCap;
        /// <summary>
        /// All four per-choice flags start true, so every capacitance choice is selectable until an
        /// owner turns one off.
        /// </summary>
        private bool _is0pFEnabled = true;
        private bool _is7pFEnabled = true;
        private bool _is9pFEnabled = true;
        private bool _is12_5pFEnabled = true;
        /// <summary>
        /// Default caption; an owner can replace it through OptionName, which raises
        /// PropertyChanged.
        /// </summary>
        private string _optionName = "E__LXT Load Capacitance";

        /// <summary>
        /// control visibility property
        /// </summary>
        public Visibility ControlVisibility
        {
            get { return _controlVisibility; }
            set
            {
                if (_controlVisibility == value)
                {
                    return;
                }
                _controlVisibility = value;
                RaisePropertyChanged(() => ControlVisibility);
            }
        }
        /// <summary>
        /// is enable property
        /// </summary>
        public bool IsEnable
        {
            get { return _isEnable; }
            set
            {
                if (_isEnable == value)
                {
                    return;
                }
                _isEnable = value;
                RaisePropertyChanged(() => IsEnable);
            }
        }

        public bool Is0pFEnabled
        {
            get { return _is0pFEnabled; }
            set
            {
                if (_is0pFEnabled == value)
                {
                    return;
                }
                _is0pFEnabled = value;
                RaisePropertyChanged(() => Is0pFEnabled);
            }
        }

        public bool Is7pFEnabled
        {
            get { return _is7pFEnabled; }
            set
            {
                if (_is7pFEnabled == value)
                {
                    return;
                }
                _is7pFEnabled = value;
                RaisePropertyChanged(() => Is7pFEnabled);
            }
        }

        public bool Is9pFEnabled
        {
            get { return _is9pFEnabled; }
            set
            {
                if (_is9pFEnabled == value)
                {
                    return;
                }
                _is9pFEnabled = value;
                RaisePropertyChanged(() => Is9pFEnabled);
            }
        }

        public bool Is12_5pFEnabled
        {
            get { return _is12_5pFEnabled; }
            set
            {
                if (_is12_5pFEnabled == value)
                {
                    return;
                }
                _is12_5pFEnabled = value;
                RaisePropertyChanged(() => Is12_5pFEnabled);
            }
        }

        /// <summary>
        /// 电容值
        /// </summary>
        public ELxtBuildInCap BuildInCap
        {
            get { return _buildInCap; }
            set
            {
                if (_buildInCap == value)
                {
                    return;
                }
                _buildInCap = value;
                RaisePropertyChanged(() => BuildInCap);
                // Runs after the view has been notified and only when the value changed; assigning
                // the current value again calls nothing. A null callback is skipped.
                BuildInCapChanged?.Invoke();
            }
        }

        public string OptionName
        {
            get { return _optionName; }
            set
            {
                if (_optionName == value)
                {
                    return;
                }
                _optionName = value;
                RaisePropertyChanged(() => OptionName);
            }
        }

        /// <summary>
        /// Set by the owner to hear about capacitance changes; if left null, changes only raise
        /// PropertyChanged.
        /// </summary>
        public System.Action BuildInCapChanged { get; set; }
    }
}
