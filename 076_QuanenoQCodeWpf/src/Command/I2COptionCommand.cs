/*
 * Edits I2C settings in a dialog filled from the project options and, on confirmation, hands the
 * chosen values to an I2C code generator that rewrites the option statements.
 */
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Command.I2C.Codegen;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Option.I2C;
using Quaneno.QCode.Wpf.ViewModel.Option.I2C;

namespace Quaneno.QCode.Wpf.Command
{
    class I2COptionCommand : SectionCommand
    {
        public override void Run()
        {
            // Port B pins 1 and 0 are passed to the view model as fixed pins, together with the
            // project's pin manager.
            var vm = new I2CViewModel(CurrentProject.IoPinManager, new IoPin(MicronPort.Port_B, 1), new IoPin(MicronPort.Port_B, 0))
            {
                Enabled = CurrentProject.Options.I2C.Enable,
                Mode = CurrentProject.Options.I2C.Mode,
                EnableAddress = CurrentProject.Options.I2C.EnableAddress,
                Address = CurrentProject.Options.I2C.DeviceAddress
            };
            if (!ShowDialog<I2CWindow>(vm, true))
            {
                return;
            }
            var codegen = new I2CCodegen()
            {
                Enabled = vm.Enabled,
                Mode = vm.Mode,
                Data = vm.Data.ToString("F"),
                Clock = vm.Clock.ToString("F")
            };
            // The device address is emitted only for a slave with addressing enabled; otherwise
            // the generator's Address is left unset.
            if (vm.IsSlave && vm.EnableAddress)
            {
                codegen.Address = vm.Address;
            }
            codegen.ReplaceOptionStatements();

        }
    }
}
