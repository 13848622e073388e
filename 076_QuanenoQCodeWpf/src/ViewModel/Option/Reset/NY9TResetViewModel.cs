/*
 * Holds the reset pin and mode using its own mode table, in which P:W is 1, P:S is 2, and F or
 * Floating is 3. The pin is the one already assigned to reset if it has reset capability,
 * otherwise the first capable pin or null. Reset converts between Mode and its name, and assigning
 * a known name also turns Enabled on.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.ViewModel.Option.Reset
{
    class NY9TResetViewModel : ViewModelBase
    {
        private static Dictionary<string, int> _modeDicts = new Dictionary<String, int>() {
            { "P:W",1},
            { "P:S",2},
            { "F",3},
            { "Floating",3}
        };

        public NY9TResetViewModel(IoPinManager manager) {
            IList<IoPin> pinsByCapability = manager.GetPinsByCapability(IOPinUsedType.Reset);
            this.Pins = pinsByCapability;
            IList<IoPin> pins = manager.GetPins(IOPinUsedType.Reset);
            if (pins.Count > 0 && pinsByCapability.Contains(pins[0]))
            {
                Pin = pins[0];
            }
            else
            {
                Pin = pinsByCapability.FirstOrDefault();
            }
        }
        /// <summary>
        /// Mode starts at 1 and Enabled starts false, so Reset reads as empty until a name is
        /// assigned or Enabled is set.
        /// </summary>
        private int _mode = 1;
        public int Mode
        {
            get
            {
                return _mode;
            }
            set
            {
                if (_mode != value)
                {
                    _mode = value;
                    RaisePropertyChanged("Mode");
                }
            }
        }
        private IoPin _pin;
        public IoPin Pin
        {
            get
            {
                return _pin;
            }
            set
            {
                if (_pin != value)
                {
                    _pin = value;
                    RaisePropertyChanged("Pin");
                }
            }
        }
        public IEnumerable<IoPin> Pins
        {
            get;
            private set;
        }

        private Boolean _enabled;
        public Boolean Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    RaisePropertyChanged("Enabled");
                }
            }
        }
        public String Reset
        {
            get
            {
                if (Enabled)
                {
                    // Mode 3 has two names, so the name returned is whichever key the dictionary
                    // enumerates first.
                    foreach (var key in _modeDicts.Keys)
                    {
                        if (_modeDicts[key] == this.Mode) return key;
                    }
                }
                return String.Empty;
            }
            set
            {
                // Names match without regard to case. An unknown name, including Pull-High which
                // this table lacks, changes neither Mode nor Enabled.
                foreach (var key in _modeDicts.Keys)
                {
                    if (String.Compare(key, value, true) == 0)
                    {
                        Mode = _modeDicts[key];
                        Enabled = true;
                        return;
                    }
                }
            }
        }


    }
}
