using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Matrix;
using Quaneno.QCode.Wpf.ViewModel.MatrixKey;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Wpf.Command
{
    internal class NY5MatrixCommand : SectionCommand
    {
        /// <summary>
        /// Opens the matrix dialog on the project's pins and writes the I/O section again: the
        /// matrix, then the pins that keep a setting of their own. Pins given up by the matrix
        /// are left out, so they become free. A cancelled dialog leaves the script as it is.
        /// </summary>
        public override void Run()
        {
            var vm = new MatrixViewModel(PinManager);
            if (!ShowDialog<MatrixWindow>(vm, true))
                return;

            var manager = new NY5_IOGenerator()
            {
                InputResistor = PinManager.InputResistor,
            };
            var pins = PinManager.GetPins(IOPinUsedType.GpioInput, IOPinUsedType.GpioOutput);
            CreatMatrix(vm, manager, pins);
            CreateDirect(manager, pins);
            manager.Generate();
        }

        /// <summary>
        /// Pins used by the matrix are removed from the list; this only happens when the pad has
        /// both rows and columns.
        /// </summary>
        private void CreatMatrix(MatrixViewModel vm, NY5_IOGenerator manager, List<IoPin> pins)
        {
            if (vm.Pad.XCells.Count * vm.Pad.YCells.Count > 0)
            {
                manager.MatrixIn = vm.Pad.GetInputPins();
                pins.RemoveAll(manager.MatrixIn.Contains);
                manager.MatrixOut = vm.Pad.GetOutputPins();
                pins.RemoveAll(manager.MatrixOut.Contains);
            }
        }

        private void CreateDirect(NY5_IOGenerator manager, IList<IoPin> pins)
        {
            // Only pins not taken by the matrix reach this point, and each gets its settings from
            // PinManager.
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
