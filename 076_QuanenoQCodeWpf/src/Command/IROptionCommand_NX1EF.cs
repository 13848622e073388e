/*
 * Opens the IR settings dialog, loaded from the project's IR options and the chip's wakeup
 * support, then writes the accepted settings back as script statements through IROption_Codegen. A
 * cancelled dialog changes nothing.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Service.Chip;
using Quaneno.QCode.Wpf.Command.IROption.Codegen;
using Quaneno.QCode.Wpf.View.Option.IR;
using Quaneno.QCode.Wpf.ViewModel;
using Quaneno.QCode.Wpf.ViewModel.Option.IR;
using Quaneno.QCode.Wpf.ViewModel.Option.IR.NX1;
using System;
using System.Windows;

namespace Quaneno.QCode.Wpf.Command
{
    internal partial class IROptionCommand_NX1EF : SectionCommand
    {
        public override void Run()
        {
            IRViewModel_NX1 vm = new IRViewModel_NX1(CurrentProject.Options.IR.TX, CurrentProject.Options.IR.RX)
            {
                IRBit = CurrentProject.Options.IR.Bit,
                IRCarrier = CurrentProject.Options.IR.CarrierFreq,
                CRC = CurrentProject.Options.IR.CRC,
                IRActive = CurrentProject.Options.IR.Active,
            };
            // An enabled setup stored with bit 0 opens with 4 bits.
            if (vm.Enabled && vm.IRBit == 0)
            {
                vm.IRBit = 4;
            }
            vm.Wakeup.Support = CurrentProject.CurrentChip.Supports(QCodeFunction.IR_WAKEUP);
            // Hardware wakeup support also decides timers 0 and 1; timer 2 is never offered here.
            var support = CurrentProject.CurrentChip.Supports(QCodeFunction.IR_WAKEUP_HW);
            vm.Wakeup.Support_HW_Wakeup = support;
            vm.Wakeup.SupportTimer0 = support;
            vm.Wakeup.SupportTimer1 = support;
            vm.Wakeup.SupportTimer2 = false;

            vm.Wakeup.Enable = CurrentProject.Options.IR.Wakeup.Enable;
            vm.Wakeup.Timer = CurrentProject.Options.IR.Wakeup.Timer;
            vm.Wakeup.Type = CurrentProject.Options.IR.Wakeup.Type;
            // The stored sleep value is divided by 1000 and rounded with Math.Round's default
            // banker's rounding, so 1500 shows 2 and 2500 also shows 2.
            vm.Wakeup.Sleep.Value = (int)Math.Round(CurrentProject.Options.IR.Wakeup.Sleep / 1000.0);
            vm.Wakeup.Active.Value = CurrentProject.Options.IR.Wakeup.Active;
            vm.Wakeup.Stabilization.Value = CurrentProject.Options.IR.Wakeup.Stabilization;
            InitializePin(vm);
            if (!ShowDialog<IRWindow_NX1>(vm, true))
            {
                return;
            }
            IROption_Codegen codeGen = new IROption_Codegen();
            // When IR is disabled, the generator keeps its defaults and ReplaceStatements still
            // runs.
            if (vm.Enabled)
            {
                codeGen.RX_Mode = vm.RX;
                codeGen.TX_Mode = vm.TX;
                codeGen.Bit = vm.IRBit;
                codeGen.Carrier = vm.IRCarrier;
                codeGen.Acive = vm.IRActive;
                codeGen.CRC = vm.CRC;
                if (vm.Pins.Enable_TX)
                {
                    codeGen.TX = vm.Pins.TX;
                }
                if (vm.Pins.Enable_RX)
                {
                    codeGen.RX = vm.Pins.RX;
                }
                // Wakeup is written only when it is both shown and enabled, and its details only
                // when RX wakeup is on. Index 1 selects HW and any other index selects SW; the
                // wakeup pin comes from the GND selection.
                if (vm.Wakeup.Visible && vm.Wakeup.Enable)
                {
                    codeGen.Wakeup = true;
                    if (vm.Wakeup.Enable_RX)
                    {
                        codeGen.Wakeup_Type = vm.Wakeup.SelectedIndex_Wakeup == 1 ? "HW" : "SW";
                        codeGen.Wakeup_Timer = $"{vm.Wakeup.Timer}";
                        codeGen.Wakeup_Pin = vm.Pins.GND;
                        codeGen.Wakeup_Sleep = vm.Wakeup.Sleep.Value;
                        codeGen.Wakeup_Stabilization = vm.Wakeup.Stabilization.Value;
                        codeGen.Wakeup_Active = vm.Wakeup.Active.Value;
                    }
                }
            }
            codeGen.ReplaceStatements();
        }
    }
}
