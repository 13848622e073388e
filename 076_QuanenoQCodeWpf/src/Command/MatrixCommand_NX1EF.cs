/*
 * Rebuilds the NX1EF I/O section from the matrix dialog in three passes over one shared pin list.
 * The matrix takes its pins first, then touch pads whose pins stay outside the matrix, and every
 * pin still left becomes a direct pin with its own settings. The chip's pin options are copied
 * into IOGenerator_NX1EF before Generate runs.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Matrix;
using Quaneno.QCode.Wpf.ViewModel.MatrixKey;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Wpf.Command
{
    internal class MatrixCommand_NX1EF : SectionCommand
    {
        /// <summary>
        /// Opens the matrix dialog on the project's pins and writes the I/O section again: the
        /// matrix, then the pins that keep a setting of their own. Pins given up by the matrix
        /// are left out, so they become free. A cancelled dialog leaves the script as it is.
        /// </summary>
        public override void Run()
        {
            var vm = new NX1MatrixViewModel(PinManager);
            if (!ShowDialog<MatrixWindow>(vm, true))
                return;

            // Copies the input voltage and the PD0PD1 and PC0–PC3 release flags from the pin
            // manager.
            var manager = new IOGenerator_NX1EF()
            {
                InputVoltage = PinManager.InputVoltage,
                ReleasePD0PD1 = PinManager.EnablePD0PD1,
                ReleasePC0 = PinManager.EnablePC0,
                ReleasePC1 = PinManager.EnablePC1,
                ReleasePC2 = PinManager.EnablePC2,
                ReleasePC3 = PinManager.EnablePC3,
            };
            // Touch pins are included so CreateTouch can take them out. The order of the three
            // calls matters, because each removes the pins it claims from this list.
            var pins = PinManager.GetPins(IOPinUsedType.GpioInput, IOPinUsedType.GpioOutput, IOPinUsedType.Touch);
            CreatMatrix(vm, manager, pins);
            CreateTouch(manager, pins);
            CreateDirect(manager, pins);
            manager.CreatResistor(PinManager);
            manager.Generate();
        }

        private void CreatMatrix(MatrixViewModel vm, IOGenerator_NX1EF manager, List<IoPin> pins)
        {
            // Both axes need cells. Otherwise MatrixIn and MatrixOut stay the empty lists their
            // getters create, and no pin is removed.
            if (vm.Pad.XCells.Count * vm.Pad.YCells.Count > 0)
            {
                manager.MatrixIn = vm.Pad.GetInputPins();
                pins.RemoveAll(manager.MatrixIn.Contains);
                manager.MatrixOut = vm.Pad.GetOutputPins();
                pins.RemoveAll(manager.MatrixOut.Contains);
            }
        }

        private void CreateTouch(IOGenerator_NX1EF manager, IList<IoPin> pins)
        {
            int imported = 0;
            foreach (TouchPAD item in CurrentProject.TouchKey.Keys)
            {
                // A pad with either pin in the matrix is skipped, so a matrix claim wins over
                // touch. List.Remove drops only the first match and does nothing when the pin is
                // absent.
                if (!manager.MatrixIn.Contains(item.PIN0) && !manager.MatrixIn.Contains(item.PIN1)
                    && !manager.MatrixOut.Contains(item.PIN0) && !manager.MatrixOut.Contains(item.PIN1))
                {
                    manager.TouchGroups.Add(item);
                    pins.Remove(item.PIN0);
                    pins.Remove(item.PIN1);
                    imported++;
                    // Each accepted pad counts once, and once more when DiffCount1 is positive.
                    // For example, 3 pads, one with a DiffCount1 of 2, give a TouchCount of 4.
                    if (item.DiffCount1 > 0)
                    {
                        imported++;
                    }
                }
            }
            manager.TouchCount = imported;
        }
        private void CreateDirect(IOGenerator_NX1EF manager, IList<IoPin> pins)
        {
            // PinManager supplies each remaining pin's use type and arguments.
            foreach (IoPin pin in pins)
            {
                IOPinUsedType used;
                Dictionary<string, object> args;
                used = PinManager.GetPin(pin, out args);
                manager.AddDirect(pin, used, args);
            }
        }
    }
}
