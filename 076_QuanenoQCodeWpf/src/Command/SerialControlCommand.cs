/*
 * Edits the serial receive settings: the mode, the IO pins used for clock and data, and the clock
 * trigger level when the chip supports it. After the dialog, the chosen mode decides which option
 * assignments get values. All four assignments are always passed to the option editor, and the
 * unused ones are passed as null.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Core.Service.Chip;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.ViewModel.Option.SerialControl;
using Quaneno.QCode.Wpf.View.Option.SerialControl;

namespace Quaneno.QCode.Wpf.Command
{
    internal class SerialControlCommand : SectionCommand
    {
        public override void Run()
        {
            var ios = CurrentProject!.IoPinManager.IoPins;
            // With no IO pins there is nothing to choose, so message M0032 is shown and no dialog
            // opens.
            if (ios.Count == 0)
            {
                MessageService.Show("M0032");
                return;
            }
            var vm = new SerialControlViewModel(ios)
            {
                Mode = CurrentProject.SerialControl.Modes,
                SpiLikeModeActiveLevelEnabled = CurrentProject.CurrentChip!.Supports(QCodeFunction.SPILIKEMODE_FUNCTION),
                SpiLikeModeActiveLevel = CurrentProject.SerialControl.SpiTrigger
            };
            if (CurrentProject.SerialControl.SpiClock != null)
            {
                vm.SpiLikeModeClock = CurrentProject.SerialControl.SpiClock;
            }
            if (CurrentProject.SerialControl.SpiData != null)
            {
                vm.SpiLikeModeData = CurrentProject.SerialControl.SpiData;
                // The project keeps one data pin, and it fills both the SPI-like and the IR data
                // fields.
                vm.IrModeData = CurrentProject.SerialControl.SpiData;
            }

            if (!ShowDialog<SerialControlWindow>(vm, true))
            {
                return;
            }
            string? mode = null;
            string? clock = null;
            string? data = null;
            string? level = null;

            // Mode is compared for equality, so a value with both flags set, or with neither,
            // leaves all four values null.
            if (vm.Mode == Core.SerialControlMode.Spi)
            {
                mode = "SPI_Like";
                clock = vm.SpiLikeModeClock.ToString("F");
                data = vm.SpiLikeModeData.ToString("F");
                level = vm.SpiLikeModeActiveLevel.ToString()!;
            }else if(vm.Mode == Core.SerialControlMode.Ir)
            {
                mode = "IR_Trigger";
                data = vm.IrModeData.ToString("F");
            }
            LayoutManager.ReplaceOptionStatements(
                new VariableAssignStatementContent("Serial_RX", mode),
                new VariableAssignStatementContent("Serial_RX_Clock", clock),
                new VariableAssignStatementContent("Serial_RX_Data", data),
                new VariableAssignStatementContent("Serial_RX_ClockTrigger", level)
                );
        }

    }
}
