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
