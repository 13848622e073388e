/*
 * Backs one SPI port panel. Every property is a stored value whose setter raises PropertyChanged
 * only when the value changes. SpiFunction also calls SpiFunctionChangedAction after the view has
 * been notified, so the owner can rework the panel when the function changes. The visibilities,
 * quad support and the SPI enable flag start with everything shown except the engineer choices,
 * and the owner changes them as needed. Enum fields start at their zero value until the owner sets
 * them.
 */
using System.Windows;
using GalaSoft.MvvmLight;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel
{
    /// <summary>
    /// An SPI port panel: its use (SPI or GPIO) and I/O mode, or, on the chips with an SPI
    /// interface for voice data, its enable, clock source, supply and play mode.
    /// SpiFunctionChangedAction runs after each real change of SpiFunction.
    /// </summary>
    public class SpiOptionViewModel : ViewModelBase
    {
        /// <summary>
        /// The panel's title, which stays null until it is set.
        /// </summary>
        private string _headerText;
        private SpiFunctions _spiFunction;
        private SpiIoMode _ioMode;
        /// <summary>
        /// True by default, so the quad choice is offered unless the owner turns it off.
        /// </summary>
        private bool _supportQuadMode = true;
        private OptionSwitch _spiEnable;
        /// <summary>
        /// Starts true, which lets the user change SpiEnable until the owner locks it.
        /// </summary>
        private bool _isSpiEnable = true;
        private SystemClock _systemClock;
        private OptionSwitch _spiSupplyVdd;
        private OptionSwitch _spiPlayMode;
        private Visibility _controlVisibility = Visibility.Visible;
        /// <summary>
        /// Collapsed by default, so the engineer-only choices stay hidden until the owner shows
        /// them.
        /// </summary>
        private Visibility _engineerOptionVisibility = Visibility.Collapsed;

        public string HeaderText
        {
            get { return _headerText; }
            set
            {
                if (_headerText == value) return;
                _headerText = value;
                RaisePropertyChanged(nameof(HeaderText));
            }
        }

        public SpiFunctions SpiFunction
        {
            get { return _spiFunction; }
            set
            {
                // A repeated value returns here, before both the notification and the callback.
                if (_spiFunction == value) return;
                _spiFunction = value;
                RaisePropertyChanged(nameof(SpiFunction));
                // Runs after RaisePropertyChanged, so bound views already hold the new function
                // when the owner's handler runs; if no handler is set, nothing more happens.
                SpiFunctionChangedAction?.Invoke();
            }
        }

        public SpiIoMode IoMode
        {
            get { return _ioMode; }
            set
            {
                // Equal modes raise nothing.
                if (_ioMode == value) return;
                _ioMode = value;
                RaisePropertyChanged(nameof(IoMode));
            }
        }

        /// <summary>
        /// Whether the view offers the quad choice of IoMode.
        /// </summary>
        public bool SupportQuadMode
        {
            get { return _supportQuadMode; }
            set
            {
                if (_supportQuadMode == value) return;
                _supportQuadMode = value;
                RaisePropertyChanged(nameof(SupportQuadMode));
            }
        }

        public OptionSwitch SpiEnable
        {
            get { return _spiEnable; }
            set
            {
                // OptionSwitch values are compared with ==, so an unchanged switch raises nothing.
                if (_spiEnable == value) return;
                _spiEnable = value;
                RaisePropertyChanged(nameof(SpiEnable));
            }
        }

        /// <summary>
        /// Whether the SPI enable choice can be changed on this chip.
        /// </summary>
        public bool IsSpiEnable
        {
            get { return _isSpiEnable; }
            set
            {
                if (_isSpiEnable == value) return;
                _isSpiEnable = value;
                RaisePropertyChanged(nameof(IsSpiEnable));
            }
        }

        /// <summary>
        /// The clock the SPI interface runs from.
        /// </summary>
        public SystemClock SystemClock
        {
            get { return _systemClock; }
            set
            {
                // Uses the same guard; the notification reaches only bindings of SystemClock.
                if (_systemClock == value) return;
                _systemClock = value;
                RaisePropertyChanged(nameof(SystemClock));
            }
        }

        public OptionSwitch SpiSupplyVdd
        {
            get { return _spiSupplyVdd; }
            set
            {
                if (_spiSupplyVdd == value) return;
                _spiSupplyVdd = value;
                RaisePropertyChanged(nameof(SpiSupplyVdd));
            }
        }

        public OptionSwitch SpiPlayMode
        {
            get { return _spiPlayMode; }
            set
            {
                if (_spiPlayMode == value) return;
                _spiPlayMode = value;
                RaisePropertyChanged(nameof(SpiPlayMode));
            }
        }

        public Visibility ControlVisibility
        {
            get { return _controlVisibility; }
            set
            {
                // Hiding the controls is up to the owner; this setter only stores the value and
                // notifies.
                if (_controlVisibility == value) return;
                _controlVisibility = value;
                RaisePropertyChanged(nameof(ControlVisibility));
            }
        }

        /// <summary>
        /// Shows the choices only engineers may change.
        /// </summary>
        public Visibility EngineerOptionVisibility
        {
            get { return _engineerOptionVisibility; }
            set
            {
                if (_engineerOptionVisibility == value) return;
                _engineerOptionVisibility = value;
                RaisePropertyChanged(nameof(EngineerOptionVisibility));
            }
        }

        /// <summary>
        /// This is a single delegate, so assigning it replaces the earlier handler rather than
        /// adding one.
        /// </summary>
        public System.Action SpiFunctionChangedAction { get; set; }
    }
}
