/*
 * Holds a step's duration and speed, each clamped into its Min and Max limits on every set, and a
 * direction, raising PropertyChanged only when a value really changes. The setters clamp against
 * the limits as they stand at that moment, so the limits must be assigned before the values; with
 * the limits left at 0, every value becomes 0.
 */
using System;
using GalaSoft.MvvmLight;
using Quaneno.QFan.Wpf.NYEnum;

namespace Quaneno.QFan.Wpf.ViewModel.ActionTable.Configure
{
    /// <summary>
    /// What the flowing and rotation dialogs share: duration, speed in turns a second (in steps
    /// of Increment) and direction.
    /// </summary>
    public abstract class MovingViewModelBase : ViewModelBase
    {
        private float _Duration;
        private float _Speed;
        private DirectionType _Direction;

        public float Max_Duration { get; set; }
        public float Min_Duration { get; set; }
        public float Max_Speed { get; set; }
        public float Min_Speed { get; set; }
        public float Increment { get; set; }

        public float Duration
        {
            get => _Duration;
            set
            {
                // Clamps into [Min_Duration, Max_Duration]: with limits 0.5 and 10, setting 12
                // stores 10 and setting 0.1 stores 0.5. If Min exceeds Max, Math.Max is applied
                // last, so Min wins.
                value = Math.Max(Min_Duration, Math.Min(Max_Duration, value));
                if (_Duration != value)
                {
                    _Duration = value;
                    RaisePropertyChanged(nameof(Duration));
                }
            }
        }

        public float Speed
        {
            get => _Speed;
            set
            {
                // Same clamp for speed: with limits 1 and 5, setting 7 stores 5. Setting the value
                // already stored raises no event.
                value = Math.Max(Min_Speed, Math.Min(Max_Speed, value));
                if (_Speed != value)
                {
                    _Speed = value;
                    RaisePropertyChanged(nameof(Speed));
                }
            }
        }

        public DirectionType Direction
        {
            get => _Direction;
            set
            {
                // Direction has no limits; any DirectionType value is stored as given.
                if (_Direction != value)
                {
                    _Direction = value;
                    RaisePropertyChanged(nameof(Direction));
                }
            }
        }
    }
}
