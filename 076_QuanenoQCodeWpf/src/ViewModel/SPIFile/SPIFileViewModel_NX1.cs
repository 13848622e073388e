/*
 * Holds two separate file pickers, SPI0 and SPI1, created once together with the view model.
 */
using GalaSoft.MvvmLight;

namespace Quaneno.QCode.Wpf.ViewModel.SPIFile
{
    using Quaneno.QCode.Wpf.ViewModel.SPIFile.NX1;
 
    class SPIFileViewModel_NX1 : ViewModelBase
    {
        public FileViewModel SPI0 { get; } = new FileViewModel();
        public FileViewModel SPI1 { get; } = new FileViewModel();
    }
}
