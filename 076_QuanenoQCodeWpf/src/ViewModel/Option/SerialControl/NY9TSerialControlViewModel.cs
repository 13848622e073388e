/*
 * Edits serial control pin assignments for three manual modes, SPI-like, NY3 and IR, plus an
 * auto-detect mode that drives all three from three fixed pins. With AutoDetectMode on, setting
 * Pin1, Pin2 or Pin3 pushes the value into the matching mode pins and into the AutoDetectRows
 * table shown to the user. Each pin setter raises change for a whole group of pins, because the
 * IDataErrorInfo indexer checks every active pin against all other active pins, so one change can
 * add or clear errors elsewhere. Row is the observable table cell type that AutoDetectRows holds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight;
using Quaneno.Core;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.ViewModel.Option.SerialControl
{
    internal class NY9TSerialControlViewModel : ViewModelBase, IDataErrorInfo
    {
        private bool _autoDetectMode;
        private IoPin? _pin1;
        private IoPin? _pin2;
        private IoPin? _pin3;

        private bool _spiLikeModeEnabled;
        private IoPin? _spiLikeModeClock;
        private IoPin? _spiLikeModeData;
        private VoltageLevel _spiLikeModeActiveLevel;

        private bool _ny3ModeEnabled;
        private IoPin? _ny3ModeReset;
        private IoPin? _ny3ModeData;

        private bool _irModeEnabled;
        private IoPin? _irModeData;
        private VoltageLevel _irModeActiveLevel;

        public string Error { get; set; } = string.Empty;

        /// <summary>
        /// With null or empty pins the constructor returns at once, leaving Pins, AutoDetectRows
        /// and every pin null. Otherwise Pin1 to Pin3 start as port T pins 0, 1 and 2;
        /// AutoDetectMode is still false here, so their setters do not touch the mode pins.
        /// </summary>
        public NY9TSerialControlViewModel(IEnumerable<IoPin>? pins)
        {
            if (pins is null || !pins.Any()) return;
            Pins = pins;

            Pin1 = new IoPin(MicronPort.T, 0);
            Pin2 = new IoPin(MicronPort.T, 1);
            Pin3 = new IoPin(MicronPort.T, 2);

            SpiLikeModeClock = pins.FirstOrDefault();
            // Data takes the first pin that differs from Clock, so a one-pin list leaves it null;
            // Ny3ModeData below follows the same rule against Ny3ModeReset.
            SpiLikeModeData = pins.FirstOrDefault(p => !p.Equals(SpiLikeModeClock));
            Ny3ModeReset = pins.FirstOrDefault();
            Ny3ModeData = pins.FirstOrDefault(p => !p.Equals(Ny3ModeReset));
            IrModeData = pins.FirstOrDefault();

            // Each row lists what one fixed pin carries in SPI, NY3 and IR wiring. The first row's
            // Ny3 cell holds the Pin3 object itself, which Pin3's setter keeps current; the other
            // text cells are labels.
            AutoDetectRows = new List<Row>()
                             {
                                 new Row() { Pin = Pin1, Spi = "Clock", Ny3 = Pin3, Ir = "Data" },
                                 new Row() { Pin = Pin2, Spi = "/Clock", Ny3 = "Data", Ir = "VDD" },
                                 new Row() { Pin = Pin3, Spi = "Data", Ny3 = "Reset", Ir = "/Data" },
                             };
        }

        public List<Row> AutoDetectRows { get; }


        public IEnumerable<IoPin>? Pins { get; private set; }

        public bool AutoDetectMode
        {
            get => _autoDetectMode;
            set
            {
                if (_autoDetectMode == value) return;
                _autoDetectMode = value;
                // Turning auto-detect on switches off the three manual modes and copies the fixed
                // pins into them to match AutoDetectRows: Pin1 to SPI clock and IR data, Pin2 to
                // NY3 data, and Pin3 to SPI data and NY3 reset. Turning it off leaves those
                // assignments as they are.
                if (value)
                {
                    SpiLikeModeEnabled = false;
                    Ny3ModeEnabled = false;
                    IrModeEnabled = false;
                    SpiLikeModeClock = IrModeData = Pin1;
                    Ny3ModeData = Pin2;
                    SpiLikeModeData = Ny3ModeReset = Pin3;
                }

                RaisePropertyChanged(nameof(AutoDetectMode));
                RaiseAutoPinsPropertyChanged();
            }
        }

        public IoPin? Pin1
        {
            get => _pin1;
            set
            {
                if (ReferenceEquals(_pin1, value))
                    return;
                _pin1 = value;
                // In auto mode Pin1 feeds SPI clock, IR data and the first table row; outside auto
                // mode only Pin1 itself changes.
                if (AutoDetectMode)
                {
                    SpiLikeModeClock = value;
                    IrModeData = value;
                    AutoDetectRows[0].Pin = value;
                }

                RaiseAutoPinsPropertyChanged();
            }
        }

        public IoPin? Pin2
        {
            get => _pin2;
            set
            {
                if (ReferenceEquals(_pin2, value))
                    return;
                _pin2 = value;
                // In auto mode Pin2 feeds only NY3 data and the second table row.
                if (AutoDetectMode)
                {
                    Ny3ModeData = value;
                    AutoDetectRows[1].Pin = value;
                }

                RaiseAutoPinsPropertyChanged();
            }
        }

        public IoPin? Pin3
        {
            get => _pin3;
            set
            {
                if (ReferenceEquals(_pin3, value)) return;
                _pin3 = value;
                if (AutoDetectMode)
                {
                    SpiLikeModeData = value;
                    Ny3ModeReset = value;
                    AutoDetectRows[2].Pin = value;
                    // Pin3 also appears in the first row's Ny3 cell, so that cell is replaced as
                    // well.
                    AutoDetectRows[0].Ny3 = value;
                }

                RaiseAutoPinsPropertyChanged();
            }
        }

        public bool SpiLikeModeEnabled
        {
            get => _spiLikeModeEnabled;
            set
            {
                if (_spiLikeModeEnabled == value) return;
                _spiLikeModeEnabled = value;
                RaisePropertyChanged(nameof(SpiLikeModeEnabled));
                // Enabling or disabling a mode adds its pins to the duplicate check or removes
                // them, so every manual pin column is refreshed.
                RaiseOtherPinsPropertyChanged();
            }
        }

        public IoPin? SpiLikeModeClock
        {
            get => _spiLikeModeClock;
            set
            {
                if (ReferenceEquals(_spiLikeModeClock, value)) return;
                _spiLikeModeClock = value;
                RaiseOtherPinsPropertyChanged();
            }
        }

        public IoPin? SpiLikeModeData
        {
            get => _spiLikeModeData;
            set
            {
                if (ReferenceEquals(_spiLikeModeData, value)) return;
                _spiLikeModeData = value;
                RaiseOtherPinsPropertyChanged();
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

        public bool Ny3ModeEnabled
        {
            get => _ny3ModeEnabled;
            set
            {
                if (_ny3ModeEnabled == value) return;
                _ny3ModeEnabled = value;
                RaisePropertyChanged(nameof(Ny3ModeEnabled));
                RaiseOtherPinsPropertyChanged();
            }
        }

        public IoPin? Ny3ModeReset
        {
            get => _ny3ModeReset;
            set
            {
                if (ReferenceEquals(_ny3ModeReset, value)) return;
                _ny3ModeReset = value;
                RaiseOtherPinsPropertyChanged();
            }
        }

        public IoPin? Ny3ModeData
        {
            get => _ny3ModeData;
            set
            {
                if (ReferenceEquals(_ny3ModeData, value)) return;
                _ny3ModeData = value;
                RaiseOtherPinsPropertyChanged();
            }
        }

        public bool IrModeEnabled
        {
            get => _irModeEnabled;
            set
            {
                if (_irModeEnabled == value) return;
                _irModeEnabled = value;
                RaisePropertyChanged(nameof(IrModeEnabled));
                RaiseOtherPinsPropertyChanged();
            }
        }

        public IoPin? IrModeData
        {
            get => _irModeData;
            set
            {
                if (ReferenceEquals(_irModeData, value)) return;
                _irModeData = value;
                RaiseOtherPinsPropertyChanged();
            }
        }

        public VoltageLevel IrModeActiveLevel
        {
            get => _irModeActiveLevel;
            set
            {
                if (_irModeActiveLevel == value) return;
                _irModeActiveLevel = value;
                RaisePropertyChanged(nameof(IrModeActiveLevel));
            }
        }

        /// <summary>
        /// Raises all three auto pins together so each bound control reads its error from the
        /// indexer again.
        /// </summary>
        private void RaiseAutoPinsPropertyChanged()
        {
            RaisePropertyChanged(nameof(Pin1));
            RaisePropertyChanged(nameof(Pin2));
            RaisePropertyChanged(nameof(Pin3));
        }

        /// <summary>
        /// Does the same for the five manual-mode pins, whose duplicate check spans every enabled
        /// mode.
        /// </summary>
        private void RaiseOtherPinsPropertyChanged()
        {
            RaisePropertyChanged(nameof(SpiLikeModeClock));
            RaisePropertyChanged(nameof(SpiLikeModeData));
            RaisePropertyChanged(nameof(Ny3ModeReset));
            RaisePropertyChanged(nameof(Ny3ModeData));
            RaisePropertyChanged(nameof(IrModeData));
        }

        public string this[string columnName]
        {
            get
            {
                bool isAuto = false;
                // The first switch decides whether the requested column is active, and a column
                // whose mode is off reports no error. SPI clock and data must also share a port,
                // which is checked before the duplicate test.
                switch (columnName)
                {
                    case nameof(Pin1) or nameof(Pin2) or nameof(Pin3):
                        isAuto = true;
                        if (!AutoDetectMode) return string.Empty;
                        break;
                    case nameof(SpiLikeModeClock) or nameof(SpiLikeModeData):
                        if (!SpiLikeModeEnabled) return string.Empty;
                        if (SpiLikeModeClock!.Port != SpiLikeModeData!.Port)
                            return "Error: The pins should be the same port";
                        break;
                    case nameof(Ny3ModeReset) or nameof(Ny3ModeData):
                        if (!Ny3ModeEnabled) return string.Empty;
                        break;
                    case nameof(IrModeData):
                        if (!IrModeEnabled) return string.Empty;
                        break;
                }

                // Collects every pin of every active mode, auto pins included, so a pin can clash
                // across modes.
                var list = new List<IoPin>();
                if (AutoDetectMode) list.AddRange(new[] { Pin1!, Pin2!, Pin3! });
                if (SpiLikeModeEnabled) list.AddRange(new[] { SpiLikeModeClock!, SpiLikeModeData! });
                if (Ny3ModeEnabled) list.AddRange(new[] { Ny3ModeReset!, Ny3ModeData! });
                if (IrModeEnabled) list.Add(IrModeData!);

                // A column name outside these eight passes the first switch unchanged and throws
                // here.
                var pin = columnName switch
                {
                    nameof(Pin1) => Pin1,
                    nameof(Pin2) => Pin2,
                    nameof(Pin3) => Pin3,
                    nameof(SpiLikeModeClock) => SpiLikeModeClock!,
                    nameof(SpiLikeModeData) => SpiLikeModeData!,
                    nameof(Ny3ModeReset) => Ny3ModeReset!,
                    nameof(Ny3ModeData) => Ny3ModeData!,
                    nameof(IrModeData) => IrModeData!,
                    _ => throw new ArgumentOutOfRangeException(),
                };

                // Remove drops only the first occurrence equal to pin, so any copy that remains
                // means a duplicate. For example, with SPI on (clock A0, data A1) and IR on (data
                // A0), the SpiLikeModeClock column builds [A0, A1, A0], removes the first A0, and
                // the remaining A0 gives the duplicate error.
                list.Remove(pin);
                foreach (var p in list)
                {
                    if (pin.Equals(p)) return "Error: The pin is assigned more than once";
                    // Only the auto pins must share a port with every other active pin; manual
                    // columns skip this test.
                    if (isAuto && pin.Port != p.Port) return "Error: The pins should be the same port";
                }

                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Observable row for AutoDetectRows; its cells are typed object so one column can hold either
    /// an IoPin or a label string.
    /// </summary>
    internal class Row : ViewModelBase
    {
        private object? _pin;
        public object? Pin
        {
            get => _pin;
            set
            {
                // On object this compares references, so only a different instance sends a
                // notification; the Ny3 setter below works the same way.
                if (_pin == value) return;
                _pin = value;
                RaisePropertyChanged(nameof(Pin));
            }
        }

        /// <summary>
        /// Spi and Ir are plain properties with no change notification; the view model constructor
        /// sets them once, in the row initialisers.
        /// </summary>
        public object? Spi { get; set; }

        private object? _ny3;
        public object? Ny3
        {
            get => _ny3;
            set
            {
                if (_ny3 == value) return;
                _ny3 = value;
                RaisePropertyChanged(nameof(Ny3));
            }
        }

        public object? Ir { get; set; }
    }
}
