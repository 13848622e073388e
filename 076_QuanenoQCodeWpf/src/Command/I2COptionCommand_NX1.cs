/*
 * Shows the I2C option dialog for NX1 chips and turns the confirmed settings into I2C option
 * statements through I2CCodegen. The view model is filled from the project's stored I2C options
 * plus fixed clock and data pin labels. Only the fields that belong to the selected master or
 * slave role are copied to the generator.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Command.I2C.Codegen;
using Quaneno.QCode.Wpf.View.Option.I2C;
using Quaneno.QCode.Wpf.ViewModel.Option.I2C;
using Quaneno.Util;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.Command
{
    class I2COptionCommand_NX1 : SectionCommand
    {
        /// <summary>
        /// Returns false for a null project and for a project whose CurrentChip is null, because
        /// the null-conditional result is null and fails the == true test.
        /// </summary>
        public override bool CanRun(IProject project)
        {
            if (project == null) return false;
            return project.CurrentChip?.Supports(Quaneno.Core.HardwareFunction.I2C) == true;
        }

        public override void Run()
        {
            // Port 0, pin 13 is the clock and pin 12 is the data line; both are only shown to the
            // user as text in the dialog.
            var clockPin = new IoPin(0, 13);
            var dataPin = new IoPin(0, 12);

            var viewModel = new I2CViewModel_NX1()
            {
                BitList = new List<AddressMode>()
                {
                    AddressMode.Bit7,
                    AddressMode.Bit10
                },
                SpeedList = new List<SpeedMode>()
                {
                    SpeedMode.Fastest,
                    SpeedMode.Fast,
                    SpeedMode.Slow
                },
                DataPin = dataPin.ToString(),
                ClockPin = clockPin.ToString(),
                Enabled = CurrentProject.Options.I2C.Enable,
                Mode = CurrentProject.Options.I2C.Mode,
                Speed = CurrentProject.Options.I2C.Speed,
                Timeout = CurrentProject.Options.I2C.TimeOut,
                Address = CurrentProject.Options.I2C.DeviceAddress,
                Bit = CurrentProject.Options.I2C.AddressMode
            };

            // A cancelled dialog leaves the source untouched.
            if (!ShowDialog<I2CWindow_NX1>(viewModel))
            {
                return;
            }

            var codegen = new I2CCodegen()
            {
                Enabled = viewModel.Enabled,
                Mode = viewModel.Mode,
                Speed = viewModel.Speed.GetDescription()
            };

            // Timeout is copied only in master mode, and address and bit width only in slave mode.
            // Fields for the other role keep whatever values the generator has by default.
            if (viewModel.IsMaster)
            {
                codegen.TimeOut = viewModel.Timeout;
            }

            if (viewModel.IsSlave)
            {
                codegen.Address = viewModel.Address;
                // The address mode enum is passed on as its integer value.
                codegen.AddressBit = (int)viewModel.Bit;
            }

            codegen.ReplaceOptionStatements();
        }
    }
}
