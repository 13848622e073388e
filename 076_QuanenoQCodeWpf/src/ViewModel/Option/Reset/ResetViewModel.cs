/*
 * Base for reset options. The factory picks the subclass by chip family, and each subclass fills
 * ModeOptions with its supported modes and sets the starting Mode. The constructor picks the
 * assigned reset pin if it has reset capability, else the first capable pin or null. Reset
 * translates between the mode number and a name from the shared table, and the Visible properties
 * report which modes ModeOptions allows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GalaSoft.MvvmLight;
using Quaneno.Core;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.ViewModel.Option.Reset
{
    abstract class ResetViewModel : ViewModelBase
    {

        /// <summary>
        /// Returns null for any family not listed, so callers must check the result.
        /// </summary>
        public static ResetViewModel CreateViewModel(ChipFamily family, IoPinManager manager)
        {
            switch (family)
            {
                case ChipFamily.NY4:
                case ChipFamily.NY9ERESET:
                    return new NY4ResetViewModel(manager);
                case ChipFamily.NY5_SLIM:
                case ChipFamily.NY5:
                case ChipFamily.NY6:
                case ChipFamily.VALRATRA_X:
                    return new NY5ResetViewModel(manager);
                default:
                    return null;
            }
        }
        /// <summary>
        /// Shared by all subclasses. Floating and F both mean 4, so either name is accepted on
        /// input.
        /// </summary>
        protected static Dictionary<String, int> _modeDicts = new Dictionary<String, int>() {
            { "Pull-High",1},
            { "P:W",2},
            { "P:S",3},
            { "Floating",4},
            { "F",4}
        };

        public ResetViewModel(IoPinManager manager) {
            // Starts empty. Subclass constructors add their modes after this constructor returns,
            // so nothing here reads ModeOptions.
            ModeOptions = new List<int>();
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


        protected List<int> ModeOptions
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

        public Boolean PullHighVisible
        {
            get { return ModeOptions.Contains(1); }
        }
        public Boolean PullHighWeakVisible
        {
            get { return ModeOptions.Contains(2); }
        }
        public Boolean PullHighStrongVisible
        {
            get { return ModeOptions.Contains(3); }
        }
        /// <summary>
        /// Stays 0 until a subclass constructor sets its default.
        /// </summary>
        private int _mode;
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
        public String Reset 
        {
            get
            {
                // Returns empty while disabled, whatever Mode holds, so Mode is kept for when the
                // option is enabled again.
                if (Enabled)
                {
                    foreach (var key in _modeDicts.Keys)
                    {
                        if (_modeDicts[key] == this.Mode) return key;
                    }
                }
                return String.Empty;
            }
            set
            {
                // Stays 0 for an unknown or null name, because String.Compare never reports null
                // as equal to a key. A 0 here disables the option.
                int mode = 0;
                foreach (var key in _modeDicts.Keys)
                {
                    if (String.Compare(key, value,true)==0)
                    {
                        mode = _modeDicts[key];
                        break;
                    }
                }
                // A known name the chip does not support still enables the option but keeps the
                // old Mode. On NY5, for example, P:W maps to 2, which is not in {1, 4}, so Mode
                // stays 1.
                if (ModeOptions.Contains(mode))
                {
                    this.Mode = mode;
                }
                this.Enabled = mode > 0;


            }
        }

    }
}
