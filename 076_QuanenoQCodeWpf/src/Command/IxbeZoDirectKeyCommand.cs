/*
 * Runs the IxbeZo direct-key dialog and rebuilds the IO section from it. Each listed pin becomes
 * an argument dictionary holding only its configured settings, and that dictionary is passed to
 * AddDirect. CreatResistor then collects resistor settings, and ReplaceSection writes the result.
 */
using System.Collections.Generic;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.View.IO.DirectKey;
using Quaneno.QCode.Wpf.ViewModel.DirectKey.VALRATRA;

namespace Quaneno.QCode.Wpf.Command
{
    internal class IxbeZoDirectKeyCommand : SectionCommand
    {
        public override void Run()
        {
            NY7DirectViewModel viewModel = NY7DirectViewModel.CreateViewModelCollection(this.CurrentProject);
            if (!ShowDialog<NY7DirectWindow>(viewModel, true))
                return;

            IxbeZo_IOGenerator generator = new()
            {
                MatrixIn = PinManager.MatrixInputs,
                MatrixOut = PinManager.MatrixOutputs,
            };

            // Every pin in the list is added; there is no enable check here.
            foreach (var pin in viewModel.Pins)
            {
                var arg = new Dictionary<string, object>();

                // Unset values stay out of the dictionary, so Generate_Args omits them: a pin with
                // only an input set yields just its direct part plus its input part.
                if (pin.InputType.Current != IOArgumentType.NotConfigurated)
                    arg[IoDirectTokens.INPUT] = pin.InputType.Current;

                if (pin.Trigger.Current != IOArgumentType.NotConfigurated)
                    arg[IoDirectTokens.TRIGGER] = pin.Trigger.Current;

                if (pin.CurrentType.Current != IOArgumentType.NotConfigurated)
                    arg[IoDirectTokens.CURRENT_TYPE] = pin.CurrentType.Current;

                if (pin.Initial.Current != IOArgumentType.NotConfigurated)
                    arg[IoDirectTokens.INITIAL] = pin.Initial.Current;

                if (pin.Busy.Current != IOArgumentType.NotConfigurated)
                    arg[IoDirectTokens.BUSY] = pin.Busy.Current;

                generator.AddDirect(pin.Pin, pin.Direct.Current, arg);
            }

            // Must come after the AddDirect loop, because CreatResistor reads the Direct entries
            // that loop added.
            generator.CreatResistor(PinManager);
            generator.ReplaceSection();
        }
    }
}
