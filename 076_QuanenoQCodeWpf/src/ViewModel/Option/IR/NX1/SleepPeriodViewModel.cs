/*
 * Holds a sleep period in milliseconds whose allowed range follows the timer chosen on an
 * IrWakeupViewModel, with Text showing the value followed by " ms".
 */
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.ViewModel.Option.IR.NX1
{
    class SleepPeriodViewModel : ViewModelBase
    {
        public SleepPeriodViewModel(IrWakeupViewModel owner)
        {
            Initialize(owner.Timer);
            // Re-initializes whenever the owner's timer index changes, which is the notification
            // that the owner's Timer setter produces.
            owner.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedIndex_Timer")
                {
                    Initialize(owner.Timer);
                }
            };
        }

        private void Initialize(ActionTimer timer)
        {
            // RTC fixes the period at exactly 500, with Min and Max both 500; any other timer
            // allows 1 to 1999.
            this.Min = timer == ActionTimer.RTC ? 500 : 1;
            this.Max = timer == ActionTimer.RTC ? 500 : 1999;

            // Only RTC forces Value. Switching from RTC to Timer0 widens the range to 1..1999 and
            // keeps the current 500, while switching from another timer holding 1200 to RTC resets
            // it to 500.
            if (timer == ActionTimer.RTC)
            {
                Value = 500;
            }
        }

        //　Min

        private int _Min = 1;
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

        private int _Max = 1999;
        public int Max
        {
            get { return _Max; }
            set
            {
                if (_Max != value)
                {
                    _Max = value;
                    RaisePropertyChanged("Max");
                }
            }
        }

        //　Value

        private int _Value;
        public int Value
        {
            get { return _Value; }
            set
            {
                // Clamped against the current range: under RTC, 800 becomes 500; under Timer0, 0
                // becomes 1.
                value = value < Min ? Min : value;
                value = value > Max ? Max : value;

                if (_Value != value)
                {
                    _Value = value;
                    RaisePropertyChanged("Value");
                    RaisePropertyChanged("Text");
                }
            }
        }

        public string Text
        {
            get { return string.Format("{0} ms", Value); }
        }
    }
}
