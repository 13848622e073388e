/*
 * Fills a set of change-notifying counts once from a RequestWriteTimesDialogResult and lets a
 * dialog bind to them, then reports the user's choice through DialogResult. MaxCommand fills the
 * requested count from the remaining count, capped at LicenseMaxTimes in license mode. OkCommand
 * validates the request only in AskWritingTimes mode, then sets DialogResult. DetailsCommand
 * fetches detail data on a BackgroundWorker while a modal connecting window is shown, and then
 * opens a detail dialog. The stored result object is shared so that the details lookup can later
 * read its FileId.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using Quaneno.Gui.Wpf.Core.Mvvm;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows.Forms;
using Quaneno.Web.Core;
using Quaneno.Web.Plugin.View;
using MessageBox = System.Windows.Forms.MessageBox;

namespace Quaneno.Web.Plugin
{
    /// <summary>
    /// View model for the writing times dialog.
    /// </summary>
    internal class OTPWritingTimesViewModel : ViewModelBase
    {
        /// <summary>
        /// Cap used only when IsLicense is true, by both MaxCommand and OkCommand. For example,
        /// with 25000 remaining, Max requests 10000, and typing 12000 makes OK show E0007.
        /// </summary>
        private const int LicenseMaxTimes = 10000;
        private const string _caption = "Writing-Time";
        /// <summary>
        /// Kept after construction because ExecuteDetailsCommand needs DownloadTimeResult and its
        /// FileId long after InitialProperty has copied the counts.
        /// </summary>
        private readonly RequestWriteTimesDialogResult _writingTimesResult;
        private bool _isLicense;
        private bool _showResultTimes;
        private WritingTimeDisplayType _writingTimeDisplayType;
        private int _requestingDownloadTimes;
        private int _availableDownloadTimes;
        private int _alreadyDownloadedTimes;
        private int _remainingDownloadTimes;
        private int _alreadyProgrammedTimes;
        private int _remainingProgrammedTimes;
        private int _totalRemainingTimes;
        private string _lastReturnTime;
        private bool _canInputTimes;
        /// <summary>
        /// Nullable, and null until a command sets it: true means accept and false means decline.
        /// </summary>
        private bool? _dialogResult;
        private RelayCommand _maxCommand;
        private RelayCommand<TextCompositionEventArgs> _textParsingCommand;
        private RelayCommand _oKCommand;
        private RelayCommand<Window> _detailsCommand;
        /// <summary>
        /// Initializes a new instance of the <see cref="OTPWritingTimesViewModel" /> class.
        /// </summary>
        public OTPWritingTimesViewModel(WritingTimeDisplayType displayType, bool isLicense, RequestWriteTimesDialogResult writingTimesResult, bool showResultTimes = true)
        {
            _writingTimesResult = writingTimesResult;
            // Runs before the display type and license flag are assigned, so the copied counts and
            // CanInputTimes do not depend on either of them.
            InitialProperty(writingTimesResult);
            WritingTimeDisplayType = displayType;
            IsLicense= isLicense;
            ShowResultTimes = showResultTimes;
        }
        private void InitialProperty(RequestWriteTimesDialogResult writingTimesResult)
        {
            // The requested count starts from the previously set value, not from zero, so Max or
            // typing overwrites it.
            RequestingDownloadTimes = writingTimesResult.SetWriteTimes;
            AvailableDownloadTimes = writingTimesResult.DownloadTimeResult.AvailableDownloadTimes;
            AlreadyDownloadedTimes = writingTimesResult.DownloadTimeResult.AlreadyDownloadTimes;
            RemainingDownloadTimes = writingTimesResult.DownloadTimeResult.RemainingDownloadTimes;
            AlreadyProgrammedTimes = writingTimesResult.DownloadTimeResult.AlreadyProgrammedTimes;
            RemainingProgrammedTimes = writingTimesResult.DownloadTimeResult.RemainingProgrammedTimes;
            TotalRemainingTimes = writingTimesResult.DownloadTimeResult.TotalRemainingTimes;
            // Formatting with InvariantInfo keeps '/' as the separator whatever the user's culture
            // would use.
            LastReturnTime = writingTimesResult.LastReturnTime.ToString("yyyy/MM/dd", DateTimeFormatInfo.InvariantInfo);
            // CanInputTimes is only ever set to true here. With zero or a negative remaining count
            // it keeps its default of false.
            if (RemainingDownloadTimes > 0)
            {
                CanInputTimes = true;
            }
        }

        public bool IsLicense
        {
            get
            {
                return _isLicense;
            }

            set
            {
                // Every setter in this class except DialogResult returns early on an unchanged
                // value, so bindings are notified only on real changes.
                if (_isLicense == value)
                {
                    return;
                }

                _isLicense = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to show the results times.
        /// </summary>
        public bool ShowResultTimes
        {
            get
            {
                return _showResultTimes;
            }

            set
            {
                if (_showResultTimes == value)
                {
                    return;
                }

                _showResultTimes = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the dialog display type.
        /// </summary>
        public WritingTimeDisplayType WritingTimeDisplayType
        {
            get
            {
                return _writingTimeDisplayType;
            }

            set
            {
                if (_writingTimeDisplayType == value)
                {
                    return;
                }

                _writingTimeDisplayType = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the downloading writing times value.
        /// </summary>
        public int RequestingDownloadTimes
        {
            get
            {
                return _requestingDownloadTimes;
            }

            set
            {
                if (_requestingDownloadTimes == value)
                {
                    return;
                }

                _requestingDownloadTimes = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Gets or sets the allow downloading writing times value of server.
        /// </summary>
        public int AvailableDownloadTimes
        {
            get
            {
                return _availableDownloadTimes;
            }

            set
            {
                if (_availableDownloadTimes == value)
                {
                    return;
                }

                _availableDownloadTimes = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the already downloaded writing times value.
        /// </summary>
        public int AlreadyDownloadedTimes
        {
            get
            {
                return _alreadyDownloadedTimes;
            }

            set
            {
                if (_alreadyDownloadedTimes == value)
                {
                    return;
                }

                _alreadyDownloadedTimes = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Gets or sets the remaining writing times value.
        /// </summary>
        public int RemainingDownloadTimes
        {
            get
            {
                return _remainingDownloadTimes;
            }

            set
            {
                if (_remainingDownloadTimes == value)
                {
                    return;
                }

                _remainingDownloadTimes = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the has been programmed writing times value.
        /// </summary>
        public int AlreadyProgrammedTimes
        {
            get
            {
                return _alreadyProgrammedTimes;
            }

            set
            {
                if (_alreadyProgrammedTimes == value)
                {
                    return;
                }

                _alreadyProgrammedTimes = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the remaining programmed writing times value.
        /// </summary>
        public int RemainingProgrammedTimes
        {
            get
            {
                return _remainingProgrammedTimes;
            }

            set
            {
                if (_remainingProgrammedTimes == value)
                {
                    return;
                }

                _remainingProgrammedTimes = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the total remaining writing times value.
        /// </summary>
        public int TotalRemainingTimes
        {
            get
            {
                return _totalRemainingTimes;
            }

            set
            {
                if (_totalRemainingTimes == value)
                {
                    return;
                }

                _totalRemainingTimes = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the last recall time value.
        /// </summary>
        public string LastReturnTime
        {
            get
            {
                return _lastReturnTime;
            }

            set
            {
                if (_lastReturnTime == value)
                {
                    return;
                }

                _lastReturnTime = value;
                RaisePropertyChanged();
            }
        }
        /// <summary> 
        /// Gets or sets indicating whether or not can input times.
        /// </summary>
        public bool CanInputTimes
        {
            get
            {
                return _canInputTimes;
            }
            set
            {
                if (_canInputTimes == value)
                {
                    return;
                }
                _canInputTimes = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// There is no equality guard here, so assigning the same value again still raises
        /// PropertyChanged.
        /// </summary>
        public bool? DialogResult
        {
            get
            {
                return _dialogResult;
            }

            set
            {
                _dialogResult = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets the command that sets the requested times to the largest allowed value.
        /// </summary>
        public RelayCommand MaxCommand
        {
            get
            {
                // Each command is created on first get and then cached, so every binding receives
                // the same instance.
                return _maxCommand?? (_maxCommand = new RelayCommand(ExecuteMaxCommand));
            }
        }

        private void ExecuteMaxCommand()
        {
            if (IsLicense)
            {
                // Takes the smaller of the remaining count and the cap. For example, 800 remaining
                // gives 800, and 15000 remaining gives 10000.
                RequestingDownloadTimes = RemainingDownloadTimes <= LicenseMaxTimes ? RemainingDownloadTimes : LicenseMaxTimes;
            }
            else
            {
                // Without a license there is no cap, and a zero or negative remaining count is
                // copied as is.
                RequestingDownloadTimes = RemainingDownloadTimes;
            }
        }
        /// <summary>
        /// Gets the command that rejects non-numeric text input.
        /// </summary>
        public RelayCommand<TextCompositionEventArgs> PreviewTextInputCommand
        {
            get
            {
                return _textParsingCommand?? (_textParsingCommand = new RelayCommand<TextCompositionEventArgs>(ExecuteTextParsing));
            }
        }

        /// <summary>
        /// Bound to PreviewTextInput: setting Handled to true stops the typed text from reaching
        /// the box. The pattern accepts only digits and underscores, so "7" goes through and "a" or
        /// "-" is blocked. Because of the '*', empty text also matches and is let through.
        /// </summary>
        private void ExecuteTextParsing(TextCompositionEventArgs e)
        {
            // Regular Expression to parse text input
            Regex regex = new Regex("^[0-9_]*$");

            //text that is being input (e.Text),that's not recognized by the parsing
            e.Handled = !regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Gets the command that exits the dialog and returns the value selected by the user.
        /// </summary>
        public RelayCommand OkCommand
        {
            get
            {
                return _oKCommand?? (_oKCommand = new RelayCommand(ExecuteOkCommand));
            }
        }

        private void ExecuteOkCommand()
        {
            // Only the asking mode validates. DownloadedResult and RecalledResult fall straight
            // through to accept.
            if (WritingTimeDisplayType == WritingTimeDisplayType.AskWritingTimes)
            {
                // When nothing remains, the dialog is declined silently, with no message.
                if (RemainingDownloadTimes <= 0)
                {
                    DialogResult = false;
                    return ;
                }

                // The license cap is checked before the range check. With 20000 remaining, a
                // request of 12000 shows E0007 even though it would fit the range.
                if (IsLicense &&RequestingDownloadTimes > LicenseMaxTimes)
                {
                    MessageBox.Show(MessageFactory.GetMessage("E0007"), _caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (RemainingDownloadTimes > 0)
                {
                    // The request must lie between 1 and the remaining count. With 300 remaining,
                    // 0 or 301 shows E0008, and DialogResult stays unchanged so the dialog stays
                    // open.
                    if (RequestingDownloadTimes <= 0 || RequestingDownloadTimes > RemainingDownloadTimes)
                    {
                        MessageBox.Show(MessageFactory.GetMessage("E0008"), _caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
            }

            DialogResult = true;
        }

        /// <summary>
        /// Gets the command that shows the download times details.
        /// </summary>
        public ICommand DetailsCommand
        {
            get
            {
                return _detailsCommand ?? (_detailsCommand = new RelayCommand<Window>(ExecuteDetailsCommand));
            }
        }

        private void ExecuteDetailsCommand(Window window)
        {
            // The passed window must not be null, since its Icon is read. The connecting window is
            // owned by it and centered on it.
            var internet = new InternetConnecting(true) { Owner = window, Icon = window.Icon, WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner };

            var backgroundWorker = new BackgroundWorker();
            // Runs on a worker thread. On any exception it shows E0001 from that thread and leaves
            // Result unset, which the completion handler reads as null.
            backgroundWorker.DoWork += (sender, args) =>
           {
               try
               {
                   var result = WebService.GetDownloadTimeDetailsResult(_writingTimesResult.DownloadTimeResult.FileId, false);
                   var newViewModel = new DownloadTimesDetailViewModel(_writingTimesResult.DownloadTimeResult, result) { IsLicense = IsLicense };
                   args.Result = newViewModel;
               }
               catch (Exception)
               {
                   MessageBox.Show(MessageFactory.GetMessage("E0001"), _caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
               }
           };
            // For a worker started from the UI thread, this handler runs back on that thread,
            // where it can close the window and open the next dialog.
            backgroundWorker.RunWorkerCompleted += (sender, args) =>
            {
                // Closing the connecting window ends the blocking ShowDialog call made below,
                // before the detail dialog opens.
                internet.Close();
                // If the fetch failed, Result is null, the cast yields null, and no detail dialog
                // appears.
                var newViewModel = (DownloadTimesDetailViewModel)args.Result;
                if (newViewModel != null)
                {
                    DialogService.ShowDialog<DownloadTimesDetailView>(this, newViewModel, true);
                }
            };
            // The work must be started before ShowDialog, because ShowDialog blocks until the
            // completion handler closes the window.
            backgroundWorker.RunWorkerAsync();
            internet.ShowDialog();
        }
        
    }

    
}
