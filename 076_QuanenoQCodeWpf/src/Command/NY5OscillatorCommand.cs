/*
 * Edits the NY5 oscillator source, clock and time base in a dialog and writes them as option
 * statements. The view model starts from the project's OSC options and time base mode, along with
 * the pin used as oscillator input. On OK, an OscillatorCodeGen receives the chosen values as enum
 * descriptions, and its output replaces the option section.
 */
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Command.Oscillator.CodeGenerator;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.ViewModel.Option.Oscillator;
using Quaneno.QCode.Wpf.View.Option.Oscillator;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.Command
{
    internal class NY5OscillatorCommand : SectionCommand
    {
        public override void Run()
        {
            // When no pin has the OscillatorIN capability, the dialog gets an empty pin string
            // instead of null.
            var pin = this.CurrentProject.IoPinManager.GetPinByCapability(IOPinUsedType.OscillatorIN);
            string strPin = pin == null ? string.Empty : pin.ToString();

            var vm = new NY5OscillatorViewModel()
            {
                ExtOSC = CurrentProject.CurrentChip.Supports(HardwareFunction.EXT_OSC),
                Pin = strPin,
                Source = CurrentProject.Options.OSC.OscMode,
                Clock = CurrentProject.Options.OSC.Clock,
                TimeBase = CurrentProject.Options.TimeBaseMode
            };

            // On cancel, Run returns before any statement is generated.
            if (!ShowDialog<NY5OscillatorWindow>(vm, true)) return;

            var generator = new OscillatorCodeGen()
            {
                Clock = vm.Clock.GetDescription(),
                TimeBase = vm.TimeBase.GetDescription()
            };

            // The oscillator source is only written when the chip supports an external oscillator.
            // Otherwise only clock and time base are emitted.
            if (vm.ExtOSC)
            {
                generator.Oscillator = vm.Source.GetDescription();
            }

            LayoutManager.ReplaceOptionStatements(generator.Generate());
        }
    }
}
