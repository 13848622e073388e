/*
 * Holds one touch-key entry of the NX1 touch dialog. An entry is one or two pads (PAD) that share
 * an input pin PIN0 and an output pin PIN1, both chosen from an offered list, and each pad has its
 * own difference count. The pin setters accept only listed pins and report errors through
 * IDataErrorInfo, which the binding layer queries per property. The parent view model sets
 * PIN0Dulicated and PIN1Dulicated after comparing entries, and each flag change re-raises its pin
 * property so the indexer is asked again and the error text refreshes.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Service;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Quaneno.QCode.Wpf.ViewModel.Touch.NX1
{
    class TouchPinModel : ViewModelBase, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// The offered pins always start with IoPin.NULL, so First() in the pin setters falls back
        /// to the empty pin; the constructor appends the caller's pins after it.
        /// </summary>
        public List<IoPin> Pins { get; } = new List<IoPin>() { IoPin.NULL };

        /// <summary>
        /// The indexer clears this when it reports an empty or equal pin, and it is set again only
        /// when a listed pin is assigned; the parent reads it for duplicate checks and for enabling
        /// OK.
        /// </summary>
        public bool Valid { get; private set; } = true;

        public TouchPinModel(IEnumerable<IoPin> pins)
        {
            Pins.AddRange(pins);
        }

        /// <summary>
        /// Number of the first pad, filled by the parent with the running pad total: entries with
        /// PAD 2, 2, 1 get 0, 2, 4, so PAD0 and PAD1 label consecutive keys.
        /// </summary>
        public int Index { get; set; }

		int _PAD = 2;
        /// <summary>
        /// 1 means a single pad and any other value counts as dual; the setter raises only
        /// SinglePAD and DualPAD.
        /// </summary>
        public int PAD
        {
            get { return _PAD; }
            set
            {
                if (_PAD != value)
                {
                    _PAD = value;
                    RaisePropertyChanged(nameof(DualPAD));
                    RaisePropertyChanged(nameof(SinglePAD));
                }
            }
        }

        public bool SinglePAD { get { return PAD == 1; } }

        public bool DualPAD { get { return PAD != 1; } }

        IoPin _PIN0 = IoPin.NULL;
        public IoPin PIN0
        {
            get { return _PIN0; }
            set
            {
                if (_PIN0 != value)
                {
                    // A pin outside the list is replaced by the first entry, IoPin.NULL, and Valid
                    // keeps its previous value.
                    if (Pins.Contains(value))
                    {
                        _PIN0 = value;
                        Valid = true;
                    }
                    else
                    {
                        _PIN0 = Pins.First();
                    }
                    // Both pins are raised because each pin's error text depends on whether the
                    // other equals it.
                    RaisePropertyChanged(nameof(PIN0));
                    RaisePropertyChanged(nameof(PIN1));
                }
            }
        }

        IoPin _PIN1 = IoPin.NULL;
        public IoPin PIN1
        {
            get { return _PIN1; }
            set
            {
                if (_PIN1 != value)
                {
                    if (Pins.Contains(value))
                    {
                        _PIN1 = value;
                        Valid = true;
                    }
                    else
                    {
                        _PIN1 = Pins.First();
                    }
                    RaisePropertyChanged(nameof(PIN1));
                    RaisePropertyChanged(nameof(PIN0));
                }
            }
        }

        uint _DiffCount0 = 0x1F4;
        public uint DiffCount0
        {
            get { return _DiffCount0; }
            set
            {
                // Values below 10 are dropped silently, keeping the old count and raising no
                // change.
                if (_DiffCount0 != value && value >= 10)
                {
                    _DiffCount0 = value;
                    RaisePropertyChanged(nameof(DiffCount0));
                }
            }
        }

        uint _DiffCount1 = 0x1F4;
        public uint DiffCount1
        {
            get { return _DiffCount1; }
            set
            {
                if (_DiffCount1 != value && value >= 10)
                {
                    _DiffCount1 = value;
                    RaisePropertyChanged(nameof(DiffCount1));
                }
            }
        }

        public string PAD0 { get { return string.Format("TouchKey {0}", Index); } }

        public string PAD1 { get { return string.Format("TouchKey {0}", Index + 1); } }

        /// <summary>
        /// IDataErrorInfo check per column. When both pins are empty, no error is shown. Otherwise
        /// a duplicate flag from the parent comes first, then an empty pin, then the two pins being
        /// equal. Only the last two cases clear Valid.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case nameof(PIN0):
                        if (IsNullPin)
                            break;
                        else if (PIN0Dulicated)
                            return MessageService.GetMessage(76, PIN0);
                        else if (PIN0.Equals(IoPin.NULL))
                        {
                            Valid = false;
                            return MessageService.GetMessage(77, "Input Pin");
                        }
                        else if (PIN0.Equals(PIN1))
                        {
                            Valid = false;
                            return MessageService.GetMessage(76, PIN0);
                        }
                        break;
                    case nameof(PIN1):
                        if (IsNullPin)
                            break;
                        else if (PIN1Dulicated)
                            return MessageService.GetMessage(76, PIN1);
                        else if (PIN1.Equals(IoPin.NULL))
                        {
                            Valid = false;
                            return MessageService.GetMessage(77, "Output Pin");
                        }
                        else if (PIN1.Equals(PIN0))
                        {
                            Valid = false;
                            return MessageService.GetMessage(76, PIN1);
                        }
                        break;
                    default:
                        break;
                }
                return string.Empty;
            }
        }

        public string Error { get { return string.Empty; } }

        /// <summary>
        /// True when neither pin is chosen; such an entry shows no error here, but the parent
        /// leaves it out of duplicate checks and it keeps OK disabled.
        /// </summary>
        public bool IsNullPin { get { return PIN0.Equals(IoPin.NULL) && PIN1.Equals(IoPin.NULL); } }

        bool _PIN0Dulicated;

        /// <summary>
        /// Set by the parent view model; raising PIN0 rather than the flag makes the bound view
        /// re-read the indexer for that pin.
        /// </summary>
        public bool PIN0Dulicated
        {
            get { return _PIN0Dulicated; }
            set
            {
                if (_PIN0Dulicated != value)
                {
                    _PIN0Dulicated = value;
                    RaisePropertyChanged(nameof(PIN0));
                }
            }
        }

        bool _PIN1Dulicated;

        public bool PIN1Dulicated
        {
            get { return _PIN1Dulicated; }
            set
            {
                if (_PIN1Dulicated != value)
                {
                    _PIN1Dulicated = value;
                    RaisePropertyChanged(nameof(PIN1));
                }
            }
        }

        /// <summary>
        /// Matches either pin, so a pin counts as taken whether another entry uses it as input or
        /// as output.
        /// </summary>
        public bool Contains(IoPin pin)
        {
            return PIN0.Equals(pin) || PIN1.Equals(pin);
        }
    }
}
