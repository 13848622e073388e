/*
 * Lets the user choose which PWM-capable pins use hardware PWM and set the PWM frame rate, then
 * regenerates the QIO section with the project's existing QIO number table and the checked pins.
 */
using System.Collections.Generic;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.ViewModel.QIOTable.NX1;
using Quaneno.QCode.Wpf.View.QIOTable.NX1;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Compiler;

namespace Quaneno.QCode.Wpf.Command.QIO.NX1
{
    internal class QIOConfigureCommand : SectionCommand
    {
        public override void Run()
        {
            // With no PWM-capable pins, message 62 names the current chip and nothing changes.
            IList<IoPin> AllPin = PinManager.GetPinsByCapability(IOPinUsedType.PWM);
            if (AllPin.Count <= 0)
            {
                MessageService.Show(62, CurrentProject.CurrentChip.ToString());
                return;
            }
            ConfigureViewModel viewModel = new ConfigureViewModel()
            {
                Title = "QIO",
                HW_PWM_FrameRate = CurrentProject.QIO.PWM_FrameRate,
            };
            string group = "A";
            int pin = 1;
            // Pins are labelled in list order, four to a group: the first four are A.1 to A.4, the
            // fifth is B.1 and the sixth is B.2.
            foreach (var i in AllPin)
            {
                if (pin.Equals(5))
                {
                    group = "B";
                    pin = 1;
                }
                // Each pin starts checked if the project already lists it as a hardware PWM pin.
                viewModel.AddPin(i, string.Format("{0}.{1}", group, pin), CurrentProject.QIO.HW_PWMIO.Contains(i));
                pin++;
            }
            if (ShowDialog<ConfigureWindow>(viewModel, true))
            {
                QIOCodeGenerator generator = new QIOCodeGenerator()
                {
                    PWM_FrameRate = viewModel.HW_PWM_FrameRate,
                    QioTable = CurrentProject.QIO.Table
                };
                foreach (var i in viewModel.PinCollection)
                {
                    if (i.Checked)
                        generator.PwmPins.Add(i.Pin);
                }
                LayoutManager.ReplaceSection(generator.Generate());
            }
        }
    }
}
