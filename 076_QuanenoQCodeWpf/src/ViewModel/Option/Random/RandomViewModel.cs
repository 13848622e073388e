/*
 * Holds a random-value option: an Enabled flag and a Value with Minimum and Maximum, starting at
 * 1, 1 and 255. Each setter raises PropertyChanged only on change. None of them checks Value
 * against the bounds, so the three are stored independently. Tooltip formats message 111 with the
 * current Maximum.
 */
using System;

using GalaSoft.MvvmLight;

namespace Quaneno.QCode.Wpf.ViewModel.Option.Random
{
    class RandomViewModel:ViewModelBase
    {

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
        /// <summary>
        /// Starts inside the default range of 1 to 255.
        /// </summary>
        private int _Value = 1;
        public int Value {
            get
            {
                return _Value;
            }
            set
            {
                if (_Value != value)
                {
                    _Value = value;
                    RaisePropertyChanged("Value");
                }
            }
        }
        private int _Maximum = 255;
        public int Maximum
        {
            get
            {
                return _Maximum;
            }
            set
            {
                if (_Maximum != value)
                {
                    _Maximum = value;
                    RaisePropertyChanged("Maximum");
                }
            }
        }
        private int _minimum = 1;
        public int Minimum {
            get
            {
                return _minimum;
            }
            set
            {
                if (_minimum != value)
                {
                    _minimum = value;
                    RaisePropertyChanged("Minimum");
                }
            }
        }
        public String Tooltip
        {
            get { return MessageService.GetMessage(111, Maximum); }
        }
    }
}
