/*
 * Edits the RFC option; it needs at least one RFC-capable pin and otherwise shows a warning and
 * stops. If RFC is enabled, RR, RS and CX are filled from the saved option; if not, distinct pins
 * are picked. ReplaceOption always runs on acceptance, and the pins are set on the generator only
 * when RFC is enabled.
 */
using Quaneno.QCode.Core;
using Quaneno.Bin;
using Quaneno.QCode.Wpf.Command.RFC.Codegen;
using Quaneno.QCode.Wpf.View.Option.RFC;
using Quaneno.QCode.Wpf.ViewModel.Option.RFC;
using System.Linq;

namespace Quaneno.QCode.Wpf.Command
{
    internal class NY7RFCOptionCommand : SectionCommand
    {
        public override void Run()
        {
            var tmp = PinManager.GetPinsByCapability(IOPinUsedType.RFC);
            if (tmp.Count <= 0)
            {
                MessageService.Show(MessageCode.Warning_NoAvailableIOForFunction);
                return;
            }
            RFCOptionViewModel vm = new RFCOptionViewModel()
            {
                Enabled = CurrentProject.Options.RFC.Enabled,
                Pins = tmp,
            };
            if (CurrentProject.Options.RFC.Enabled)
            {
                vm.RR = CurrentProject.Options.RFC.RR;
                vm.RS = CurrentProject.Options.RFC.RS;
                vm.CX = CurrentProject.Options.RFC.CX;
            }
            else
            {
                // The default picks the first three distinct pins in list order. With fewer pins
                // the later ones stay at their default; for example, pins A and B give RR A, RS B
                // and no CX.
                vm.RR = tmp.FirstOrDefault();
                vm.RS = tmp.FirstOrDefault(pin => false == vm.RR.Equals(pin));
                vm.CX = tmp.FirstOrDefault(pin => false == vm.RR.Equals(pin) && false == vm.RS.Equals(pin));
            }
            if (false == ShowDialog<RFCWindow>(vm, true))
                return;

            RFCCodegen codo = new RFCCodegen();
            // When RFC is disabled, the generator gets no pins, and ReplaceOption runs with them
            // unset.
            if (vm.Enabled)
            {
                codo.RR = vm.RR;
                codo.RS = vm.RS;
                codo.CX = vm.CX;
            }
            codo.ReplaceOption();
        }
    }
}
