/*
 * Keeps the ordered list of audio option rows and the commands that edit it. Add deselects every
 * row, appends a new row labelled with its 1-based position and makes it SelectedItem. Delete
 * removes every row whose IsSelected is true, renumbers the rest and selects the last one. New
 * rows take their availability flags from MIC and EnabledSoundLocation, so those must be set
 * before rows are added.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.QCode.Wpf.ViewModel.Option.RAMUsage
{
    class RAMUsageViewModel : ObservableCollection<AudioOptionViewModel>
    {
        private AudioOptionViewModel _SelectedItem;
        /// <summary>
        /// Builds a new list on each read. This lets Delete remove items from the collection while
        /// iterating the result.
        /// </summary>
        public IList<AudioOptionViewModel> SelectedItems
        {
            get
            {
                List<AudioOptionViewModel> results = new List<AudioOptionViewModel>();
                foreach (var item in this)
                {
                    if (item.IsSelected)
                    {
                        results.Add(item);
                    }
                }
                return results;
            }
        }
        public bool MIC { get; set; }
        public bool EnabledSoundLocation { get; set; }
        /// <summary>
        /// Label is Count + 1 before insertion, so the fourth row gets "4". This matches the
        /// position only because Add appends at the end.
        /// </summary>
        public AudioOptionViewModel CreateOption()
        {
            return new AudioOptionViewModel()
            {
                Label = (this.Count + 1).ToString(),
                EnabledRealTimePlay = this.MIC,
                EnabledRecord = this.MIC,
                EnabledVoiceTagTrain = this.MIC,
                EnabledWaveID = this.MIC,
                SoundLocalizationEnabled = this.EnabledSoundLocation,

            };

        }
        public AudioOptionViewModel SelectedItem
        {
            get
            {
                return _SelectedItem;
            }
            set
            {
                if (_SelectedItem != value)
                {
                    _SelectedItem = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("SelectedItem"));
                }
            }
        }
        public String Message
        {
            get { return MessageService.GetMessage(80); }
        }
        private ICommand _addCommand;
        public ICommand AddCommand
        {
            get
            {
                // Created on first read and cached, so every caller gets the same command
                // instance.
                return _addCommand
                    ?? (_addCommand = new RelayCommand(Add, false));
            }
        }
        public void Add()
        {
            foreach(var item in this)
            {
                // IsSelected is cleared on every row but not set on the new one, so SelectedItem
                // and the IsSelected marks can differ after adding.
                item.IsSelected = false;
            }
            var option = CreateOption();
            this.Add(option);
            this.SelectedItem = option;
        }
        private ICommand _deleteCommand;
        public ICommand DeleteCommand
        {
            get
            {
                return _deleteCommand
                    ?? (_deleteCommand = new RelayCommand(Delete, CanDelete, false));
            }
        }
        private Boolean CanDelete()
        {
            return SelectedItems.Count > 0;
        }
        private void Delete()
        {
            foreach(var item in this.SelectedItems)
            {
                this.Remove(item);
            }
            // Renumbers from 1 after removal. For example, deleting row 2 of 4 leaves labels 1, 2
            // and 3, and the row labelled 3 becomes SelectedItem.
            for(int i = 0; i < this.Count; i++)
            {
                this[i].Label = (i + 1).ToString();
                if(i==this.Count- 1)
                {
                    this.SelectedItem = this[i];
                }
            }
        }
        private ICommand _OKCommand;
        public ICommand OKCommand
        {
            get
            {
                return _OKCommand
                    ?? (_OKCommand = new RelayCommand<Window>(
                        w =>
                        {
                            w.DialogResult = true;
                        }, false));
            }
        }
    }
}
