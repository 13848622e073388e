/*
 * Groups the two SPI port view models of an NX1EF flash dialog so a view can bind SPI0 and SPI1,
 * and closes that dialog with a positive result through OKCommand.
 */
using GalaSoft.MvvmLight;
using System.Windows;

namespace Quaneno.QCode.Wpf.ViewModel.Option.SPIFlash.NX1EF
{
    class SPIFlashViewModel_NX1EF : ViewModelBase
    {
        private SPI0ViewModel _SPI0;
        private SPI1ViewModel _SPI1;

        public SPI0ViewModel SPI0
        {
            get { return _SPI0; }
            set
            {
                // Reference comparison: assigning the same instance again raises nothing.
                if (this._SPI0 != value)
                {
                    this._SPI0 = value;
                    this.RaisePropertyChanged(nameof(SPI0));
                }
            }
        }

        public SPI1ViewModel SPI1
        {
            get { return _SPI1; }
            set
            {
                if (this._SPI1 != value)
                {
                    this._SPI1 = value;
                    this.RaisePropertyChanged(nameof(SPI1));
                }
            }
        }

        private System.Windows.Input.ICommand _OKCommand;
        /// <summary>
        /// Built lazily on first read; setting DialogResult closes the window passed as the command
        /// parameter.
        /// </summary>
        public System.Windows.Input.ICommand OKCommand
        {
            get
            {
                if (_OKCommand == null)
                    _OKCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand<Window>((w) =>
                    {
                        w.DialogResult = true;
                    });

                return _OKCommand;
            }
        }
    }
}
