/*
 * View model for the LXtal current-enhance option: the LXtalCurrentEnhance value, an enable flag,
 * the panel's visibility and a caption. Each setter ignores an unchanged value; otherwise it
 * stores the value and raises PropertyChanged. Unlike BuildInCapViewModel, no callback is exposed,
 * so an owner sees changes to the enhance value only through PropertyChanged.
 */
using System.Windows;
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    /// <summary>
    /// LXtal增强电流配置
    /// </summary>
    public class LXtalCurrentEnhanceViewModel : ViewModelBase
    {
        /// <summary>
        /// Visibility and the enable flag start at their defaults, Visible and false.
        /// </summary>
        private Visibility _controlVisibility;
        private bool _isEnable;
        private LXtalCurrentEnhance _lXtalCurentEnhance;
        /// <summary>
        /// Default caption, shown until an owner assigns OptionName.
        /// </summary>
        private string _optionName = "E__LXT Enhance Current";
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
        /// <summary>
        /// 增强电流
        /// </summary>
        public LXtalCurrentEnhance LXtalCurrentEnhance
        {
            get { return _lXtalCurentEnhance; }
            set
            {
                // Compares against the backing field, so selecting the same value again sends no
                // notification.
                if (_lXtalCurentEnhance == value)
                {
                    return;
                }
                _lXtalCurentEnhance = value;
                RaisePropertyChanged(() => LXtalCurrentEnhance);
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
    }
}
