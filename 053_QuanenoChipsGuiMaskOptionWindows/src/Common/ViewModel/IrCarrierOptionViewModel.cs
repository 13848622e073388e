/*
 * Holds the IR carrier choice, the chip's default carrier and an enable flag for the panel. The
 * IrCarrier setter raises PropertyChanged before it calls IrCarrierChanged, so the owner's handler
 * runs after bound views have been told.
 */
using GalaSoft.MvvmLight;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel
{
    /// <summary>
    /// The IR carrier panel. IrCarrierChanged runs after each real change of IrCarrier.
    /// </summary>
    public class IrCarrierOptionViewModel : ViewModelBase
    {
        private IrCarry _irCarrier;
        private IrCarry _defaultIrCarrier;
        /// <summary>
        /// Enabled until the owner disables the panel.
        /// </summary>
        private bool _isEnable = true;

        public IrCarry IrCarrier
        {
            get { return _irCarrier; }
            set
            {
                if (_irCarrier == value) return;
                _irCarrier = value;
                RaisePropertyChanged(nameof(IrCarrier));
                // The ?. makes the callback optional; setting the same carrier again returns early
                // and never calls it.
                IrCarrierChanged?.Invoke();
            }
        }

        /// <summary>
        /// The carrier the view marks as the chip's default.
        /// </summary>
        public IrCarry DefaultIrCarrier
        {
            get { return _defaultIrCarrier; }
            set
            {
                if (_defaultIrCarrier == value) return;
                _defaultIrCarrier = value;
                RaisePropertyChanged(nameof(DefaultIrCarrier));
            }
        }

        public bool IsEnable
        {
            get { return _isEnable; }
            set
            {
                if (_isEnable == value) return;
                _isEnable = value;
                RaisePropertyChanged(nameof(IsEnable));
            }
        }

        /// <summary>
        /// This is a single delegate, so assigning it replaces any earlier handler.
        /// </summary>
        public System.Action IrCarrierChanged { get; set; }
    }
}
