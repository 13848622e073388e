/*
 * Holds a period in microseconds, clamped between Min (31 by default) and a fixed Max of 1999984,
 * with Text showing the value followed by " us".
 */
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.Tools;

namespace Quaneno.QCode.Wpf.ViewModel.Option.IR.NX1
{
    class ActivePeriodViewModel : ViewModelBase
    {
        //　Min

        private int _Min = 31;
        public int Min
        {
            get { return _Min; }
            set
            {
                if (_Min != value)
                {
                    _Min = value;
                    RaisePropertyChanged("Min");
                }
            }
        }

        //　Max

        public int Max { get; } = 1999984;

        //　Value

        private int _Value;
        public int Value
        {
            get { return _Value; }
            set
            {
                // Out-of-range input is clamped rather than rejected: 10 becomes 31 and 2000000
                // becomes 1999984. Changing Min later does not re-clamp the stored value.
                value = value < Min ? Min : value;
                value = value > Max ? Max : value;

                if (_Value != value)
                {
                    _Value = value;
                    RaisePropertyChanged("Value");
                    // Text is formatted from Value, so its change is raised too.
                    RaisePropertyChanged("Text");
                }
            }
        }

        public string Text
        {
            get { return string.Format("{0} us", Value); }
        }
    }
}
