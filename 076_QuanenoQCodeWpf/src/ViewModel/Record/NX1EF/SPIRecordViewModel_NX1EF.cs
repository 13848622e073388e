/*
 * Sets up the SPI recording dialog. It creates the shared SBC1 and ADPCM option objects and hands
 * them to a RecordSectionCollection, whose storage list starts with Flash and gains SPI0 and SPI1
 * when the constructor flags say they are supported. MIC is forwarded to the collection, so it
 * decides the algorithm of sections added afterwards. SkipTail, KeyboardRecordTimeout and Title
 * are plain notifying settings, and OKCommand closes the dialog only while at least one section
 * exists.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.ViewModel.Record.NX1EF
{
    class SPIRecordViewModel_NX1EF : ViewModelBase
    {
        public NX1.RecordOption_SBC1 SBC1 { get; } = new NX1.RecordOption_SBC1();
        public NX1.RecordOption_ADPCM ADPCM { get; } = new NX1.RecordOption_ADPCM();

        public SPIRecordViewModel_NX1EF(bool supportSPI0, bool supportSPI1)
        {
            // The option objects must exist before the collection, which subscribes to their
            // change events; the property initializers above run before this constructor body.
            this.Section = new RecordSectionCollection(SBC1, ADPCM) { Storages = new List<StorageType>() { StorageType.Flash } };
            if (supportSPI0) this.Section.Storages.Add(StorageType.SPI0);
            if (supportSPI1) this.Section.Storages.Add(StorageType.SPI1);
        }

        public RecordSectionCollection Section { get; }
        /// <summary>
        /// Reads and writes the collection's flag directly and raises no change notification.
        /// </summary>
        public bool MIC { get => Section.MIC; set => Section.MIC = value; }

        int _skipTail = 200;
        public int SkipTail
        {
            get { return _skipTail; }
            set
            {
                if (_skipTail != value)
                {
                    _skipTail = value;
                    RaisePropertyChanged("SkipTail");
                }
            }
        }
        int _KeyboardRecordTimeout = 20000;
        public int KeyboardRecordTimeout
        {
            get => _KeyboardRecordTimeout;
            set
            {
                if (_KeyboardRecordTimeout != value)
                {
                    _KeyboardRecordTimeout = value;
                    RaisePropertyChanged("KeyboardRecordTimeout");
                }
            }
        }
        string _Title = "Q-Code";
        public string Title
        {
            get => _Title;
            set
            {
                if (_Title != value)
                {
                    _Title = value;
                    RaisePropertyChanged("Title");
                }
            }
        }
        ICommand _OKCommand;
        public ICommand OKCommand
        {
            // The can-execute check blocks OK while the section list is empty.
            get => _OKCommand ?? (_OKCommand = new RelayCommand<Window>(
                (w) =>
                {
                    w.DialogResult = true;
                },
                (w) => this.Section.Count > 0));
        }
    }
}
