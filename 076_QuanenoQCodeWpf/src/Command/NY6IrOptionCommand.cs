/*
 * Edits IR options with the VALRATRA IR dialog and writes them through IROption_Codegen. Run seeds
 * an IRViewModel from the saved options, picks starting TX and RX pins, shows the dialog and on OK
 * fills the codegen with the mode flags, the RX pin when receiving is enabled, bit count, carrier,
 * active level and CRC.
 */
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Command.IROption.Codegen;
using Quaneno.QCode.Wpf.View.Option.IR;
using Quaneno.QCode.Wpf.ViewModel.Option.IR;
using System.Linq;

namespace Quaneno.QCode.Wpf.Command
{
    class NY6IrOptionCommand : SectionCommand
    {
        /// <summary>
        /// Fixed at P0.1 for every chip; it is the RX fallback when the assigned RX pin is no
        /// longer capable.
        /// </summary>
        public IoPin DafaultRX { get; } = new IoPin(MicronPort.P0, 1);
        public override void Run()
        {
            var vm = new IRViewModel
            {
                IRBit = CurrentProject.Options.IR.Bit,
                CarrierFreq = CurrentProject.Options.IR.CarrierFreq,
                IRActive = CurrentProject.Options.IR.Active,
                CRC = CurrentProject.Options.IR.CRC,
            };
            InitializePin(vm);

            vm.Initialize(CurrentProject.Options.IR.TX, CurrentProject.Options.IR.RX);
            if (vm.Enabled && vm.IRBit == 0) vm.IRBit = 4;
            if (!ShowDialog<IRWindow_VALRATRA>(vm)) return;
            var codegen = new IROption_Codegen();
            if (vm.Enabled)
            {
                codegen.RX_Mode = vm.RXEnabled;
                codegen.TX_Mode = vm.TXEnabled;
                codegen.RX = vm.RXEnabled?vm.RX:null;
                codegen.Bit = vm.IRBit;
                codegen.Carrier = vm.CarrierFreq;
                codegen.Acive = vm.IRActive;
                codegen.CRC = vm.CRC;
            }
            codegen.ReplaceStatements();
        }

        private void InitializePin(IRViewModel vm)
        {
            vm.TXPins = PinManager.GetPinsByCapability(IOPinUsedType.IR_TX);
            vm.RXPins = PinManager.GetPinsByCapability(IOPinUsedType.IR_RX);

            var RX = PinManager.GetPins(IOPinUsedType.IR_RX).FirstOrDefault();
            var TX = PinManager.GetPins(IOPinUsedType.IR_TX).FirstOrDefault();
            // Example: the assigned TX is not capable and the first capable TX pin is P0.1, so TX
            // becomes P0.1; that equals the default RX, so unless the assigned RX is still
            // capable, RX falls to the first RX-capable pin other than P0.1.
            vm.TX = vm.TXPins.Contains(TX) ? TX : vm.TXPins.FirstOrDefault();
            // The assigned RX is kept if still capable; otherwise the default RX is used unless it
            // equals TX or is not capable, and then the first capable pin other than TX. That last
            // fallback also works when vm.TX is null.
            vm.RX = vm.RXPins.Contains(RX) ? RX : DafaultRX.Equals(vm.TX) || !vm.RXPins.Contains(DafaultRX) ? vm.RXPins.FirstOrDefault(pin => !pin.Equals(vm.TX)) : DafaultRX;
        }
    }
}
