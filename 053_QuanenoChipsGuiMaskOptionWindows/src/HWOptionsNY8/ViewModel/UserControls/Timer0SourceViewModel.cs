/*
 * Backs a timer 0 source selector: captions for the internal source and ExCki choices, a
 * TimerSource selection and a Visibility. Setting Timer0Source to a new value raises
 * PropertyChanged and then calls Timer0SourceChangedAction, through which the owner reacts to the
 * change.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;
using System;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    public class Timer0SourceViewModel : ViewModelBase
    {
        string _internalSourceText;
        string _exCkiText;
        TimerSource _timer0Source;
        Visibility _timer0Visibility;

        public string InternalSourceText
        {
            get { return _internalSourceText; }
            set
            {
                if (_internalSourceText == value)
                {
                    return;
                }
                _internalSourceText = value;
                this.RaisePropertyChanged("InternalSourceText");
            }
        }
        public string ExCkiText
        {
            get { return _exCkiText; }
            set
            {
                if (_exCkiText == value)
                {
                    return;
                }
                _exCkiText = value;
                this.RaisePropertyChanged("ExCkiText");
            }
        }
        public TimerSource Timer0Source
        {
            get { return _timer0Source; }
            set
            {
                if (_timer0Source == value)
                {
                    return;
                }
                // The value is stored and notified before the callback runs, so the callback reads
                // the new Timer0Source.
                _timer0Source = value;
                this.RaisePropertyChanged("Timer0Source");
                // The null check lets the view model work with no callback assigned. An unchanged
                // value returns earlier, so the callback never runs for a repeated assignment.
                if (Timer0SourceChangedAction != null)
                {
                    Timer0SourceChangedAction();
                }
            }
        }
        public Visibility Timer0Visibility
        {
            get { return _timer0Visibility; }
            set
            {
                if (_timer0Visibility == value)
                {
                    return;
                }
                _timer0Visibility = value;
                this.RaisePropertyChanged("Timer0Visibility");
            }
        }
        /// <summary>
        /// Set by the owner, and it runs once for each real change of Timer0Source.
        /// </summary>
        public System.Action Timer0SourceChangedAction { get; set; }
    }
}
