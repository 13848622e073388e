/*
 * Opens the serial control dialog for the current project, seeded from its saved serial settings,
 * and writes the user's choice back as four Serial_RX option statements. The mode flags choose the
 * dialog's starting mode, and the chosen mode decides which of the four values are filled in.
 */
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Option.SerialControl;
using Quaneno.QCode.Wpf.ViewModel.Option.SerialControl;

namespace Quaneno.QCode.Wpf.Command
{
    internal partial class NY9TSerialControlCommand
    {
        /// <summary>
        /// As the serial control command of the other chips: the project's modes are flags, so
        /// the dialog opens on SPI-like when that flag is set, else on IR trigger when that one is.
        /// </summary>
        public override void Run()
        {
            var ios = CurrentProject!.IoPinManager.IoPins;
            // With no I/O pins the dialog is never opened; only message M0032 is shown.
            if (ios.Count == 0)
            {
                MessageService.Show("M0032");
                return;
            }
            var modes = CurrentProject.SerialControl.Modes;
            var vm = new SerialControlViewModel(ios)
            {
                Mode = IsMode(modes, Core.SerialControlMode.Spi) ? Core.SerialControlMode.Spi
                     : IsMode(modes, Core.SerialControlMode.Ir) ? Core.SerialControlMode.Ir
                     : Core.SerialControlMode.None,
                SpiLikeModeActiveLevel = CurrentProject.SerialControl.SpiTrigger
            };
            if (CurrentProject.SerialControl.SpiClock != null)
            {
                vm.SpiLikeModeClock = CurrentProject.SerialControl.SpiClock;
            }
            // The one saved data pin seeds both the SPI-like and the IR data choice, so switching
            // modes in the dialog keeps the pin.
            if (CurrentProject.SerialControl.SpiData != null)
            {
                vm.SpiLikeModeData = CurrentProject.SerialControl.SpiData;
                vm.IrModeData = CurrentProject.SerialControl.SpiData;
            }

            // A cancelled dialog returns before anything is written, leaving the project's
            // statements unchanged.
            if (!ShowDialog<SerialControlWindow>(vm, true))
            {
                return;
            }
            // Values of a mode not chosen stay null; with None, all four statements are passed
            // null.
            string? mode = null;
            string? clock = null;
            string? data = null;
            string? level = null;
            if (vm.Mode == Core.SerialControlMode.Spi)
            {
                mode = "SPI_Like";
                clock = vm.SpiLikeModeClock.ToString("F");
                data = vm.SpiLikeModeData.ToString("F");
                // The trigger level is set only for SPI-like; IR trigger fills in only the mode
                // and the data pin.
                level = vm.SpiLikeModeActiveLevel.ToString()!;
            }
            else if (vm.Mode == Core.SerialControlMode.Ir)
            {
                mode = "IR_Trigger";
                data = vm.IrModeData.ToString("F");
            }
            // All four statements are always passed together, so choosing a mode also replaces the
            // values left over from the other mode.
            LayoutManager.ReplaceOptionStatements(
                new VariableAssignStatementContent("Serial_RX", mode),
                new VariableAssignStatementContent("Serial_RX_Clock", clock),
                new VariableAssignStatementContent("Serial_RX_Data", data),
                new VariableAssignStatementContent("Serial_RX_ClockTrigger", level)
                );
        }
    }
}
