/*
 * Edits IR options with the VALRATRA IR dialog. Run seeds an IRViewModel from the saved IR
 * options, chooses the starting TX and RX pins, shows IRWindow_VALRATRA and on OK sends the values
 * to an IROption_Codegen. The default RX pin depends on the chip series and is computed once per
 * command instance.
 */
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Command.IROption.Codegen;
using Quaneno.QCode.Wpf.View.Option.IR;
using Quaneno.QCode.Wpf.ViewModel.Option.IR;
using System;
using System.Linq;

namespace Quaneno.QCode.Wpf.Command
{
    class NY4IrOptionCommand : SectionCommand
    {
        public override void Run()
        {
            var vm = new IRViewModel
            {
                IRBit = CurrentProject.Options.IR.Bit,
                CarrierFreq = CurrentProject.Options.IR.CarrierFreq,
                IRActive = CurrentProject.Options.IR.Active,
                CRC = CurrentProject.Options.IR.CRC,
                Enabled = CurrentProject.Options.IR.Enable,
            };
            // Pin lists and the starting TX and RX are set before vm.Initialize receives the saved
            // TX and RX options.
            InitializePin(vm);


            vm.Initialize(CurrentProject.Options.IR.TX, CurrentProject.Options.IR.RX);
            if (vm.Enabled&&vm.IRBit == 0) vm.IRBit = 4;
            if (!ShowDialog<IRWindow_VALRATRA>(vm)) return;

            var codegen = new IROption_Codegen();
            if (vm.Enabled)
            {
                codegen.RX_Mode = vm.RXEnabled;
                codegen.TX_Mode = vm.TXEnabled;
                // Only the RX pin is handed to the codegen, and only when receiving is enabled;
                // TX_Mode is set but no TX pin.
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
            var TX = PinManager.GetPins(IOPinUsedType.IR_TX).FirstOrDefault();
            var RX = PinManager.GetPins(IOPinUsedType.IR_RX).FirstOrDefault();
         
            // The pin already assigned to IR TX is kept while it is still TX-capable; otherwise
            // the first capable pin is used, or null when there is none.
            vm.TX = vm.TXPins.Contains(TX) ? TX : vm.TXPins.FirstOrDefault();
            // RX order of preference: the pin already assigned to IR RX if it is still capable,
            // then the chip's default RX if it differs from TX, then the first RX-capable pin
            // other than TX. That last step also works when vm.TX is null.
            vm.RX = vm.RXPins.Contains(RX)?RX:(!DafaultRX.Equals(vm.TX) && vm.RXPins.Contains(DafaultRX))?DafaultRX:vm.RXPins.FirstOrDefault(pin => !pin.Equals(vm.TX));
        }
        private IoPin _DafaultRX;
        private IoPin DafaultRX
        {
            get
            {
                // Cached on first read and never reset here: NY5H gives P0.1, every other series
                // P1.1.
                if (_DafaultRX == null)
                    _DafaultRX = CurrentProject.CurrentChip.Series == Quaneno.Core.ChipSeries.NY5H ?
                    new IoPin(MicronPort.P0, 1) : new IoPin(MicronPort.P1, 1);
                return _DafaultRX;
            }
        }
    }
}
