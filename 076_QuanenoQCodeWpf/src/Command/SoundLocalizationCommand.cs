/*
 * Configures sound localization. Run builds the list of audio-in pins offered as amplifier control
 * pins, loads the saved settings into a SoundLocalizationViewModel, shows the dialog and on OK
 * replaces the option statements with the codegen output.
 */
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Command.SoundLocalization.CodeGenerator;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Option.SoundLocalization;
using Quaneno.QCode.Wpf.ViewModel.Option.SoundLocalization;

namespace Quaneno.QCode.Wpf.Command
{
    class SoundLocalizationCommand : SectionCommand
    {
        /// <summary>
        /// Runs only when the chip has a MIC and the pin manager holds pin (0, 1); a null project,
        /// chip or pin manager yields false.
        /// </summary>
        public override bool CanRun(IProject project) => project?.CurrentChip?.MIC == true && project?.IoPinManager?.ContainsPin(new IoPin(0, 1)) == true;

        public override void Run()
        {
            var pins= CurrentProject.IoPinManager.GetPinsByCapability(IOPinUsedType.AudioIn);

            var vm = new SoundLocalizationViewModel
            {
                Enable= CurrentProject.Options.SoundLocalization.Enabled,
                ActiveLevel = CurrentProject.Options.SoundLocalization.ActiveLevel
            };
            for (var i=0;i< pins.Count;i++)
            {
                var pin = pins[i];
                // P0.1 is never offered; P0.2 becomes the reserved pin and is left out of the list
                // when Microphone is 3 or more, a value read here before the saved MIC count is
                // loaded below.
                if (pin.Port == MicronPort.P0 )
                {
                    if(pin.Feet == 1)
                    {
                        continue;
                    }
                    else if(pin.Feet == 2)
                    {
                        vm.ResercvePin = pin;
                        if(vm.Microphone>=3)
                        {
                            continue;
                        }
                    }
                }
                vm.Pins.Add(pin);
                if ( CurrentProject.IoPinManager.GetPin(pin, out _) == IOPinUsedType.Gpio )
                {
                    vm.ControlPin = pin;
                }
            }
            // A saved control pin that is not in the list is replaced by P0.15, which is not
            // checked against the list.
            vm.ControlPin = vm.Pins.Contains(CurrentProject.Options.SoundLocalization.ControlPin) ? CurrentProject.Options.SoundLocalization.ControlPin : new IoPin(MicronPort.P0, 15);
            vm.Microphone = CurrentProject.Options.SoundLocalization.MIC;
            if (ShowDialog<SoundLocalizationWindow>(vm,true))
            {
                var codegen = new SoundLocalizationCodegen();
                // When disabled, the codegen keeps its initial values and the option statements
                // are still replaced.
                if(vm.Enable)
                {
                    codegen.Enable = vm.Enable;
                    codegen.AMP_Contorl_Pin = vm.ControlPin.ToString("F");
                    codegen.AMP_ActiveLevel = vm.ActiveLevel.ToString();
                    codegen.MIC = vm.Microphone;
                }
                LayoutManager.ReplaceOptionStatements(codegen.Generate());
            }
        }
    }
}
