using System;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight;
using Quaneno.QFan.Wpf.Core;

namespace Quaneno.QFan.Wpf.ViewModel.ActionTable.Configure
{
    /// <summary>
    /// The circle stepping dialog: how many steps, how long each lasts, and for each step the LEDs
    /// it lights (one item a step and LED).
    /// </summary>
    public class CircleSteppingViewModel : ViewModelBase
    {
        private int _Step;
        private float _StepDuration;

        public float MAX_STEP_DURATION { get; set; }
        public float MIN_STEP_DURATION { get; set; }
        public int MAX_STEP { get; set; }
        public int MIN_STEP { get; set; }
        public int LedCount { get; set; }

        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();

        public int Step
        {
            get => _Step;
            set
            {
                value = Math.Max(MIN_STEP, Math.Min(MAX_STEP, value));
                if (_Step != value)
                {
                    _Step = value;
                    RaisePropertyChanged(nameof(Step));
                    RaisePropertyChanged(nameof(TotalDuration));
                    Fill();
                }
            }
        }

        public float StepDuration
        {
            get => _StepDuration;
            set
            {
                value = Math.Max(MIN_STEP_DURATION, Math.Min(MAX_STEP_DURATION, value));
                if (_StepDuration != value)
                {
                    _StepDuration = value;
                    RaisePropertyChanged(nameof(StepDuration));
                    RaisePropertyChanged(nameof(TotalDuration));
                }
            }
        }

        public float TotalDuration => Step * StepDuration;

        /// <summary>
        /// Lights the items the map lights.
        /// </summary>
        public void Load(ControlBitMap map)
        {
            Fill();
            foreach (var item in Items.OfType<SteppingItemViewModel>())
            {
                item.IsLight = map[item.Step, item.LED];
            }
        }

        /// <summary>
        /// One item for each step and LED; items already there keep their state.
        /// </summary>
        private void Fill()
        {
            var old = Items.OfType<SteppingItemViewModel>().ToList();
            Items.Clear();
            for (int step = 0; step < Step; step++)
            {
                for (int led = 0; led < LedCount; led++)
                {
                    var item = old.FirstOrDefault(o => o.Step == step && o.LED == led) ?? new SteppingItemViewModel(step, led);
                    Items.Add(item);
                }
            }
        }
    }

    /// <summary>
    /// One LED in one step of a circle stepping.
    /// </summary>
    public class SteppingItemViewModel : ViewModelBase
    {
        private bool _IsLight;

        public SteppingItemViewModel(int step, int led)
        {
            Step = step;
            LED = led;
        }

        public int Step { get; }

        public int LED { get; }

        public bool IsLight
        {
            get => _IsLight;
            set
            {
                if (_IsLight != value)
                {
                    _IsLight = value;
                    RaisePropertyChanged(nameof(IsLight));
                }
            }
        }
    }
}
