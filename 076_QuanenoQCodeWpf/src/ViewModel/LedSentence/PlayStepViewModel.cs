using System.Collections.ObjectModel;
using System.Linq;
using Quaneno.QCode.Explorer.Models;

namespace Quaneno.QCode.Wpf.ViewModel.LedSentence
{
    /// <summary>
    /// One step of an LED sentence: either a play step (an action file and its channel on each
    /// action pin, a PWM file and the PWM pins it drives, each with a speed extension) or a mute
    /// step of a given length.
    /// </summary>
    class PlayStepViewModel : StepViewModel
    {
        private bool _notMute;
        private int _muteLength = MinMuteLength;
        private VioModel _actVio;
        private VioModel _pwmVio;
        private LedExtension _actExtension;
        private LedExtension _pwmExtension;

        public PlayStepViewModel(VioModel actVio, int actExt, int[] actChannels, VioModel pwmVio, int pwmExt, bool[] pwmChannels)
        {
            _notMute = true;
            _actVio = actVio;
            _actExtension = actExt;
            ActChannels = new ObservableCollection<LedChannel>(actChannels.Select(c => (LedChannel)c));
            _pwmVio = pwmVio;
            _pwmExtension = pwmExt;
            PwmChannels = new ObservableCollection<bool>(pwmChannels);
        }

        public PlayStepViewModel(LedStep step)
            : this(step.ActVio, step.ActExt, step.ActChannels, step.PwmVio, step.PwmExt, step.PwmChannels)
        {
        }

        /// <summary>
        /// A mute step keeps channel slots for the pins (all unset), so it can be turned into a
        /// play step.
        /// </summary>
        public PlayStepViewModel(MuteStep step, int actPinCount, int pwmPinCount)
            : this(VioModel.Unset, 1, Enumerable.Repeat(-1, actPinCount).ToArray(), VioModel.Unset, 1, new bool[pwmPinCount])
        {
            _notMute = false;
            _muteLength = step.Length;
        }

        public bool NotMute
        {
            get => _notMute;
            set
            {
                if (_notMute != value)
                {
                    _notMute = value;
                    RaisePropertyChanged(nameof(NotMute));
                }
            }
        }

        public int MuteLength
        {
            get => _muteLength;
            set
            {
                if (_muteLength != value)
                {
                    _muteLength = value;
                    RaisePropertyChanged(nameof(MuteLength));
                }
            }
        }

        public VioModel ActVio
        {
            get => _actVio;
            set
            {
                if (_actVio != value)
                {
                    _actVio = value;
                    RaisePropertyChanged(nameof(ActVio));
                }
            }
        }

        public LedExtension ActExtension
        {
            get => _actExtension;
            set
            {
                if (_actExtension != value)
                {
                    _actExtension = value;
                    RaisePropertyChanged(nameof(ActExtension));
                }
            }
        }

        /// <summary>
        /// The channel of the action file that each action pin shows.
        /// </summary>
        public ObservableCollection<LedChannel> ActChannels { get; }

        public VioModel PwmVio
        {
            get => _pwmVio;
            set
            {
                if (_pwmVio != value)
                {
                    _pwmVio = value;
                    RaisePropertyChanged(nameof(PwmVio));
                }
            }
        }

        public LedExtension PwmExtension
        {
            get => _pwmExtension;
            set
            {
                if (_pwmExtension != value)
                {
                    _pwmExtension = value;
                    RaisePropertyChanged(nameof(PwmExtension));
                }
            }
        }

        /// <summary>
        /// Whether the PWM file drives each PWM pin.
        /// </summary>
        public ObservableCollection<bool> PwmChannels { get; }
    }
}
