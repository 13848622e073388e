/*
 * Runs the NX1 PWM-IO dialog and rewrites the PWM-IO section from it. Run lists the chip's
 * PWM-capable pins in a ConfigureViewModel, marks those already in the project's PWM-IO pins, and
 * on confirmation ReplaceSection builds a new section from the checked pins and the frame rate.
 */
using GalaSoft.MvvmLight.Messaging;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Service.Chip;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.QIOTable.NX1;
using Quaneno.QCode.Wpf.ViewModel.QIOTable.NX1;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Quaneno.QCode.Wpf.Command.PWMIO.NX1
{
    class PWMIOCommand : SectionCommand
    {
        public override void Run()
        {
            var pins = PinManager.GetPinsByCapability(IOPinUsedType.PWM);
            // With no PWM-capable pins, a message naming the current chip is shown and no dialog
            // opens.
            if (pins.Count <= 0)
            {
                MessageService.Show(62, new object[] { CurrentProject.CurrentChip.ToString() });
                return;
            }
            var vm = new ConfigureViewModel
            {
                Title = "PWM-IO",
                HW_PWM_FrameRate = CurrentProject.PWMIO.HW_PWMIO_FrameRate,
            };

            string prefix = "A";
            int index = 1;
            foreach (var pin in pins)
            {
                // Labels run A.1 to A.4 for the first four pins, then restart at B.1 for the next
                // four.
                if (index == 5)
                {
                    prefix = "B";
                    index = 1;
                }
                vm.AddPin(pin, string.Format("{0}.{1}", prefix, index), CurrentProject.PWMIO.Pins.Contains(pin));
                index++;
            }

            if (ShowDialog<ConfigureWindow>(vm, true))
            {
                ReplaceSection(vm);
            }
        }

        private void ReplaceSection(ConfigureViewModel vm)
        {
            var section = CodeGenerator.CreateSection(Quaneno.QCode.Refactor.PWMIO.CodeGen_PWMIO.SECTION);
            var pins = vm.PinCollection.Where(item => item.Checked).Select(item => item.Pin);
            if (pins.Count() > 0)
            {
                var opt = CodeGenerator.CreateOption(Tokens_QIO.PWM_PIN, Generate_PwmPins(pins));
                section.Statements.Add(opt);
            }

            // A frame rate of 0 or less writes no frame rate option.
            if (vm.HW_PWM_FrameRate > 0)
            {
                var opt = CodeGenerator.CreateOption(Tokens_QIO.PWM_FRAME_RATE, string.Format("{0}", vm.HW_PWM_FrameRate));
                section.Statements.Add(opt);
            }

            // The section is built from scratch each time rather than edited.
            LayoutManager.ReplaceSection(section);
        }

        private string Generate_PwmPins(IEnumerable<IoPin> pins)
        {
            var result = string.Empty;
            foreach (var pin in pins)
            {
                result += pin.ToString("F") + ", ";
            }
            // Each pin adds "name, " and the trailing comma and space are trimmed, so two pins X
            // and Y give "X, Y".
            return result.Trim(',', ' ');
        }
    }
}
