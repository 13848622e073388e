/*
 * Holds the serial control pin choices for one Mode, SPI-like clock and data or IR data, and
 * validates them through IDataErrorInfo with numbered messages from MessageService. The Mode
 * setter and both SPI pin setters raise change for both SPI pins, because the pins' errors depend
 * on Mode and on each other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.ViewModel.Option.SerialControl
{
    internal class SerialControlViewModel : ViewModelBase, IDataErrorInfo
    {
        private Core.SerialControlMode _mode;
        private IoPin? _spiLikeModeClock;
        private IoPin? _spiLikeModeData;
        private VoltageLevel _spiLikeModeActiveLevel;
        private bool _spiLikeModeActiveLevelEnabled = true;
        private IoPin? _irModeData;
        /// <summary>
        /// Clock takes the first pin, while SPI data and IR data take the second pin when there are
        /// at least two. With a single pin all three get the same pin, so in Spi mode the clock and
        /// data columns report the equal-pin message; with no pins all three stay null.
        /// </summary>
        public SerialControlViewModel(IEnumerable<IoPin> pins)
        {
            Pins = pins;
            SpiLikeModeClock = Pins.FirstOrDefault();
            SpiLikeModeData = Pins.Count() > 1 ? Pins.ElementAt(1) : Pins.FirstOrDefault();
            IrModeData = Pins.Count() > 1 ? Pins.ElementAt(1) : Pins.FirstOrDefault();
        }

        public IEnumerable<IoPin> Pins { get; }
        public Core.SerialControlMode Mode
        {
            get => _mode;
            set
            {
                if (_mode == value) return;
                _mode = value;
                RaisePropertyChanged(nameof(Mode));
                // SPI pin errors apply only in Spi mode, so a change of Mode makes the view ask
                // again for both columns.
                RaiseSpiPinsPropertyChanged();
            }
        }

        public IoPin? SpiLikeModeClock
        {
            get => _spiLikeModeClock;
            set
            {
                if (ReferenceEquals(_spiLikeModeClock, value)) return;
                _spiLikeModeClock = value;
                RaiseSpiPinsPropertyChanged();
            }
        }

        public IoPin? SpiLikeModeData
        {
            get => _spiLikeModeData;
            set
            {
                if (ReferenceEquals(_spiLikeModeData, value)) return;
                _spiLikeModeData = value;
                RaiseSpiPinsPropertyChanged();
            }
        }

        public bool SpiLikeModeActiveLevelEnabled
        {
            get => _spiLikeModeActiveLevelEnabled;
            set
            {
                if (_spiLikeModeActiveLevelEnabled == value) return;
                _spiLikeModeActiveLevelEnabled = value;
                RaisePropertyChanged(nameof(SpiLikeModeActiveLevelEnabled));
            }
        }

        public VoltageLevel SpiLikeModeActiveLevel
        {
            get => _spiLikeModeActiveLevel;
            set
            {
                if (_spiLikeModeActiveLevel == value) return;
                _spiLikeModeActiveLevel = value;
                RaisePropertyChanged(nameof(SpiLikeModeActiveLevel));
            }
        }

        public IoPin? IrModeData
        {
            get => _irModeData;
            set
            {
                if (ReferenceEquals(_irModeData, value)) return;
                _irModeData = value;
                // IR data is checked on its own, so only this column is refreshed.
                RaisePropertyChanged(nameof(IrModeData));
            }
        }
        private void RaiseSpiPinsPropertyChanged()
        {
            RaisePropertyChanged(nameof(SpiLikeModeClock));
            RaisePropertyChanged(nameof(SpiLikeModeData));
        }

        public string this[string columnName]
        {
            get
            {
                // IrModeData only has to be non-null, whatever the Mode; a null pin gets message
                // 98.
                if (columnName == nameof(IrModeData))
                {
                    if (IrModeData is not null) return string.Empty;
                    return MessageService.GetMessage(98);
                }
                else if (columnName == nameof(SpiLikeModeClock) || columnName == nameof(SpiLikeModeData))
                {
                    // SPI checks run only in Spi mode and only once both pins are set: equal pins
                    // give message 96, and otherwise pins on different ports give message 97.
                    if (Mode != Core.SerialControlMode.Spi) return string.Empty;
                    if (SpiLikeModeClock is null || SpiLikeModeData is null) return string.Empty;
                    if (SpiLikeModeClock!.Equals(SpiLikeModeData)) return MessageService.GetMessage(96);
                    if (SpiLikeModeClock!.Port != SpiLikeModeData!.Port) return MessageService.GetMessage(97);
                }
                // Other column names, and SPI pins that pass the checks, report no error.
                return string.Empty;
            }
        }

        public string Error => string.Empty;
    }
}
