/*
 * One row in a pin assignment table. It holds the pin a function is mapped to, the pins it may
 * choose from, and a message and brush that show validation errors. Each row sees the whole set of
 * rows through Owner. PinValid checks that no other row holds the same pin, setting the error
 * state when one does and clearing it otherwise. Setters raise a change only when the value
 * differs.
 */
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace Quaneno.QCode.Wpf.ViewModel.QCConverter
{


    
    
    
    class PinViewModel : ViewModelBase
    {

        bool _isSelected;
        string _Name = "-";
        IoPin _Assign;
        ObservableCollection<IoPin> _Pins;
        string _Message;
        Brush _AssignForeground = System.Windows.SystemColors.ControlTextBrush;


        public bool CanEdit { get; set; } = true;

        public PinViewModel(IEnumerable<PinViewModel> owner)
        {
            Owner = owner;
        }

        public IOPinUsedType Function { get; set; }

        /// <summary>
        /// The full set of rows this row is compared against. It may include this row itself, which
        /// IsDuplicated skips.
        /// </summary>
        IEnumerable<PinViewModel> Owner { get; }
        
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {

                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
            }
        }
        public string Name
        {
            get { return _Name; }
            set
            {
                if (_Name != value)
                {
                    _Name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }
        /// <summary>
        /// Unlike the other properties, Current raises no change notification.
        /// </summary>
        public IoPin Current { get; set; }

        public IoPin Assign
        {
            get { return _Assign; }
            set
            {
                if (_Assign != value)
                {
                    _Assign = value;
                    RaisePropertyChanged("Assign");
                }
            }
        }

        public virtual bool PinValid()
        {
            // The message and brush are cleared only after the duplicate check passes, because
            // IsDuplicated sets the error state but never clears it.
            if (IsDuplicated())
                return false;
            Message = null;
            AssignForeground = DefaultForegoround;
            return true;
        }

        public bool IsDuplicated()
        {
            // A row with no assigned pin is never a duplicate.
            if (Assign != null)
            {
                foreach (var v in Owner)
                {
                    if (v != this && Assign.Equals(v.Assign))
                    {
                        // Several rows may all hold ConverterViewModel.None. Only a real pin
                        // shared with another row counts as an error.
                        if (!v.Assign.Equals(ConverterViewModel.None))
                        {
                            Message = errorMessage;
                            AssignForeground = ErrorForegound;
                            return true;
                        }
                    }
                }

            }
            return false;
        }

        public Brush ErrorForegound
        {
            get { return Brushes.Red; }
        }

        public Brush DefaultForegoround
        {
            get { return System.Windows.SystemColors.ControlTextBrush; }
        }

        public Brush AssignForeground
        {
            get { return _AssignForeground; }
            set
            {
                // Brushes are compared by reference, so assigning the same shared brush again
                // raises nothing.
                if (_AssignForeground != value)
                {
                    _AssignForeground = value;
                    RaisePropertyChanged("AssignForeground");
                }
            }
        }

        public ObservableCollection<IoPin> Pins 
        {
            get { return _Pins;}
            set
            {
                if(_Pins != value)
                {
                    _Pins = value;
                    RaisePropertyChanged("Pins");
                }
            }
        }

        public string Message
        {
            get { return _Message; }
            set
            {
                if (_Message != value)
                {
                    _Message = value;
                    RaisePropertyChanged("Message");
                }
            }
        }


        static string errorMessage { get { return "Error : The pin is assigned more than once"; } }

    }
}
