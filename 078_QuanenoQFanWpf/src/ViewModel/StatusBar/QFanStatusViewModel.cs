/*
 * Collects the ROM and SPI sizes from BuildService events and the total playing time from the
 * ActionService of each loaded project. On each load the sizes drop to 0, because the last build
 * belonged to the previous project, and the time is taken from the new item at once.
 */
namespace Quaneno.QFan.Wpf.ViewModel.StatusBar
{
    using GalaSoft.MvvmLight;
    using Model;
    using Service;

    /// <summary>
    /// The status bar: ROM and SPI flash used by the last build, and the playing time of all
    /// sentences of the loaded project.
    /// </summary>
    public class QFanStatusViewModel : ViewModelBase
    {
        private int _RomSize;
        private int _SpiSize;
        private double _TotalTime;

        public QFanStatusViewModel(DataService service, BuildService builder)
        {
            builder.RomSizeChanged += (size) => RomSize = size;
            builder.SpiSizeChanged += (size) => SpiSize = size;
            service.OnLoad += (DataItem item) =>
            {
                item.ActionService.TotalTimeChanged += (time) => TotalTime = time;
                // Read immediately, so the bar is right before any TotalTimeChanged event arrives.
                TotalTime = item.ActionService.TotalTime;
                RomSize = 0;
                SpiSize = 0;
            };
        }

        public int RomSize
        {
            get => _RomSize;
            set
            {
                if (_RomSize != value)
                {
                    _RomSize = value;
                    RaisePropertyChanged(nameof(RomSize));
                }
            }
        }

        public int SpiSize
        {
            get => _SpiSize;
            set
            {
                if (_SpiSize != value)
                {
                    _SpiSize = value;
                    RaisePropertyChanged(nameof(SpiSize));
                }
            }
        }

        /// <summary>
        /// In seconds.
        /// </summary>
        public double TotalTime
        {
            get => _TotalTime;
            set
            {
                if (_TotalTime != value)
                {
                    _TotalTime = value;
                    RaisePropertyChanged(nameof(TotalTime));
                }
            }
        }
    }
}
