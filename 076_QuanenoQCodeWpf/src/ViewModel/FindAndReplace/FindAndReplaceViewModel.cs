/*
 * Backs a find-and-replace window. Search options are read from and written straight to
 * ApplicationSetting, while the two pattern texts are held locally and copied to
 * SearchAndReplaceManager only when a find or replace command runs. Before each such command,
 * SaveOptions pushes the current patterns into the manager and moves them to the front of the
 * history lists shown in the window. The three action commands share one enable check, and closing
 * the window clears the cursor override and calls the manager's Cancel. IsReplceaMode switches
 * between find-only and replace modes and decides whether the replace pattern is saved at all.
 */
using Quaneno.QCode.Wpf.Editor.SearchAndReplace;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.FindAndReplace
{
    class FindAndReplaceViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// False starts the window in find-only mode; the replace pattern is passed to the manager
        /// and recorded in history only while this is true.
        /// </summary>
        private bool _isReplceaMode = false;

        public System.Collections.ObjectModel.ObservableCollection<string> FindPatterns { get; } = new System.Collections.ObjectModel.ObservableCollection<string>();

        /// <summary>
        /// Seeded from the manager's static pattern, so a newly opened window shows whatever
        /// pattern the manager last received.
        /// </summary>
        private string _findPattern = SearchAndReplaceManager.FindPattern;

        public System.Collections.ObjectModel.ObservableCollection<string> ReplacePatterns { get; } = new System.Collections.ObjectModel.ObservableCollection<string>();

        private string _replacePattern = SearchAndReplaceManager.ReplacePattern;

        /// <summary>
        /// The history lists are filled from the patterns the search manager stores.
        /// </summary>
        public FindAndReplaceViewModel()
        {
            foreach (var item in ApplicationSetting.FindPatterns)
            {
                this.FindPatterns.Add(item);
            }

            foreach (var item in ApplicationSetting.ReplacePatterns)
            {
                this.ReplacePatterns.Add(item);
            }
        }

        public bool IsReplceaMode
        {
            get => _isReplceaMode;
            set
            {
                if(_isReplceaMode != value)
                {
                    _isReplceaMode = value;
                    this.RaisePropertyChanged(nameof(this.IsReplceaMode));
                }
            }
        }

        /// <summary>
        /// This and the two option properties below have no backing field: they read and write
        /// ApplicationSetting directly, so the value is shared with every other reader of that
        /// setting, and the change check avoids a notification when nothing changed.
        /// </summary>
        public int Direction
        {
            get => ApplicationSetting.Direction;
            set
            {
                if(ApplicationSetting.Direction != value)
                {
                    ApplicationSetting.Direction = value;
                    this.RaisePropertyChanged(nameof(this.Direction));
                }
            }
        }

        public bool MatchCase
        {
            get => ApplicationSetting.MatchCase;
            set
            {
                if(ApplicationSetting.MatchCase != value)
                {
                    ApplicationSetting.MatchCase = value;
                    this.RaisePropertyChanged(nameof(this.MatchCase));
                }
            }
        }

        public bool MatchWholeWord
        {
            get => ApplicationSetting.MatchWholeWord;
            set
            {
                if(ApplicationSetting.MatchWholeWord != value)
                {
                    ApplicationSetting.MatchWholeWord = value;
                    this.RaisePropertyChanged(nameof(this.MatchWholeWord));
                }
            }
        }


        /// <summary>
        /// Editing this only updates the local text; the manager sees the new pattern when
        /// SaveOptions runs at the start of a command.
        /// </summary>
        public string FindPattern
        {
            get => _findPattern;
            set
            {
                if(_findPattern != value)
                {
                    _findPattern = value;
                    this.RaisePropertyChanged(nameof(this.FindPattern));
                }
            }
        }


        public string ReplacePattern
        {
            get => _replacePattern;
            set
            {
                if(_replacePattern != value)
                {
                    _replacePattern = value;
                    this.RaisePropertyChanged(nameof(this.ReplacePattern));
                }
            }
        }

        private ICommand _findModeCommand = null;

        public ICommand FindModeCommand
        {
            get
            {
                if(_findModeCommand == null)
                {
                    // The false argument is MVVM Light's keepTargetAlive, so the command holds the
                    // action through a weak reference; the command is created on first read and
                    // cached in the field.
                    _findModeCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(() =>
                    {
                        this.IsReplceaMode = false;
                    }, false);
                }
                return _findModeCommand;
            }
        }

        private ICommand _replaceModeCommand = null;

        public ICommand ReplaceModeCommand
        {
            get
            {
                if(_replaceModeCommand == null)
                {
                    _replaceModeCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(() =>
                    {
                        this.IsReplceaMode = true;
                    }, false);
                }
                return _replaceModeCommand;
            }
        }


        private ICommand _findNextCommand = null;

        public ICommand FinNextCommand
        {
            get
            {
                if (_findNextCommand == null)
                {
                    // The CanFindNext check is requeried by WPF's CommandManager, so the button
                    // becomes enabled once the pattern is non-empty and the manager reports it can
                    // search; the Window parameter is ignored by the check and handed to the
                    // manager by FindNext.
                    _findNextCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand<Window>(this.FindNext,this.CanFindNext, false);
                }
                return _findNextCommand;
            }
        }

        /// <summary>
        /// Both the pattern and the manager's state must allow a search; an empty or null find
        /// pattern disables find, replace and replace all alike, since the other two commands reuse
        /// this check.
        /// </summary>
        private bool CanFindNext(Window w)
        {
            return string.IsNullOrEmpty(this.FindPattern) == false && SearchAndReplaceManager.CanFindNext;
        }

        private void FindNext(Window w)
        {
            // SaveOptions must run first so the manager searches with the text currently in the
            // box rather than its previous pattern.
            SaveOptions();
            SearchAndReplaceManager.FindNext(w);
        }

        private ICommand _replaceCommand = null;

        public ICommand ReplaceCommand
        {
            get
            {
                if (_replaceCommand == null)
                {
                    // Replace reuses the find check, so an empty replace pattern does not disable
                    // it; only the find pattern decides.
                    _replaceCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand<Window>(this.Replace, (w) => CanFindNext(w), false);
                }
                return _replaceCommand;
            }
        }

        private void Replace(Window w)
        {
            SaveOptions();
            SearchAndReplaceManager.Replace(w);
        }

        /// <summary>
        /// Copies the patterns into the manager and records them in history; in find-only mode the
        /// replace pattern is skipped, so text left in the replace box does not overwrite the
        /// manager's replacement text.
        /// </summary>
        private void SaveOptions()
        {
            SearchAndReplaceManager.FindPattern = this.FindPattern;
            this.JoinToPatterns(this.FindPatterns, this.FindPattern);

            if (this.IsReplceaMode)
            {
                SearchAndReplaceManager.ReplacePattern = this.ReplacePattern;
                this.JoinToPatterns(this.ReplacePatterns, this.ReplacePattern);
            }
        }

        /// <summary>
        /// Keeps a most-recent-first history without duplicates. With history [a, b, c], joining c
        /// moves it to give [c, a, b]; joining a leaves the list as it is; joining d inserts it to
        /// give [d, a, b, c]. The list is never trimmed here.
        /// </summary>
        private void JoinToPatterns<T>(System.Collections.ObjectModel.ObservableCollection<T> collection,T item)
        {
            if (collection.Contains(item))
            {
                var index = collection.IndexOf(item);
                if (index != 0)
                {
                    collection.Move(index, 0);
                }
            }
            else
            {
                collection.Insert(0, item);
            }
        }

        private ICommand _replaceAllCommand = null;

        public ICommand ReplaceAllCommand
        {
            get
            {
                if(_replaceAllCommand == null)
                {
                    _replaceAllCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand<Window>(this.ReplaceAll, (w) => CanFindNext(w), false);
                }
                return _replaceAllCommand;
            }
        }

        private void ReplaceAll(Window w)
        {
            SaveOptions();
            SearchAndReplaceManager.ReplaceAll(w);
        }

        private ICommand _ClosingCommand = null;

        public ICommand ClosingCommand
        {
            get
            {
                if(_ClosingCommand == null)
                {
                    // Bound to the window's closing event; the event arguments are not used, so
                    // closing is never cancelled here.
                    _ClosingCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand<CancelEventArgs>(Closing, false);
                }
                return _ClosingCommand;
            }
        }

        private void Closing(CancelEventArgs e)
        {
            // Clears any application-wide cursor override so it does not outlive the window, then
            // asks the manager to cancel.
            Mouse.OverrideCursor = null;
            SearchAndReplaceManager.Cancel();
        }
    }
}
