/*
 * Backs a message dialog: its title, its message, the label and state of a "don't show again" box,
 * and OK and Cancel commands. The commands only forward to OkAction and CancelAction, which the
 * window supplies, so the window decides what OK and Cancel do.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel
{
    /// <summary>
    /// A message dialog with a "don't show again" box. The window assigns OkAction and
    /// CancelAction before the commands can run.
    /// </summary>
    public class MessageViewModel : ViewModelBase
    {
        private string _windowTitle;
        private string _message;
        private string _dontShowText;
        /// <summary>
        /// Starts false; the box's binding writes the user's choice here.
        /// </summary>
        private bool _dontShowAgain;
        private RelayCommand _okCommand;
        private RelayCommand _cancelCommand;

        public string WindowTitle
        {
            get { return _windowTitle; }
            set
            {
                if (_windowTitle == value) return;
                _windowTitle = value;
                RaisePropertyChanged(nameof(WindowTitle));
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                if (_message == value) return;
                _message = value;
                RaisePropertyChanged(nameof(Message));
            }
        }

        /// <summary>
        /// The text beside the "don't show again" box.
        /// </summary>
        public string DontShowText
        {
            get { return _dontShowText; }
            set
            {
                if (_dontShowText == value) return;
                _dontShowText = value;
                RaisePropertyChanged(nameof(DontShowText));
            }
        }

        public bool DontShowAgain
        {
            get { return _dontShowAgain; }
            set
            {
                if (_dontShowAgain == value) return;
                _dontShowAgain = value;
                RaisePropertyChanged(nameof(DontShowAgain));
            }
        }

        /// <summary>
        /// The command is made on first read and cached, so the view always binds to the same
        /// object. The lambda reads OkAction only when the command runs, so the action can be set
        /// after binding.
        /// </summary>
        public ICommand OkCommand => _okCommand ?? (_okCommand = new RelayCommand(() => OkAction.Invoke()));

        /// <summary>
        /// Uses the same lazy, cached pattern, forwarding to CancelAction when the command runs.
        /// </summary>
        public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new RelayCommand(() => CancelAction.Invoke()));

        public System.Action OkAction { get; set; }

        public System.Action CancelAction { get; set; }
    }
}
