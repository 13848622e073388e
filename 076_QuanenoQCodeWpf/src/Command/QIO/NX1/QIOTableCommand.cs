/*
 * Builds the QIO number table for the status and GPIO pins of this chip family, lets the user edit
 * it in QIOWindow, and rewrites the current code section from the result. Run seeds the view model
 * with the 32 selectable numbers and each pin's starting number. Once the dialog is accepted, it
 * copies the chosen numbers and the project's stored hardware PWM settings into a
 * QIOCodeGenerator, whose output replaces the section.
 */
using System.Collections.Generic;
using Quaneno.Gui.Wpf.Dialog.QIO.IxbeZo.ViewModel;
using Quaneno.QCode.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Wpf.ViewModel.QIOTable.NX1;
using Quaneno.QCode.Wpf.View.QIOTable.NX1;
using Quaneno.Core;
using Quaneno.QCode.Wpf.Editor;

namespace Quaneno.QCode.Wpf.Command.QIO.NX1
{
    internal class QIOTableCommand : SectionCommand
    {
        /// <summary>取得晶片支援QIO編號</summary>
        private Dictionary<IoPin, int> DefaultQioTable { get; } = new Dictionary<IoPin, int>()
        {
            //A組
            { new IoPin(MicronPort.A, 0), 1 }, { new IoPin(MicronPort.A, 1), 2 }, { new IoPin(MicronPort.A, 2), 3 },  { new IoPin(MicronPort.A, 3), 4 },   { new IoPin(MicronPort.A, 4), 5 },
            { new IoPin(MicronPort.A, 5), 6 }, { new IoPin(MicronPort.A, 6), 7 }, { new IoPin(MicronPort.A, 7), 8 },  { new IoPin(MicronPort.A, 8), 9 },   { new IoPin(MicronPort.A, 9), 10 },
            { new IoPin(MicronPort.A, 10), 11 }, { new IoPin(MicronPort.A, 11), 12 }, { new IoPin(MicronPort.A, 12), 13 }, { new IoPin(MicronPort.A, 13), 14 }, { new IoPin(MicronPort.A, 14), 15 },
            { new IoPin(MicronPort.A, 15), 16 },
            //B組
            { new IoPin(MicronPort.B, 6), 17 }, { new IoPin(MicronPort.B, 7), 18 }, { new IoPin(MicronPort.B, 8), 19 },  { new IoPin(MicronPort.B, 9), 20 },   { new IoPin(MicronPort.B, 10), 21 },
            { new IoPin(MicronPort.B, 11), 22 }, { new IoPin(MicronPort.B, 12), 23 }, { new IoPin(MicronPort.B, 13), 24 }, { new IoPin(MicronPort.B, 14), 25 }, { new IoPin(MicronPort.B, 15), 26 },
            //C組
            { new IoPin(MicronPort.C, 0), 27 },{ new IoPin(MicronPort.C, 1), 28 }, { new IoPin(MicronPort.C, 2), 29 },{ new IoPin(MicronPort.C, 3), 30 }, { new IoPin(MicronPort.C, 4), 31 },
            { new IoPin(MicronPort.C, 5), 32 }
        };

        /// <summary>執行產生QIO表格指令</summary>
        public override void Run()
        {
            IList<IoPin> AllPin = PinManager.GetPins(IOPinUsedType.Status | IOPinUsedType.Gpio, default(IOPinUsedType));
            // When there are no status or GPIO pins, message 12 names the current chip and the
            // section is left alone.
            if (AllPin.Count <= 0)
            {
                MessageService.Show(12, CurrentProject.CurrentChip.ToString());
                return;
            }
            //QIO表格
            QioTableViewModel_NX1 viewModel = new QioTableViewModel_NX1();
            for (int index = 1; index <= 32; index++)
            {
                viewModel.AddSignal(index);
            }
            foreach (var pin in AllPin)
            {
                // The built-in numbering applies only when no table is stored: A0 to A15 get 1 to
                // 16, B6 to B15 get 17 to 26, and C0 to C5 get 27 to 32, so B9 gets 20. Pins
                // outside that map, or missing from a non-empty stored table, start unassigned as
                // -1.
                int QIO = (CurrentProject.QIO.Table.Count <= 0 && DefaultQioTable.ContainsKey(pin)) ? DefaultQioTable[pin] : -1;
                if (CurrentProject.QIO.Table.ContainsKey(pin))
                {
                    QIO = CurrentProject.QIO.Table[pin];
                    // Stored numbers outside 1 to 32 are reset to -1 to match the choices offered.
                    if (QIO < 1 || QIO > 32)
                        QIO = -1;
                }
                viewModel.Add(pin, QIO);
            }
            viewModel.CheckValid();
            // Cancelling leaves the project and the section unchanged.
            if (!ShowDialog<QIOWindow>(viewModel, true))
                return;
            QIOCodeGenerator generator = new QIOCodeGenerator();
            foreach (var i in viewModel.GetQioData())
            {
                // Only positive numbers reach the generator, so unassigned pins are omitted.
                if (i.QIO > 0)
                    generator.QioTable[new IoPin(i.Port, i.Feet)] = i.QIO;
            }
            // The single PWM frame rate and the hardware PWM pins are carried over only when the
            // project already has such pins; this command does not edit them.
            if (CurrentProject.QIO.HW_PWMIO.Count > 0)
            {
                generator.PWM_FrameRate = CurrentProject.QIO.PWM_FrameRate;
                generator.PwmPins = CurrentProject.QIO.HW_PWMIO;
            }
            LayoutManager.ReplaceSection(generator.Generate());
        }
    }
}
