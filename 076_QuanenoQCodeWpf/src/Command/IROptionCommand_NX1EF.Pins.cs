using Quaneno.QCode.Wpf.ViewModel.Option.IR.NX1;

namespace Quaneno.QCode.Wpf.Command
{
    internal partial class IROptionCommand_NX1EF
    {
        /// <summary>
        /// Offers the pins that can take IR TX and, for each wake-up kind, IR RX; the pins the
        /// project uses stay chosen while they can, else the first candidate (for RX one that is
        /// not the TX pin).
        /// </summary>
        private void InitializePin(IRViewModel_NX1 vm) => NX1IrOptionCommand.InitializePin(PinManager, vm);
    }
}
