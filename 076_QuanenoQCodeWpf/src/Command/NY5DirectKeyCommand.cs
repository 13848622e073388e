/*
 * Lets the user set up direct-key pins in a dialog and turns the result into generated I/O code.
 * Run builds the dialog's view model from the current project and stops if the dialog is not
 * confirmed. It then hands the matrix input, matrix output and input-resistor settings from
 * PinManager to an NY5_IOGenerator, feeds it one entry per pin through Create_Direct, and calls
 * Generate last.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.View.IO.DirectKey;
using Quaneno.QCode.Wpf.ViewModel.DirectKey;
using Quaneno.QCode.Wpf.ViewModel.DirectKey.NY5;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.Command
{
    class NY5DirectKeyCommand : SectionCommand
    {
        public override void Run()
        {
            NY5DirectViewModel viewModel = NY5DirectViewModel.CreateViewModelCollection(this.CurrentProject);

            if (!ShowDialog<NY5DirectWindow>(viewModel, true))
                return;

            var generator = new NY5_IOGenerator()
            {
                MatrixIn = PinManager.MatrixInputs,
                MatrixOut = PinManager.MatrixOutputs,
                InputResistor = PinManager.InputResistor
            };

            Create_Direct(generator, viewModel);

            generator.Generate();
        }

        private void Create_Direct(NY5_IOGenerator manager, NY5DirectViewModel vm)
        {
            // Each pin gets its own fresh parameter dictionary, so options never carry over from
            // one pin to the next. A pin with no options set still gets an AddDirect call, with an
            // empty dictionary.
            foreach (IoDirectViewModel item in vm.Pins)
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();

                if (item.InputType.Current != IOArgumentType.EMPTY)
                    parameters[IoDirectTokens.INPUT] = item.InputType.Current;

                if (item.Trigger.Current != IOArgumentType.EMPTY)
                    parameters[IoDirectTokens.TRIGGER] = item.Trigger.Current;

                if (item.CurrentType.Current != IOArgumentType.EMPTY)
                    parameters[IoDirectTokens.CURRENT_TYPE] = item.CurrentType.Current;

                if (item.Initial.Current != IOArgumentType.EMPTY)
                    parameters[IoDirectTokens.INITIAL] = item.Initial.Current;

                // EMPTY is the unset value of every option.
                if (item.Busy.Current != IOArgumentType.EMPTY)
                    parameters[IoDirectTokens.BUSY] = item.Busy.Current;

                manager.AddDirect(item.Pin, item.Direct.Current, parameters);
            }
        }
    }
}
