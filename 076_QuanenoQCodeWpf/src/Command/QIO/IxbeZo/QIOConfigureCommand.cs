/*
 * Collects the PWM-capable pins and opens a dialog for choosing the PWM pins and the PB and PD
 * frame rates, seeded from the project. If the user confirms, the QIO section is rebuilt from
 * those choices.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.QIOTable.IxbeZo;
using Quaneno.QCode.Wpf.ViewModel.QIOTable.IxbeZo;
using System.Linq;
using System;

namespace Quaneno.QCode.Wpf.Command.QIO.IxbeZo
{
    class QIOConfigureCommand : SectionCommand
    {
       
        public override void Run()
        {
            var pins = this.PinManager.GetPinsByCapability( Core.IOPinUsedType.PWM);
            // With no PWM-capable pin on the current chip, a message naming the chip is shown and
            // no dialog opens.
            if (pins.Count <= 0)
            {
                MessageService.Show(Message.ID.MESSAGE_R_62, this.CurrentProject.CurrentChip.ToString());
                return;
            }


            ConfigureViewModel_IxbeZo vm = new ConfigureViewModel_IxbeZo
            {
                PB_HW_PWM_FrameRate = this.CurrentProject.QIO.PB_PWM_FrameRate,
                PD_HW_PWM_FrameRate = this.CurrentProject.QIO.PD_PWM_FrameRate,
            };

            foreach (var pin in pins)
            {
                // A pin starts checked when the project already lists it as a hardware PWM pin.
                vm.AddPin(pin, this.CurrentProject.QIO.HW_PWMIO.Contains(pin));
            }
            if (!this.ShowDialog<ConfigureWindow_IxbeZo>(vm,true))
            {
                return;
            }
            // The project's existing QIO table is passed along, so the rebuilt section keeps its
            // table option next to the new PWM settings.
            QIOCodeGenerator gen = new QIOCodeGenerator
            {
                PB_PWM_FrameRate = vm.PB_HW_PWM_FrameRate,
                PD_PWM_FrameRate = vm.PD_HW_PWM_FrameRate,
                QioTable = this.CurrentProject.QIO.Table,
            };
            foreach(var item in vm.PinCollection)
            {
                // Only checked pins become PWM pins; with none checked, no PWM pin option is
                // written.
                if(item.Checked)
                    gen.PwmPins.Add(item.Pin);
            }

            LayoutManager.ReplaceSection(gen.Generate());
           
        }
    }
}
