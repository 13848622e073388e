/*
 * Edits the IR options of an NX1 project in a dialog and writes them back as script statements.
 * Run copies the saved IR settings into an IRViewModel_NX1, and the wakeup settings too when the
 * chip supports IR wakeup. It then shows IRWindow_NX1, and on OK copies the dialog's values into
 * an IROption_Codegen, whose ReplaceStatements writes them; a cancelled dialog returns before
 * anything is written.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Service.Chip;
using Quaneno.QCode.Wpf.Command.IROption.Codegen;
using Quaneno.QCode.Wpf.View.Option.IR;
using Quaneno.QCode.Wpf.ViewModel.Option.IR.NX1;
using System;

namespace Quaneno.QCode.Wpf.Command
{
    partial class NX1IrOptionCommand : SectionCommand
    {
        public override void Run()
        {
            var vm = new IRViewModel_NX1(
                CurrentProject.Options.IR.TX,
                CurrentProject.Options.IR.RX)
            {
                IRBit = CurrentProject.Options.IR.Bit,
                IRCarrier = CurrentProject.Options.IR.CarrierFreq,
                CRC = CurrentProject.Options.IR.CRC,
                IRActive = CurrentProject.Options.IR.Active,
            };
            // Both wakeup flags are passed combined in one Supports call; when it returns false
            // the saved wakeup settings are not loaded and vm.Wakeup keeps its initial values.
            vm.Wakeup.Support = CurrentProject.CurrentChip.Supports((QCodeFunction.IR_Wakeup_SW | QCodeFunction.IR_Wakeup_HW));
            if(vm.Wakeup.Support)
            {
                vm.Wakeup.Support_HW_Wakeup = false;
                vm.Wakeup.SupportTimer0 = true;
                vm.Wakeup.SupportTimer1 = true;
                vm.Wakeup.SupportTimer2 = true;

                vm.Wakeup.Enable = CurrentProject.Options.IR.Wakeup.Enable;
                vm.Wakeup.Type = CurrentProject.Options.IR.Wakeup.Type;
                vm.Wakeup.Timer = CurrentProject.Options.IR.Wakeup.Timer;


                // The saved sleep value is divided by 1000 and rounded with Math.Round, which
                // rounds halves to even: 2500 gives 2 and 3500 gives 4.
                vm.Wakeup.Sleep.Value = (int)Math.Round( CurrentProject.Options.IR.Wakeup.Sleep / 1000.0);
                vm.Wakeup.Active.Value = CurrentProject.Options.IR.Wakeup.Active;
                vm.Wakeup.Stabilization.Value = CurrentProject.Options.IR.Wakeup.Stabilization;
            }

            InitializePin(vm);
            // A zero bit count is replaced by 4 before the dialog opens, and only while IR is
            // enabled.
            if (vm.Enabled && vm.IRBit == 0) vm.IRBit = 4;
            if (!ShowDialog<IRWindow_NX1>(vm)) return;
            var codegen = new IROption_Codegen();
            if (vm.Enabled)
            {
                codegen.RX_Mode = vm.RX;
                codegen.TX_Mode = vm.TX;
                codegen.Bit = vm.IRBit;
                codegen.Carrier = vm.IRCarrier;
                codegen.Acive = vm.IRActive;
                codegen.CRC = vm.CRC;
                if (vm.Pins.Enable_TX) codegen.TX = vm.Pins.TX;
                if (vm.Pins.Enable_RX) codegen.RX = vm.Pins.RX;
                if(vm.Wakeup.Visible && vm.Wakeup.Enable)
                {
                    codegen.Wakeup = true;
                    if(vm.Wakeup.Enable_RX)
                    {
                        codegen.Wakeup_Type = "SW";
                        codegen.Wakeup_Timer = $"{vm.Wakeup.Timer}";
                        codegen.Wakeup_Pin =     vm.Pins.GND;
                        codegen.Wakeup_Sleep =   vm.Wakeup.Sleep.Value;
                        codegen.Wakeup_Stabilization = vm.Wakeup.Stabilization.Value;
                        codegen.Wakeup_Active = vm.Wakeup.Active.Value;
                    }
                }
            }
            // ReplaceStatements runs even when IR is disabled, with the codegen left at its
            // initial values.
            codegen.ReplaceStatements();
        }
    }
}
