/*
 * Backs a selector with up to three labelled items: a header, three item captions, an
 * ItemSelectOption choice, and visibility for the whole control and for the third item. Setting
 * PwmIoOption notifies bindings and then calls ItemChangedAction, which lets the owner react to
 * the selection. Item3Visibility drives Item3GridLength, so a layout column can be star-sized
 * while the third item shows and shrink to Auto when it does not.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;
using System;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    public class PwmIoOptionViewModel : ViewModelBase
    {
        string _pwmIoHeader;
        string _item1Text;
        string _item2Text;
        string _item3Text;
        ItemSelectOption _pwmIoOption;
        /// <summary>
        /// Starts Collapsed together with the Auto width on the next line, so the two fields
        /// already agree before any setter runs.
        /// </summary>
        Visibility _item3Visibility = Visibility.Collapsed;
        GridLength _item3GridLength = GridLength.Auto;
        Visibility _controlVisibility;

        public string PwmIoHeader
        {
            get { return _pwmIoHeader; }
            set
            {
                if (_pwmIoHeader == value)
                {
                    return;
                }
                _pwmIoHeader = value;
                this.RaisePropertyChanged("PwmIoHeader");
            }
        }
        public string Item1Text
        {
            get { return _item1Text; }
            set
            {
                if (_item1Text == value)
                {
                    return;
                }
                _item1Text = value;
                this.RaisePropertyChanged("Item1Text");
            }
        }
        public string Item2Text
        {
            get { return _item2Text; }
            set
            {
                if (_item2Text == value)
                {
                    return;
                }
                _item2Text = value;
                this.RaisePropertyChanged("Item2Text");
            }
        }
        public string Item3Text
        {
            get { return _item3Text; }
            set
            {
                if (_item3Text == value)
                {
                    return;
                }
                _item3Text = value;
                this.RaisePropertyChanged("Item3Text");
            }
        }
        public ItemSelectOption PwmIoOption
        {
            get { return _pwmIoOption; }
            set
            {
                if (_pwmIoOption == value)
                {
                    return;
                }
                // The value is stored and notified before the callback runs, so the callback reads
                // the new selection through PwmIoOption.
                _pwmIoOption = value;
                this.RaisePropertyChanged("PwmIoOption");
                // The null-conditional call skips the callback when no ItemChangedAction has been
                // assigned.
                ItemChangedAction?.Invoke();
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
        public Visibility Item3Visibility
        {
            get { return _item3Visibility; }
            set
            {
                if (_item3Visibility == value)
                {
                    return;
                }
                _item3Visibility = value;
                this.RaisePropertyChanged("Item3Visibility");
                // Only Visible gives a 1* star width, an equal share of the leftover space, while
                // Collapsed and Hidden both give Auto. Assigning through the Item3GridLength
                // setter raises its own notification.
                Item3GridLength = _item3Visibility == Visibility.Visible ? new GridLength(1, GridUnitType.Star) : GridLength.Auto;
            }
        }
        public GridLength Item3GridLength
        {
            get { return _item3GridLength; }
            set
            {
                if (_item3GridLength == value)
                {
                    return;
                }
                _item3GridLength = value;
                this.RaisePropertyChanged("Item3GridLength");
            }
        }
        /// <summary>
        /// Assigned by the owner and invoked after each real change of PwmIoOption, never for an
        /// unchanged assignment.
        /// </summary>
        public System.Action ItemChangedAction { get; set; } 
    }
}
