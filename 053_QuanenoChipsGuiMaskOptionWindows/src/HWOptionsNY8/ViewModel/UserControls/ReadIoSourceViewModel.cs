/*
 * Holds a ReadIoSource selection and the control's Visibility for binding. Each setter stores a
 * changed value and raises PropertyChanged under the property's name, and an unchanged assignment
 * returns without notifying.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    public class ReadIoSourceViewModel : ViewModelBase
    {
        ReadIoSource _readIoSource;
        /// <summary>
        /// Defaults to Visibility.Visible, the enum's zero value, until a caller assigns another
        /// value.
        /// </summary>
        Visibility _controlVisibility;

        public ReadIoSource ReadIoSource
        {
            get { return _readIoSource; }
            set
            {
                if (_readIoSource == value)
                {
                    return;
                }
                _readIoSource = value;
                this.RaisePropertyChanged("ReadIoSource");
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
                this.RaisePropertyChanged("ControlVisibility");
            }
        }
    }
}
