/*
 * Holds the state of the CSV import dialog: one selectable SignalItem per signal, a replacement
 * label for each, a timing choice and the resulting total Time. Initialize fills these from an
 * ImportCsvFileConfig and computes Time, and changing SelectedTiming recomputes it. The OK command
 * collects the selected items into CsvSignals and lets an optional IImportCsvFileVerify reject
 * them. Only if they are accepted does it close the window with DialogResult true. Cancel clears
 * CsvSignals and closes with false.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.Gui.Wpf.Dialog
{
    public class ImportCsvFileViewModel : ViewModelBase
    {
        #region 初始宣告

        /// <summary>
        /// Used only when it is nonzero and the timing selector is hidden; otherwise Time is
        /// derived from SelectedTiming.
        /// </summary>
        private int _samplesPerSecond;
        private Visibility _timingVisibility;
        private ObservableCollection<double> _timingItems;
        private double _selectedTiming;
        private double _time;
        /// <summary>
        /// Index 0 is always the "-" entry, which means no replacement. The configured labels
        /// follow from index 1.
        /// </summary>
        private ObservableCollection<string> _replaceLabels;
        /// <summary>
        /// Null until OK or Cancel runs. OK leaves the selected signals here and Cancel resets it
        /// to null.
        /// </summary>
        private List<CsvSignal> _csvSignals;
        private IImportCsvFileVerify _verify;

        #endregion



        #region 屬性

        public Visibility TimingVisibility
        {
            get { return _timingVisibility; }
            set
            {
                if (_timingVisibility == value)
                    return;
                _timingVisibility = value;
                RaisePropertyChanged(nameof(TimingVisibility));
            }
        }
        public ObservableCollection<double> TimingItems
        {
            get { return _timingItems; }
            set
            {
                if (_timingItems == value)
                    return;
                _timingItems = value;
                RaisePropertyChanged(nameof(TimingItems));
            }
        }
        public double SelectedTiming
        {
            get { return _selectedTiming; }
            set
            {
                if (_selectedTiming == value)
                    return;
                _selectedTiming = value;
                RaisePropertyChanged(nameof(SelectedTiming));
                // Time depends on the chosen timing, so each new value recomputes it.
                RefreshTime();
            }
        }
        public double Time
        {
            get { return _time; }
            set
            {
                if (_time == value)
                    return;
                _time = value;
                RaisePropertyChanged(nameof(Time));
            }
        }
        public ObservableCollection<SignalItem> SignalItems
        {
            get { return _signalItems; }
            set
            {
                if (_signalItems == value)
                    return;
                _signalItems = value;
                RaisePropertyChanged(nameof(SignalItems));
            }
        }
        public List<CsvSignal> CsvSignals
        {
            // Read by the window after the dialog closes.
            get { return _csvSignals; }
        }

        #endregion



        #region 命令

        private RelayCommand<RoutedEventArgs> _selectAllChecked;
        public RelayCommand<RoutedEventArgs> SelectAllCheckedCommand
        {
            get
            {
                // Commands are created on first access and then reused, so bindings always see the
                // same instance.
                return _selectAllChecked ?? (_selectAllChecked = new RelayCommand<RoutedEventArgs>(ExecuteSelectAllChecked));
            }
        }

        private RelayCommand<RoutedEventArgs> _selectAllUnchecked;
        public RelayCommand<RoutedEventArgs> SelectAllUncheckedCommand
        {
            get
            {
                return _selectAllUnchecked ?? (_selectAllUnchecked = new RelayCommand<RoutedEventArgs>(ExecuteSelectAllUnchecked));
            }
        }

        private RelayCommand<Window> _ok;
        public RelayCommand<Window> OkCommand
        {
            get
            {
                return _ok ?? (_ok = new RelayCommand<Window>(ExecuteOk));
            }
        }

        private RelayCommand<Window> _cancel;
        public RelayCommand<Window> CancelCommand
        {
            get
            {
                return _cancel ?? (_cancel = new RelayCommand<Window>(ExecuteCancel));
            }
        }

        #endregion



        #region 函式

        /// <summary>
        /// Initialize clears and refills this collection instead of replacing it, so views bound to
        /// SignalItems keep the same instance.
        /// </summary>
        private ObservableCollection<SignalItem> _signalItems = new ObservableCollection<SignalItem>();

        public ImportCsvFileViewModel()
        {
            // Timing defaults to 25, the first of the three choices.
            _timingItems = new ObservableCollection<double>
            {
                25,
                50,
                100
            };
            _selectedTiming = _timingItems[0];
        }



        public void Initialize(ImportCsvFileConfig config)
        {
            // Rebuilt on every call, so labels from an earlier configuration do not carry over.
            _replaceLabels = new ObservableCollection<string>()
            {
                "-"
            };
            if (config.ReplaceLabels != null)
            {
                foreach (string item in config.ReplaceLabels)
                {
                    _replaceLabels.Add(item);
                }
            }
            _signalItems.Clear();
            if (config.Signals != null)
            {
                int replaceLabelIndex = 1;
                foreach (KeyValuePair<int, List<System.Drawing.Point>> item in config.Signals)
                {
                    // Each item starts with "-", and all items share one label list, so every row
                    // offers the same choices. Keys are zero-based and Number is one-based, so key
                    // 0 becomes signal 1.
                    SignalItem signalItem = new SignalItem()
                    {
                        Number = item.Key + 1,
                        Points = item.Value,
                        ReplaceLabels = _replaceLabels,
                        ReplaceLabel = _replaceLabels[0]
                    };
                    // Labels are handed out in order. With labels A and B and three signals, the
                    // signals get A, B and then "-" once the list runs out.
                    if (config.ApplyReplaceLabel)
                    {
                        if (replaceLabelIndex < _replaceLabels.Count)
                        {
                            signalItem.ReplaceLabel = _replaceLabels[replaceLabelIndex];
                            ++replaceLabelIndex;
                        }
                        else
                        {
                            signalItem.ReplaceLabel = _replaceLabels[0];
                        }
                    }
                    _signalItems.Add(signalItem);
                }
                RaisePropertyChanged(nameof(SignalItems));
            }
            // Stored as given; a null verifier lets OK close without any check.
            _verify = config.Verify;

            // RefreshTime below reads this value and _samplesPerSecond, so both are stored before
            // it runs.
            _timingVisibility = config.TimingVisibility;
            //取得SamplesPerSecond
            _samplesPerSecond = config.SamplesPerSecond;

            RefreshTime();
        }

        /// <summary>
        /// Time is the longest duration among the signals, each judged by the X of its last point.
        /// </summary>
        private void RefreshTime()
        {
            double time = 0;
            foreach (SignalItem item in _signalItems)
            {
                if (item.Points != null && item.Points.Count > 0)
                {
                    System.Drawing.Point point = item.Points[item.Points.Count - 1];
                    double itemTime = 0d;
                    // Example: last X 500 at 1000 samples per second gives 500 / 1000 * 1000 = 500
                    // milliseconds. With the timing selector visible or no rate, X 40 at timing 25
                    // gives 1000 instead.
                    if (_samplesPerSecond != 0 && _timingVisibility != Visibility.Visible)
                    {
                        itemTime = (point.X / (double)_samplesPerSecond) * 1000d;
                    }
                    else
                    {
                        itemTime = point.X * _selectedTiming;
                    }
                    if (itemTime > time)
                    {
                        time = itemTime;
                    }
                }
            }
            // Signals without points contribute nothing, so Time is 0 when no signal has points.
            _time = time;
            RaisePropertyChanged(nameof(Time));
        }

        private void ExecuteSelectAllChecked(RoutedEventArgs e)
        {
            foreach (SignalItem item in _signalItems)
            {
                item.IsSelected = true;
            }
        }
        private void ExecuteSelectAllUnchecked(RoutedEventArgs e)
        {
            foreach (SignalItem item in _signalItems)
            {
                item.IsSelected = false;
            }
        }
        private void ExecuteOk(Window window)
        {
            // A new list is built each time, so a rejected OK followed by another OK does not
            // duplicate entries.
            _csvSignals = new List<CsvSignal>();
            foreach (SignalItem item in _signalItems)
            {
                if (item.IsSelected == true)
                {
                    CsvSignal csvSignal = new CsvSignal()
                    {
                        Number = item.Number,
                        Points = item.Points
                    };
                    // A signal whose label is still "-" gets no ReplaceSignal value.
                    if (item.ReplaceLabel != "-")
                    {
                        csvSignal.ReplaceSignal = item.ReplaceLabel;
                    }
                    _csvSignals.Add(csvSignal);
                }
            }
            if (_verify != null)
            {
                // A false result keeps the dialog open, and CsvSignals still holds the list that
                // was rejected.
                if (_verify.Execute(_csvSignals) == false)
                {
                    return;
                }
            }
            // Setting DialogResult ends ShowDialog with that value. A null window leaves only
            // CsvSignals updated.
            if (window != null)
            {
                window.DialogResult = true;
                window.Close();
            }
        }
        private void ExecuteCancel(Window window)
        {
            // Clearing the list means the caller sees null, not an earlier selection, after
            // Cancel.
            _csvSignals = null;
            if (window != null)
            {
                window.DialogResult = false;
                window.Close();
            }
        }

        #endregion
    }
}
