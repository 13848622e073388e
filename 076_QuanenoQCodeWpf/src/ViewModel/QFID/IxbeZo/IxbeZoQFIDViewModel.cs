/*
 * Backs a dialog that configures a reader: which IoPins act as TX, RX, EN and Slow, plus the
 * carrier frequency, debounce, slow mode, slow gap and VID/PID. Setters store a value only when it
 * changes and passes its check, then raise change notifications for every property derived from
 * it. IDataErrorInfo reports pins that are unset or shared while the reader is enabled. Comment
 * estimates a time from the first group in Groups, so AddGroup must run before Comment is read,
 * and AddGroup's handlers keep that text current. OKCommand closes the hosting window with a
 * positive result.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.ViewModel.QFID.VALRATRA;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.QFID.IxbeZo
{
    /// <summary>
    /// Property validation is per pin through the indexer; Error reports nothing at object level.
    /// </summary>
    class IxbeZoQFIDViewModel : ViewModelBase, IDataErrorInfo
    {
        private bool _enabled;
        private IoPin _tx;
        private IoPin _rx;
        private IoPin _en;
        private IoPin _slow;
        private bool _SlowMode;
        private int _VID;
        private int _PID;
        private ICommand _OKCommand;
        public bool Enabled
        {
            get
            {
                return this._enabled;
            }

            set
            {
                if (this._enabled != value)
                {
                    // Raising the pin properties makes bindings ask the indexer again, because pin
                    // errors are only reported while Enabled is true.
                    this._enabled = value;
                    this.RaisePropertyChanged("Enabled");
                    this.RaisePinChanged();
                }
            }
        }

        public int CarrierFreq
        {
            get
            {
                return _CarrierFreq;
            }

            set
            {
                // A value missing from CarrierFreqList is dropped without notice; the list holds
                // only 125000, so that is the only value that can be stored.
                if (_CarrierFreq != value
                    && CarrierFreqList.Contains(value)
                )
                {
                    _CarrierFreq = value;
                    this.RaisePropertyChanged("CarrierFreq");
                }
            }
        }
        /// <summary>
        /// Starts at a value that is in CarrierFreqList, so the property's check holds from the
        /// start.
        /// </summary>
        private int _CarrierFreq = 125000;
        private IList<int> CarrierFreqList
        {
            get;
        } = new List<int>(new[] { 125000 });
        private int _debounce = 1;
        public int Debounce
        {
            get
            {
                return this._debounce;
            }

            set
            {
                // Zero and negative values are ignored. Comment is raised too because its time is
                // multiplied by Debounce + 1.
                if (this._debounce != value && value > 0)
                {
                    this._debounce = value;
                    this.RaisePropertyChanged("Debounce");
                    this.RaisePropertyChanged("Comment");
                }
            }
        }

        public IEnumerable<IoPin> TXPins
        {
            get;
            set;
        }

        public IoPin TX
        {
            get
            {
                return this._tx;
            }
            set
            {
                if (this._tx != value)
                {
                    this._tx = value;
                    this.RaisePinChanged();
                }
            }
        }

        public IEnumerable<IoPin> Pins
        {
            get;
            set;
        }

        public IoPin RX
        {
            get
            {
                return this._rx;
            }

            set
            {
                if (this._rx != value)
                {
                    this._rx = value;
                    this.RaisePinChanged();
                }
            }
        }

        public IoPin EN
        {
            get
            {
                return this._en;
            }

            set
            {
                if (this._en != value)
                {
                    this._en = value;
                    this.RaisePinChanged();
                }
            }
        }

        public IoPin Slow
        {
            get
            {
                return this._slow;
            }

            set
            {
                if (this._slow != value)
                {
                    this._slow = value;
                    this.RaisePinChanged();
                }
            }
        }

        /// <summary>
        /// Raises all four pins together because each pin's error depends on the other pins:
        /// setting TX to the same pin as RX must refresh RX's error as well as TX's.
        /// </summary>
        private void RaisePinChanged()
        {
            this.RaisePropertyChanged("TX");
            this.RaisePropertyChanged("RX");
            this.RaisePropertyChanged("EN");
            this.RaisePropertyChanged("Slow");
        }


        public bool SlowMode
        {
            get
            {
                return this._SlowMode;
            }

            set
            {
                if (this._SlowMode != value)
                {
                    // Slow is only checked, and only compared against, while slow mode is on, so
                    // every pin is revalidated; DisplayImage also picks its slow-gap image from
                    // this flag.
                    this._SlowMode = value;
                    this.RaisePropertyChanged("SlowMode");
                    this.RaisePinChanged();
                    this.RaisePropertyChanged("DisplayImage");
                }
            }
        }

        private int _slowGap = 2;
        public int SlowGap
        {
            get
            {
                return this._slowGap;
            }

            set
            {
                // Only values 1 to 8 from SlowGapList are accepted; others leave the gap
                // unchanged.
                if (this._slowGap != value && SlowGapList.Contains(value))
                {
                    this._slowGap = value;
                    this.RaisePropertyChanged("SlowGap");
                }
            }
        }

        public IList<int> SlowGapList
        {
            get;
        } = new List<int>(new[] {1,2,3,4,5,6,7,8 });

        public bool _VIDPID = true;
        public bool VIDPID
        {
            get
            {
                // Reads false while Enabled is false, whatever was stored, which also makes
                // Comment use the smaller id size.
                return this._VIDPID && this.Enabled;
            }
            set
            {
                if (this._VIDPID != value)
                {
                    this._VIDPID = value;
                    this.RaisePropertyChanged("VIDPID");
                    this.RaisePropertyChanged("Comment");
                }
            }
        }

        public int VID
        {
            get
            {
                return _VID;
            }
            set
            {
                if (_VID != value)
                {
                    _VID = value;
                    this.RaisePropertyChanged("VID");
                }
            }
        }

        public int MaxVID
        {
            get { return 0x1ff; }
        }

        public int PID
        {
            get
            {
                return _PID;
            }
            set
            {
                if (_PID != value)
                {
                    _PID = value;
                    this.RaisePropertyChanged("PID");
                }
            }
        }

        public int MaxPID
        {
            get { return 0x3ff; }
        }

        public ObservableCollection<GroupViewModel> Groups
        {
            get;
        } = new ObservableCollection<GroupViewModel>();

        public void AddGroup(GroupViewModel vm)
        {
            // Comment reads a group's Count and Mode.Current, so changes to either re-raise
            // Comment. The lambdas hold a reference to this view model for as long as the group
            // keeps them.
            this.Groups.Add(vm);
            vm.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "Count")
                {
                    this.RaisePropertyChanged("Comment");
                }
            };
            vm.Mode.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "Current")
                {
                    this.RaisePropertyChanged("Comment");
                }
            };
        }
        public string DisplayImage
        {
            get
            {
                // Picks one of four images: the slow-gap picture when SlowMode is on, and the 530
                // variant whenever CarrierFreq is not 125000.
                if (!SlowMode)
                {
                    if (CarrierFreq != 125000)
                    {
                        return "/Quaneno.QCode.Wpf;component/Resource/Image/QFID/QFIDReader530.bmp";
                    }
                    else return "/Quaneno.QCode.Wpf;component/Resource/Image/QFID/QFIDReader.bmp";
                }
                else
                {
                    if (CarrierFreq != 125000)
                    {
                        return "/Quaneno.QCode.Wpf;component/Resource/Image/QFID/QFIDReaderWithSlowGap530.bmp";
                    }
                    else return "/Quaneno.QCode.Wpf;component/Resource/Image/QFID/QFIDReaderWithSlowGap.bmp";
                }
            }
        }

        public string Comment
        {
            get
            {
                // Uses only the first group and throws if AddGroup has not been called yet.
                var g = Groups[0];
                // Example: VIDPID true, Normal mode, Count 4, Debounce 1 gives (317 + 6.6 * 4) * 2
                // = 686.8, formatted as "686.8" into message 82.
                var idsize = VIDPID ? 317 : 93;
                double time = 0;
                // Advance adds twice as much per count as Normal. Any other mode leaves time at 0.
                if (g.Mode.Current == QFIDGroupMode.Normal)
                {
                    time = (idsize + 6.6 * g.Count) * (Debounce + 1);
                }
                if (g.Mode.Current == QFIDGroupMode.Advance)
                {
                    time = (idsize + 13.2 * g.Count) * (Debounce + 1);
                }
                return MessageService.GetMessage(82, time.ToString("f1"));
            }
        }

        public string Message
        {
            get
            {
                return MessageService.GetMessage(81);
            }
        }

        public string Error
        {
            get
            {
                // Null means no object-level error; only per-property errors are shown.
                return null;
            }
        }

        public string this[string columnName]
        {
            get
            {
                // With the reader disabled every column returns an empty string, meaning no error.
                if (Enabled)
                {
                    // Message 98 is returned for an unset pin and message 96 for a pin equal to
                    // another; unset is checked first, so a null pin never reaches Equals.
                    if (columnName == "Slow" && SlowMode)
                    {
                        if (Slow == null) return MessageService.GetMessage(98);
                        if (Slow.Equals(EN) || Slow.Equals(RX) || Slow.Equals(TX))
                        {
                            return MessageService.GetMessage(96);
                        }
                    }

                    if (columnName == "RX")
                    {
                        if (RX == null) return MessageService.GetMessage(98);
                        if (RX.Equals(TX) || RX.Equals(EN))
                        {
                            return MessageService.GetMessage(96);
                        }
                        else if (SlowMode && RX.Equals(Slow))
                        {
                            return MessageService.GetMessage(96);
                        }
                    }
                    if (columnName == "EN")
                    {
                        if (EN == null) return MessageService.GetMessage(98);
                        if (EN.Equals(TX) || EN.Equals(RX))
                        {
                            return MessageService.GetMessage(96);
                        }
                        else if (SlowMode && EN.Equals(Slow))
                        {
                            return MessageService.GetMessage(96);
                        }
                    }
                    if (columnName == "TX")
                    {
                        if (TX == null) return MessageService.GetMessage(98);
                        if (TX.Equals(EN) || TX.Equals(RX))
                        {
                            return MessageService.GetMessage(96);
                        }
                        else if (SlowMode && TX.Equals(Slow))
                        {
                            return MessageService.GetMessage(96);
                        }
                    }
                }
                return string.Empty;
            }
        }

        public ICommand OKCommand
        {
            get
            {
                // Created on first read and cached, so bindings always get the same command. The
                // command parameter must be the dialog's Window; setting DialogResult closes a
                // window shown with ShowDialog.
                return this._OKCommand ?? (this._OKCommand = new RelayCommand<Window>(w =>
                {
                    w.DialogResult = true;
                }));
            }
        }
    }
}
