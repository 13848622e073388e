/*
 * Builds the QIO number table for the chip's status and GPIO pins, lets the user edit it in a
 * dialog, and rewrites the current code section from the result. Run gathers the pins and seeds a
 * view model with the 32 selectable numbers and each pin's starting number. It then shows
 * QIOWindow and copies the chosen numbers and the project's stored hardware PWM settings into a
 * QIOCodeGenerator, whose output replaces the section.
 */
using System.Collections.Generic;
using Quaneno.Gui.Wpf.Dialog.QIO.IxbeZo.ViewModel;
using Quaneno.QCode.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Wpf.ViewModel.QIOTable.IxbeZo;
using Quaneno.QCode.Wpf.View.QIOTable.NX1;
using Quaneno.Core;
using Quaneno.QCode.Wpf.Editor;

namespace Quaneno.QCode.Wpf.Command.QIO.IxbeZo
{
    internal class QIOTableCommand : SectionCommand
    {
        /// <summary>取得晶片支援QIO編號</summary>
        private Dictionary<IoPin, int> DefaultQioTable { get; } = new Dictionary<IoPin, int>()
        {
            //A組
            { new IoPin(MicronPort.A, 0), 1 }, { new IoPin(MicronPort.A, 1), 2 }, { new IoPin(MicronPort.A, 2), 3 }, { new IoPin(MicronPort.A, 3), 4 },
            { new IoPin(MicronPort.B, 0), 5 }, { new IoPin(MicronPort.B, 1), 6 }, { new IoPin(MicronPort.B, 2), 7 }, { new IoPin(MicronPort.B, 3), 8 },
            { new IoPin(MicronPort.C, 0), 9 }, { new IoPin(MicronPort.C, 1), 10 }, { new IoPin(MicronPort.C, 2), 11 }, { new IoPin(MicronPort.C, 3), 12 },
            { new IoPin(MicronPort.D, 0), 13 }, { new IoPin(MicronPort.D, 1), 14 }, { new IoPin(MicronPort.D, 2), 15 }, { new IoPin(MicronPort.D, 3), 16 },
            { new IoPin(MicronPort.E, 0), 17 }, { new IoPin(MicronPort.E, 1), 18 }, { new IoPin(MicronPort.E, 2), 19 }, { new IoPin(MicronPort.E, 3), 20 },
            { new IoPin(MicronPort.F, 0), 21 }, { new IoPin(MicronPort.F, 1), 22 }, { new IoPin(MicronPort.F, 2), 23 }, { new IoPin(MicronPort.F, 3), 24 },
            { new IoPin(MicronPort.G, 0), 25 }, { new IoPin(MicronPort.G, 1), 26 }, { new IoPin(MicronPort.G, 2), 27 }, { new IoPin(MicronPort.G, 3), 28 },
            { new IoPin(MicronPort.H, 0), 29 }, { new IoPin(MicronPort.H, 1), 30 }, { new IoPin(MicronPort.H, 2), 31 }, { new IoPin(MicronPort.H, 3), 32 }
        };

        /// <summary>執行產生QIO表格指令</summary>
        public override void Run()
        {
            // Only status and GPIO pins are offered; with none, message 12 names the current chip
            // and the command ends without touching the section.
            IList<IoPin> AllPin = PinManager.GetPins(IOPinUsedType.Status | IOPinUsedType.Gpio, default(IOPinUsedType));
            if (AllPin.Count <= 0)
            {
                MessageService.Show(12, CurrentProject.CurrentChip.ToString());
                return;
            }
            //QIO表格
            QioTableViewModel viewModel = new QioTableViewModel();
            // Numbers 1 through 32 are the only choices, the same range accepted for stored
            // numbers below.
            for (int index = 1; index <= 32; index++)
            {
                viewModel.AddSignal(index);
            }
            foreach (var pin in AllPin)
            {
                // With no stored table at all, each pin starts from the built-in numbering, where
                // ports A to H with pins 0 to 3 count up from 1, so port B pin 2 gets 7; once any
                // entry is stored, pins missing from it start unassigned as -1.
                int QIO = (CurrentProject.QIO.Table.Count <= 0) ? DefaultQioTable[pin] : -1;
                if (CurrentProject.QIO.Table.ContainsKey(pin))
                {
                    QIO = CurrentProject.QIO.Table[pin];
                    // A stored number outside 1 to 32, such as 40, is shown as unassigned instead
                    // of as a value the dialog does not offer.
                    if (QIO < 1 || QIO > 32)
                        QIO = -1;
                }
                viewModel.AddData(pin, QIO);
            }
            viewModel.CheckValid();
            // Cancelling leaves the project and the section unchanged.
            if (!ShowDialog<QIOWindow>(viewModel, true))
                return;
            QIOCodeGenerator generator = new QIOCodeGenerator();
            foreach (var i in viewModel.GetQioData())
            {
                // Unassigned pins (-1) are left out, so the generator receives only numbered pins.
                if (i.QIO > 0)
                    generator.QioTable[new IoPin(i.Port, i.Feet)] = i.QIO;
            }
            // Hardware PWM pins and the port B and D frame rates are passed on only when the
            // project already has such pins; this command does not edit them.
            if (CurrentProject.QIO.HW_PWMIO.Count > 0)
            {
                generator.PwmPins = CurrentProject.QIO.HW_PWMIO;
                generator.PB_PWM_FrameRate = CurrentProject.QIO.PB_PWM_FrameRate;
                generator.PD_PWM_FrameRate = CurrentProject.QIO.PD_PWM_FrameRate;
            }
            LayoutManager.ReplaceSection(generator.Generate());
        }
    }
}
