using System.Linq;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.ViewModel.Option.IR.NX1;

namespace Quaneno.QCode.Wpf.Command
{
    partial class NX1IrOptionCommand
    {
        /// <summary>
        /// Offers the pins that can take IR TX and, for each wake-up kind, IR RX; the pins the
        /// project uses stay chosen while they can, else the first candidate (for RX one that is
        /// not the TX pin).
        /// </summary>
        private void InitializePin(IRViewModel_NX1 vm) => InitializePin(PinManager, vm);

        /// <summary>
        /// Shared with IROptionCommand_NX1EF, whose dialog offers the same pins.
        /// </summary>
        internal static void InitializePin(IoPinManager pinManager, IRViewModel_NX1 vm)
        {
            vm.Pins.TXPins = pinManager.GetPinsByCapability(IOPinUsedType.IR_TX);
            vm.Pins.Normal_RX_Pins = pinManager.GetPinsByCapability(IOPinUsedType.IR_RX);
            vm.Pins.SW_LPWR_RX_Pins = pinManager.GetPinsByCapability(IOPinUsedType.IR_Wakeup_SW_RX);
            vm.Pins.HW_LPWR_RX_Pins = pinManager.GetPinsByCapability(IOPinUsedType.IR_Wakeup_HW_RX);

            var tx = pinManager.GetPins(IOPinUsedType.IR_TX).FirstOrDefault();
            var rx = pinManager.GetPins(IOPinUsedType.IR_RX, IOPinUsedType.IR_Wakeup_SW_RX, IOPinUsedType.IR_Wakeup_HW_RX).FirstOrDefault();
            vm.Pins.TX = vm.Pins.TXPins.Contains(tx) ? tx : vm.Pins.TXPins.FirstOrDefault();
            var rxPins = vm.Pins.RXPins ?? Enumerable.Empty<IoPin>();
            vm.Pins.RX = rxPins.Contains(rx) ? rx : rxPins.FirstOrDefault(pin => !pin.Equals(vm.Pins.TX));
        }
    }
}
