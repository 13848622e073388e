/*
 * Backs a sink drive current option control with a SinkDriveCurrentType selection, an enable flag
 * and a Visibility. The setters follow one pattern: they return on an equal value, and otherwise
 * they store it and raise PropertyChanged so bindings refresh.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    public class SinkDriveCurrentViewModel : ViewModelBase
    {
        SinkDriveCurrentType _sinkDriveCurrent;
        /// <summary>
        /// Starts true, so this control reads as enabled until a caller sets IsEnable to false. The
        /// IsEnable fields of the location option view models start false instead.
        /// </summary>
        bool _isEnable = true;
        Visibility _controlVisibility;

        public SinkDriveCurrentType SinkDriveCurrent
        {
            get { return _sinkDriveCurrent; }
            set
            {
                if (_sinkDriveCurrent == value)
                {
                    return;
                }
                _sinkDriveCurrent = value;
                this.RaisePropertyChanged("SinkDriveCurrent");
            }
        }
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
                this.RaisePropertyChanged("IsEnable");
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
