using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QSound.Core;
using Quaneno.QSound.Gui.Dialog.DemoDialog.ViewModels;
using Quaneno.QSound.Properties;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Gui.Dialog
{
    /// <summary>
    /// Download window: the chip to make a demo for and the option panel of each chip family. A
    /// chip change is announced through OnChipChanged, and each panel shows itself for its own
    /// chips; Download runs the download of the panel that serves the chosen chip.
    /// </summary>
    internal class DownloadWindowViewModel : ViewModelBase
    {
        private int _SelectedChip = -1;

        public DownloadWindowViewModel(QSoundFile file)
        {
            File = file;
            NY3 = new OptionViewModel_NY3(this);
            NY4 = new OptionViewModel_NY4(this);
            NY5 = new OptionViewModel_NY5(this);
            IxbeZo = new OptionViewModel_IxbeZo(this);
            NY6 = new OptionViewModel_NY6(this);
            NY7AA = new OptionViewModel_NY7AA(this);
            NY7BA = new OptionViewModel_NY7BA(this);
            NX1 = new OptionViewMode_NX1(this);
            NX1EF = new OptionViewMode_NX1EF(this);
            DownloadCommand = new RelayCommand(Download, () => !DownloadService.OnDownloading);
        }

        public QSoundFile File { get; }

        public event Action<EVType> OnChipChanged;

        /// <summary>
        /// Asks the window to close: raised when a download has finished well.
        /// </summary>
        public event System.Action RequestClose;

        public IList<EVType> Chips { get; } = Enum.GetValues(typeof(EVType)).Cast<EVType>().ToList();

        public EVType Chip => Chips[SelectedChip];

        /// <summary>
        /// Index of the chip in Chips, kept in the user settings. A stored index that is no chip
        /// any more selects the first one. The change is announced even when the index stays the
        /// same, so the panels set their visibility for the first chip as well.
        /// </summary>
        public int SelectedChip
        {
            get => _SelectedChip;
            set
            {
                if (value < 0 || value >= Chips.Count)
                {
                    value = 0;
                }
                _SelectedChip = value;
                Settings.Default.DownloadIC = value;
                RaisePropertyChanged(nameof(SelectedChip));
                OnChipChanged?.Invoke(Chip);
            }
        }

        public OptionViewModel_NY3 NY3 { get; }
        public OptionViewModel_NY4 NY4 { get; }
        public OptionViewModel_NY5 NY5 { get; }
        public OptionViewModel_IxbeZo IxbeZo { get; }
        public OptionViewModel_NY6 NY6 { get; }
        public OptionViewModel_NY7AA NY7AA { get; }
        public OptionViewModel_NY7BA NY7BA { get; }
        public OptionViewMode_NX1 NX1 { get; }
        public OptionViewMode_NX1EF NX1EF { get; }

        public RelayCommand DownloadCommand { get; }

        public void Download()
        {
            switch (Chip)
            {
                case EVType.NY3CB: NY3.DownloadNY3CB(); break;
                case EVType.NY3DB: NY3.DownloadNY3DB(); break;
                case EVType.NY4: NY4.Download(); break;
                case EVType.NY5: NY5.Download(); break;
                case EVType.IxbeZo: IxbeZo.Download(); break;
                case EVType.NY6: NY6.Download(); break;
                case EVType.NY7AA: NY7AA.Download(); break;
                case EVType.NY7BAorNY7CA: NY7BA.Download(); break;
                case EVType.NX1: NX1.Download(); break;
                default: NX1EF.Download(); break;
            }
        }

        /// <summary>
        /// Listens to the download service while the window is open.
        /// </summary>
        internal void Attach()
        {
            DownloadService.OnFinished += DownloadFinished;
        }

        internal void Detach()
        {
            DownloadService.OnFinished -= DownloadFinished;
        }

        private void DownloadFinished(string message, bool succeeded)
        {
            if (succeeded)
            {
                RequestClose?.Invoke();
            }
            else
            {
                MessageService.ShowDialog(message);
            }
        }
    }
}
