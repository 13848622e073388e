/*
 * Edits IR options with the VALRATRA IR dialog and writes them through IROption_Codegen. Run seeds
 * an IRViewModel from the saved options, picks starting TX and RX pins, shows the dialog and on OK
 * fills the codegen. The RX pin reaches the codegen whenever receiving is enabled, but a TX pin
 * does so only for two chip families. The default RX pin is chosen from the chip series on first
 * use and cached.
 */
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Command.IROption.Codegen;
using Quaneno.QCode.Wpf.View.Option.IR;
using Quaneno.QCode.Wpf.ViewModel.Option.IR;
using System.Linq;

namespace Quaneno.QCode.Wpf.Command
{
    class NY5IrOptionCommand : SectionCommand
    {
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
           
            // vm.Initialize receives the saved TX and RX options only after the pin lists and
            // starting pins are set.
            vm.Initialize(CurrentProject.Options.IR.TX, CurrentProject.Options.IR.RX);

            if (vm.Enabled && vm.IRBit == 0) vm.IRBit = 4;
            if (!ShowDialog<IRWindow_VALRATRA>(vm)) return;
            new VariableAssignStatementContent("test", vm.TX?.ToString("F"),true);
            // TX is written only for the VALRATRA6B42 and VALRATRA6B52 families and only when transmit is
            // enabled; everywhere else TX is null.
            var enableTX = (CurrentProject.CurrentChip.Family == ChipFamily.VALRATRA6B42 || CurrentProject.CurrentChip.Family == ChipFamily.VALRATRA6B52) && vm.TXEnabled;

            var codegen = new IROption_Codegen();
            if (vm.Enabled)
            {
                codegen.RX_Mode = vm.RXEnabled;
                codegen.TX_Mode = vm.TXEnabled;
                codegen.RX =  vm.RXEnabled ? vm.RX : null;
                codegen.TX = enableTX? vm.TX:null;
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

            // Example for RX: the assigned RX is no longer capable, TX is P1.1 and the default is
            // P1.1, so the first RX-capable pin other than P1.1 is chosen.
            var RX = PinManager.GetPins(IOPinUsedType.IR_RX).FirstOrDefault();
            var TX = PinManager.GetPins(IOPinUsedType.IR_TX).FirstOrDefault();
            // An assigned IR TX pin is kept while still TX-capable; otherwise the first capable
            // pin is used, or null if none.
            vm.TX = vm.TXPins.Contains(TX) ? TX : vm.TXPins.FirstOrDefault();
            // The assigned RX is kept if still capable; otherwise the default RX is used unless it
            // equals TX or is not capable, and then the first capable pin other than TX. That last
            // fallback also works when vm.TX is null.
            vm.RX = vm.RXPins.Contains(RX) ? RX : DafaultRX.Equals(vm.TX)|| !vm.RXPins.Contains(DafaultRX) ? vm.RXPins.FirstOrDefault(pin => !pin.Equals(vm.TX)) : DafaultRX;
        }

        private IoPin _DafaultRX;
        /// <summary>
        /// Cached on first read, so a later chip change within this instance is not seen. Example:
        /// NY8B044_MLF20 fails the first series check, matches the second and gets P4.1; a series
        /// named in no check keeps P1.1.
        /// </summary>
        public IoPin DafaultRX
        {
            get
            {
                if (_DafaultRX == null)
                {
                    _DafaultRX = new IoPin(MicronPort.P1, 1);
                    var series = CurrentProject.CurrentChip.Series;
                    if (series == Quaneno.Core.ChipSeries.NY8B034A_TQFP
                        || series == Quaneno.Core.ChipSeries.NY8B044A_TQFP)
                        _DafaultRX = new IoPin(MicronPort.P3, 1);
                    if (series == Quaneno.Core.ChipSeries.NY8B044_MLF20
                        || series == Quaneno.Core.ChipSeries.NY8B046A_TQFP)
                        _DafaultRX = new IoPin(MicronPort.P4, 1);
                    if (series == Quaneno.Core.ChipSeries.NY8B045_MLF20
                        || series == Quaneno.Core.ChipSeries.NY8B047A_TQFP)
                        _DafaultRX = new IoPin(MicronPort.P5, 1);

                }
                return _DafaultRX;
            }
        }
    }
}
