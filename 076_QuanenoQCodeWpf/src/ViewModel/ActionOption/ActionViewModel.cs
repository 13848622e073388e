/*
 * Holds a dialog's compression flag and frame rate, which starts at 80. Each setter raises a
 * change notice only when the value really changes. A command closes the given window with a true
 * dialog result.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows.Input;
using System.Windows;

namespace Quaneno.QCode.Wpf.ViewModel.ActionOption
{
    public class ActionViewModel : ViewModelBase
    {
        
        private bool _compression;
        public bool Compression
        {
            get => _compression;
            set
            {
                if (_compression != value)
                {
                    _compression = value;
                    RaisePropertyChanged(nameof(Compression));
                }
            }
        }

        public int FrameRate
        {
            get => _frameRate;
            set
            {
                if (_frameRate != value)
                {
                    _frameRate = value;
                    RaisePropertyChanged(nameof(FrameRate));
                }
            }
        }
        private int _frameRate = 80;

        /// <summary>
        /// No can-execute check is passed, so the command is always enabled. Setting DialogResult
        /// closes a window that was opened with ShowDialog.
        /// </summary>
        public ICommand OKCommand { get; } = new RelayCommand<Window>(w =>
        {
            w.DialogResult = true;
        },
                false
                );
    }
}
