/*
 * View model for the negative EFT sensitivity option and its control's visibility, visible only
 * inside this assembly. Both setters raise PropertyChanged only when the new value differs from
 * the stored one; nothing else reacts here.
 */
using System.Windows;
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    internal class NegativeEFTSensitivityViewModel : ViewModelBase
    {
        private NegativeEFTSensitivity _sensitivity;
        /// <summary>
        /// Starts at the Visibility default, Visible.
        /// </summary>
        private Visibility _controlVisibility;

        public NegativeEFTSensitivity Sensitivity
        {
            get { return _sensitivity; }
            set
            {
                if (_sensitivity == value)
                {
                    return;
                }
                _sensitivity = value;
                RaisePropertyChanged(() => Sensitivity);
            }
        }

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
    }
}
