/*
 * Backs a startup-time option control: a TimeBase selection, an enable flag and a caption for the
 * lowest time choice, and separate Visibility values for the low and lowest time choices. The
 * selection and the choice flags are independent fields. Nothing here changes StartupTime when the
 * lowest choice is disabled or hidden, so any such rule belongs to the caller. Each setter
 * notifies only on a real change.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    public class StartupTimeViewModel : ViewModelBase
    {
        TimeBase _startupTime;
        /// <summary>
        /// Starts true, so the lowest time choice is enabled until a caller turns it off.
        /// </summary>
        bool _isLowestTimeEnabled = true;
        /// <summary>
        /// A preset caption that shows until a caller assigns LowestTimeTitle.
        /// </summary>
        string _lowestTimeTitle = "140 us";
        Visibility _lowTimeVisibility;
        /// <summary>
        /// Both visibility fields start Visible, the enum's zero value.
        /// </summary>
        Visibility _lowestTimeVisibility;

        public TimeBase StartupTime
        {
            get { return _startupTime; }
            set
            {
                if (_startupTime == value)
                {
                    return;
                }
                _startupTime = value;
                this.RaisePropertyChanged("StartupTime");
            }
        }
        public bool IsLowestTimeEnabled
        {
            get { return _isLowestTimeEnabled; }
            set
            {
                if (_isLowestTimeEnabled == value)
                {
                    return;
                }
                _isLowestTimeEnabled = value;
                this.RaisePropertyChanged("IsLowestTimeEnabled");
            }
        }
        public string LowestTimeTitle
        {
            get { return _lowestTimeTitle; }
            set
            {
                if (_lowestTimeTitle == value)
                {
                    return;
                }
                _lowestTimeTitle = value;
                this.RaisePropertyChanged("LowestTimeTitle");
            }
        }
        public Visibility LowTimeVisibility
        {
            get { return _lowTimeVisibility; }
            set
            {
                if (_lowTimeVisibility == value)
                {
                    return;
                }
                _lowTimeVisibility = value;
                this.RaisePropertyChanged("LowTimeVisibility");
            }
        }
        public Visibility LowestTimeVisibility
        {
            get { return _lowestTimeVisibility; }
            set
            {
                if (_lowestTimeVisibility == value)
                {
                    return;
                }
                _lowestTimeVisibility = value;
                this.RaisePropertyChanged("LowestTimeVisibility");
            }
        }
    }
}
