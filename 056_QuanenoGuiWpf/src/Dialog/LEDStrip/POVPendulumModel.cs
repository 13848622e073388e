/*
 * Settings for POV pendulum mode. It extends the single-string LED type choice with resolution,
 * polarity, LED sequence, a count and an LED count. Count is clamped to 1–16 and LED to 1–300.
 * Polarity accepts only values from List_Polarity, while Sequence and Resoulution accept any
 * value.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using Quaneno.Gui.Wpf.Dialog.PWMIO.View.Language;
using System.Collections.Generic;

namespace Quaneno.Gui.Wpf.Dialog.LEDStrip
{
    public class POVPendulumModel : SingleStringModel
    {
        private int _Resoulution = 1;
        public int Resoulution
        {
            get { return _Resoulution; }
            set
            {
                if (_Resoulution != value)
                {
                    _Resoulution = value;

                    RaisePropertyChanged("Resoulution");
                }
            }
        }

        public IList<PolarityType> List_Polarity { get; } = new List<PolarityType>()
        {
            PolarityType.Disable, PolarityType.Positive, PolarityType.Negative
        };
        /// <summary>
        /// The initial value is Positive rather than the first entry of List_Polarity.
        /// </summary>
        private PolarityType _Polarity = PolarityType.Positive;
        public PolarityType Polarity
        {
            get { return _Polarity; }
            set
            {
                if (_Polarity != value && List_Polarity.Contains(value))
                {
                    _Polarity = value;

                    RaisePropertyChanged("Polarity");
                }
            }
        }

        public IList<LedSequenceMode> List_Sequence { get; } = new List<LedSequenceMode>()
        {
            LedSequenceMode.Normal, LedSequenceMode.Reverse
        };
        private LedSequenceMode _Sequence;
        public LedSequenceMode Sequence
        {
            get { return _Sequence; }
            set
            {
                // Unlike Polarity, the value is not checked against List_Sequence.
                if (_Sequence != value)
                {
                    _Sequence = value;

                    RaisePropertyChanged("Sequence");
                }
            }
        }

        private int _Count = 1;
        public int Count
        {
            get { return _Count; }
            set
            {
                // Clamped into 1..16, so 0 is stored as 1 and 20 as 16. The notification fires
                // only when the clamped value differs from the stored one.
                value = value < 1 ? 1 : value > 16 ? 16 : value;

                if (_Count != value)
                {
                    _Count = value;

                    RaisePropertyChanged("Count");
                }
            }
        }

        public int MaxLED
        {
            get { return 300; }
        }
        private int _LED = 1;
        public int LED
        {
            get { return _LED; }
            set
            {
                // Clamped into 1..MaxLED the same way, so the initial 20 set by OptionModel is
                // kept unchanged.
                value = value < 1 ? 1 : value > MaxLED ? MaxLED : value;

                if (_LED != value)
                {
                    _LED = value;

                    RaisePropertyChanged("LED");
                }
            }
        }
    }
}
