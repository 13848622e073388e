/*
 * Runs a single comparison between a connected device and a bin file as soon as the view model is
 * built, and exposes its progress and outcome for a dialog to bind to. The constructor calls
 * Compare, which checks that the device supports comparison. It then forwards the device's
 * progress events into ProgressValue and runs the blocking BinCompare call on a BackgroundWorker.
 * When the worker completes, the result is turned into a coloured message in CompareText and
 * CompareColor, and IsComparing is cleared. OkCommand only sets DialogResult, which the view uses
 * to close.
 */
using Quaneno.Bin.Core;
using Quaneno.USBClassLibrary;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.ComponentModel;
using System.Windows.Media;

namespace Q_Writer.ViewModel
{
    /// <summary>
    /// This class contains properties that a View can data bind to.
    /// </summary>
    public class BinCompareViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts the comparison from the constructor, so the work is already running when the
        /// instance is handed to the view.
        /// </summary>
        public BinCompareViewModel(IDevice device, IBinFile binFile, ConfigData config)
        {
            Compare(device,binFile,config);
        }

        #region Data bind property

        private bool? _dialogResult;
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value has not
        /// changed.
        /// </summary>
        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                _dialogResult = value;
                RaisePropertyChanged("DialogResult");
            }
        }

        private bool _isComparing;
        public bool IsComparing
        {
            get { return _isComparing; }
            set
            {
                if (_isComparing == value)
                    return;
                _isComparing = value;
                RaisePropertyChanged("IsComparing");
            }
        }

        private string _compareText;
        public string CompareText
        {
            get { return _compareText; }
            set
            {
                if (_compareText == value)
                    return;
                _compareText = value;
                RaisePropertyChanged("CompareText");
            }
        }

        /// <summary>
        /// Starts as black, so CompareText shows in black until the comparison completes and sets
        /// red or blue.
        /// </summary>
        private Brush _compareColor = Brushes.Black;
        public Brush CompareColor
        {
            get { return _compareColor; }
            set
            {
                if (Equals(_compareColor, value))
                    return;
                _compareColor = value;
                RaisePropertyChanged("CompareColor");
            }
        }

        private int _progressValue;
        public int ProgressValue
        {
            get { return _progressValue; }
            set
            {
                if (_progressValue == value)
                    return;
                _progressValue = value;
                RaisePropertyChanged("ProgressValue");
            }
        }

        #endregion

        #region Command

        private RelayCommand _oKFileCommand;
        public RelayCommand OkCommand
        {
            get { return _oKFileCommand ?? (_oKFileCommand = new RelayCommand(ExecuteOkCommand)); }
        }
        private void ExecuteOkCommand()
        {
            DialogResult = true;
        }

        #endregion

        #region Private Method

        /// <summary>
        /// If the device cannot compare, it shows an error and returns before the worker exists. In
        /// that case IsComparing stays false, ProgressValue stays 0 and CompareText stays null.
        /// </summary>
        private void Compare(IDevice device, IBinFile binFile, ConfigData config)
        {
            IBinCompareableDevice compareDevice = device as IBinCompareableDevice;
            if (compareDevice == null)
            {
                MessageBoxService.ShowError(Quaneno.QWriter.Core.MessageTable.DEVICE_NOT_SUPPORT_OPERATION);
                return;
            }

            // Progress events may arrive while BinCompare runs. Each event in range also
            // overwrites CompareText with the "comparing" message.
            device.ProgressValueChanged+=delegate(ProgressEventArgs args)
            {
                // Values outside 0 to 100 are dropped, so ProgressValue never leaves the range a
                // progress bar expects.
                if (args.StatusValue < 0 || args.StatusValue > 100)
                    return;
                ProgressValue = args.StatusValue;
                CompareText = Quaneno.QWriter.Core.MessageTable.Comparing;
            };

            IDeviceResult result = null;
            // BinCompare blocks until the device finishes, so it runs on a worker thread to keep
            // the dialog responsive.
            BackgroundWorker readFromUsbWorker = new BackgroundWorker();
            readFromUsbWorker.DoWork += delegate(object sender, DoWorkEventArgs args)
            {
                // IsComparing is set at the start of the worker thread, not before RunWorkerAsync.
                IsComparing = true;
                result = compareDevice.BinCompare(binFile,config);
            };
            readFromUsbWorker.RunWorkerCompleted += delegate(object sender, RunWorkerCompletedEventArgs args)
            {
                // An exception thrown by BinCompare reaches this handler as args.Error rather than
                // propagating. It is shown in red with its message. Otherwise, blue means a
                // non-null, successful result, and any other case (a null result or Success false)
                // is reported as different content in red.
                if (args.Error != null)
                {
                    CompareColor = Brushes.Red;
                    CompareText = args.Error.Message;
                }
                else if (result != null && result.Success)
                {
                    CompareColor = Brushes.Blue;
                    CompareText = Quaneno.QWriter.Core.MessageTable.ContentIdentical;
                }
                else
                {
                    CompareColor = Brushes.Red;
                    CompareText = Quaneno.QWriter.Core.MessageTable.ContentDifferent;
                }
                // Cleared on every completion path, including the error path.
                IsComparing = false;
            };
            readFromUsbWorker.RunWorkerAsync();
        }

        #endregion
    }
}
