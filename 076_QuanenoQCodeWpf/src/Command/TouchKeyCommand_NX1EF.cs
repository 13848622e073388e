/*
 * Regenerates the I/O section of NX1EF projects from the touch pad dialog. Run collects the GPIO
 * and audio-in pins, and CreatTouch turns each pad into a TouchPAD and takes its pins out of that
 * list. Create_Direct then gets only the pins left, so a pin used by a pad is never also written
 * as a direct pin. Resistors are added before Generate.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.View.Touch;
using Quaneno.QCode.Wpf.ViewModel.Touch;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Wpf.Command
{
    class TouchKeyCommand_NX1EF : AbsNX1TouchCommand
    {
        /// <summary>
        /// Opens the touch pad dialog and writes the I/O section again: the matrix as it is, the
        /// touch pads of the dialog, then the direct and audio-in pins. Touch pins the dialog gave
        /// up become free. A cancelled dialog leaves the script as it is.
        /// </summary>
        public override void Run()
        {
            var vm = new NX1TouchViewModel(CurrentProject);
            if (!ShowDialog<NX1TouchWindow>(vm, true))
                return;

            // The matrix and the release flags for PD0/PD1 and PC0 to PC3 come unchanged from the
            // pin manager.
            var manager = new IOGenerator_NX1EF()
            {
                InputVoltage = PinManager.InputVoltage,
                MatrixIn = PinManager.MatrixInputs,
                MatrixOut = PinManager.MatrixOutputs,
                ReleasePD0PD1 = PinManager.EnablePD0PD1,
                ReleasePC0 = PinManager.EnablePC0,
                ReleasePC1 = PinManager.EnablePC1,
                ReleasePC2 = PinManager.EnablePC2,
                ReleasePC3 = PinManager.EnablePC3,
            };
            var pins = PinManager.GetPins(IOPinUsedType.GpioInput, IOPinUsedType.GpioOutput, IOPinUsedType.AudioIn);
            CreatTouch(vm, manager, pins);
            Create_Direct(manager, pins);
            manager.CreatResistor(PinManager);
            manager.Generate();
        }

        private void CreatTouch(NX1TouchViewModel vm, IOGenerator_NX1EF manager, IList<IoPin> pins)
        {
            manager.TouchCount = vm.Count;
            foreach (var pin in vm.Items)
            {
                if (!pin.IsNullPin)
                {
                    // A single pad keeps DiffCount1 at 0, while PIN1 is still copied.
                    manager.TouchGroups.Add(new TouchPAD
                    {
                        DiffCount0 = pin.DiffCount0,
                        DiffCount1 = pin.DualPAD ? pin.DiffCount1 : 0,
                        PIN0 = pin.PIN0,
                        PIN1 = pin.PIN1
                    });
                    // Example: PIN0 is in the pool and PIN1 is not, so only PIN0 is removed; each
                    // removal is guarded by Contains.
                    if (pins.Contains(pin.PIN0)) pins.Remove(pin.PIN0);
                    if (pins.Contains(pin.PIN1)) pins.Remove(pin.PIN1);
                }
            }
        }
        private void Create_Direct(IOGenerator_NX1EF manager, IList<IoPin> pins)
        {
            foreach (var pin in pins)
            {
                var type = PinManager.GetPin(pin, out var properties);
                // An audio-in pin is written as a wakeup GPIO.
                if (type == IOPinUsedType.AudioIn) type = IOPinUsedType.WAKEUP | IOPinUsedType.Gpio;
                manager.AddDirect(pin, type, properties);
            }
        }
    }
}
