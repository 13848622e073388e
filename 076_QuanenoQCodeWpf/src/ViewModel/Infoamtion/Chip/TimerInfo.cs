/*
 * Collects seven timer entries, each with a usage text, and controls which of them are visible for
 * a chip. Initialize sets visibility from the chip's capabilities and resets every entry to
 * "None". SetUsage then passes one result to every entry, and each entry takes the values listed
 * under its own Name and joins them with commas.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Service.Chip;
using Quaneno.Core;
using Quaneno.QCode.Compiler;

namespace Quaneno.QCode.Wpf.ViewModel.Infoamtion.Chip
{
    public class TimerInfo : ViewModelBase
    {
        bool _Visible = true;
        public bool Visible
        {
            get { return _Visible; }
            set
            {
                if (_Visible != value)
                {
                    _Visible = value;
                    RaisePropertyChanged(nameof(Visible));
                }
            }
        }

        /// <summary>
        /// A new list is built on every read, in the fixed order RTC, Timer0–3, PWMA, PWMB, holding
        /// the same seven instances each time.
        /// </summary>
        public IList<TimerModel> Items => new List<TimerModel>() { RTC, Timer0, Timer1, Timer2, Timer3, PWMA, PWMB };


        public TimerModel RTC { get; } = new TimerModel() { Name = nameof(RTC), Label = "RTC" };

        public TimerModel Timer0 { get; } = new TimerModel() { Name = "TIMER0", Label = "Timer 0" };

        public TimerModel Timer1 { get; } = new TimerModel() { Name = "TIMER1", Label = "Timer 1" };

        public TimerModel Timer2 { get; } = new TimerModel() { Name = "TIMER2", Label = "Timer 2" };

        public TimerModel Timer3 { get; } = new TimerModel() { Name = "TIMER3", Label = "Timer 3" };

        public TimerModel PWMA { get; } = new TimerModel() { Name = nameof(PWMA), Label = nameof(PWMA) };

        public TimerModel PWMB { get; } = new TimerModel() { Name = nameof(PWMB), Label = nameof(PWMB) };

        public void Initialize(ChipBody e)
        {
            // The whole group is visible only when the chip supports both memory management and
            // the timer function.
            Visible = e.Supports(HardwareFunction.MemoryManage) && e.Supports(QCodeFunction.Timer);
            // Passing null resets the text to "None"; RTC, Timer0 and Timer1 keep their current
            // visibility.
            RTC.SetUsage(null);
            Timer0.SetUsage(null);
            Timer1.SetUsage(null);

            // Timer2 needs more than two 16-bit timers and Timer3 more than three; a count of 3
            // shows Timer2 but hides Timer3.
            Timer2.Visible = e.Bit16_Timer_Count > 2;
            Timer2.SetUsage(null);

            Timer3.Visible = e.Bit16_Timer_Count > 3;
            Timer3.SetUsage(null);

            // PWM_TIMER 1 shows PWMA only; 2 or more shows both.
            PWMA.Visible = e.PWM_TIMER >= 1;
            PWMA.SetUsage(null);
            PWMB.Visible = e.PWM_TIMER >= 2;
            PWMB.SetUsage(null);
        }

        public void SetUsage(INX1TimerResult r)
        {
            RTC.SetUsage(r);
            Timer0.SetUsage(r);
            Timer1.SetUsage(r);
            Timer2.SetUsage(r);
            Timer3.SetUsage(r);
            PWMA.SetUsage(r);
            PWMB.SetUsage(r);
        }
    }

    public class TimerModel : ViewModelBase, IResourceItem
    {
        /// <summary>
        /// Key passed to GetUsage; it can differ from Label, e.g. "TIMER0" versus "Timer 0".
        /// </summary>
        public string Name { get; set; }

        public string Label { get; set; }

        string _Text = "None";
        public string Text
        {
            get { return _Text; }
            set
            {
                if (_Text != value)
                {
                    _Text = value;
                    RaisePropertyChanged(nameof(Text));
                }
            }
        }

        bool _Visible = true;
        public bool Visible
        {
            get { return _Visible; }
            set
            {
                if (_Visible != value)
                {
                    _Visible = value;
                    RaisePropertyChanged(nameof(Visible));
                }
            }
        }

        public void SetUsage(INX1TimerResult r)
        {
            string s = string.Empty;
            if (r != null)
            {
                foreach (var v in r.GetUsage(Name))
                {
                    // Each value gets a trailing comma; values "A" and "B" build "A,B,", which the
                    // trim below turns into "A,B".
                    s += v + ",";
                }
            }
            s = s.Trim(new char[] { ',', ' ' });
            // A null result or an empty usage list leaves an empty string, shown as "None".
            Text = string.IsNullOrWhiteSpace(s) ? "None" : s;
        }
    }

}
