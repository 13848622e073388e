/*
 * Lets the user pick RFC pins from the LPR- or GPIO-capable pins. The dialog is prefilled from the
 * saved options when RFC is enabled, and from defaults otherwise. On confirmation the chosen pins
 * are written through RFCCodegen.
 */
using Quaneno.QCode.Wpf.View.Option.RFC.NX1;
using Quaneno.QCode.Wpf.ViewModel.Option.RFC.NX1;
using System.Linq;

namespace Quaneno.QCode.Wpf.Command.RFC.NX1
{
    class RFCCommand : SectionCommand
    {
        public override void Run()
        {
            var pins = this.PinManager.GetPinsByCapability(Core.IOPinUsedType.LPR | Core.IOPinUsedType.Gpio);
            if(pins.Count <= 0)
            {
                // When there are no candidate pins, a message is shown and nothing is written.
                MessageService.Show(Message.ID.MESSAGE_R_32, System.Array.Empty<object>());
                return;
            }

            RFCViewModel_NX1 vm = new RFCViewModel_NX1(pins) 
            {
                Enabled = this.CurrentProject.Options.RFC.Enabled
            };
            // Saved pins are loaded only when RFC is enabled in the project.
            if (this.CurrentProject.Options.RFC.Enabled)
            {
                vm.RRH = this.CurrentProject.Options.RFC.RR;
                vm.RS = this.CurrentProject.Options.RFC.RS;
                vm.RRL = this.CurrentProject.Options.RFC.RRL;
                vm.CX = this.CurrentProject.Options.RFC.CX;
            }
            else
            {
                // RRH defaults to the first pin and RS to the first pin that differs from it. CX
                // defaults to the first of the view model's CX candidates that matches none of
                // RRH, RS and RRL.
                vm.RRH = pins.FirstOrDefault();
                vm.RS = pins.FirstOrDefault(pin=>!vm.RRH.Equals(pin));
                vm.CX = vm.Pins_CX.FirstOrDefault(pin => !(vm.RRH.Equals(pin) || vm.RS.Equals(pin)|| vm.RRL.Equals(pin)));
            }

            if (!this.ShowDialog<RFCWindow_NX1>(vm, true))
            {
                return;
            }

            Codegen.RFCCodegen csharpCode = new Codegen.RFCCodegen();

            // When RFC is disabled, every pin stays null and all four options are written with
            // null values.
            if (vm.Enabled)
            {
                csharpCode.RR = vm.RRH;
                csharpCode.RS = vm.RS;
                csharpCode.CX = vm.CX;

                // RRL is written only when it is set and is not IoPin.NULL; a null RRL makes the
                // condition false.
                if(!vm.RRL?.Equals(Core.IoPin.NULL) ?? false)
                {
                    csharpCode.RRL = vm.RRL;
                }
            }

            csharpCode.ReplaceOption();

        }

    }
}
