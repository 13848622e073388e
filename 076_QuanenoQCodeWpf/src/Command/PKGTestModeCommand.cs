/*
 * Opens a package test dialog only when the project has never set a test mode, meaning Enable has
 * no value. It picks the family-specific command for NY4, for NY5 chips that support package test,
 * or for VALRATRA, and runs it with cancel disabled. Other families get no dialog. Each nested
 * command receives this command's Service and is started through Execute.
 */
using Quaneno.Core;
using Quaneno.QCode.Core;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.Command
{
    internal class PKGTestModeCommand : SectionCommand
    {
        public override void Run()
        {
            // Once Enable holds true or false, this command does nothing.
            if (!this.CurrentProject.Options.TestMode.Enable.HasValue)
            {
                if (CurrentProject.CurrentChip.Family == ChipFamily.NY4)
                {
                    new NY4PKGTestModeCommand()
                    {
                        Service = Service,
                        EnabledCancel = false
                    }.Execute(Service);
                }
                else if (CurrentProject.CurrentChip.Family == ChipFamily.NY5 && CurrentProject.CurrentChip.SupportPackageTest)
                {
                    // Every mask ROM pin is copied as an IoPin with its port and feet, and the
                    // same list is given as both inputs and outputs.
                    var list = new List<IoPin>();
                    foreach (var pin in this.CurrentProject.CurrentChip.MicronMaskRom.Pins)
                    {
                        list.Add(new IoPin(pin.Port, pin.Feet));
                    }

                    // NY5PKGTestModeCommand.Run calls SetPins, which assigns new Inputs and
                    // Outputs lists from the pin manager before the dialog is built.
                    new NY5PKGTestModeCommand()
                    {
                        Service = Service,
                        Inputs = list,
                        Outputs = list,
                        EnabledCancel = false
                    }.Execute(Service);
                }
                else if (CurrentProject.CurrentChip.Family == ChipFamily.VALRATRA)
                {
                    new NY7PKGTestModeCommand()
                    {
                        Service = Service,
                        EnabledCancel = false,
                    }.Execute(Service);
                }
            }
        }
    }
}
