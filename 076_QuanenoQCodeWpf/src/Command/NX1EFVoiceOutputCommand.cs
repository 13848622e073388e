/*
 * Edits the voice output options for this chip, including an external amplifier pin, and passes
 * the confirmed values to VoiceOutputCodeGen. Run seeds the view model from
 * CurrentProject.Options.VoiceOutput and prunes the project's IO pin list to pins whose current
 * use fits voice output. It then shows the dialog and copies only the groups the dialog marks as
 * active (PWM, DAC, external amplifier, interpolation) before calling ReplaceStatements. A
 * cancelled dialog returns before any generator is built.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Command.VoiceOutput.CodeGenerator;
using Quaneno.QCode.Wpf.View.Option.VoiceOutput;
using Quaneno.QCode.Wpf.ViewModel.Option.VoiceOutput;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.Command
{
    class NX1EFVoiceOutputCommand: SectionCommand
    {
        /// <summary>
        /// Pin uses that may stay in the amplifier pin choices. None keeps pins that have no use
        /// assigned, and any other use drops the pin.
        /// </summary>
        IList<IOPinUsedType> Compatiblefunctions { get; } = new List<IOPinUsedType>
        {
            IOPinUsedType.AD9,
            IOPinUsedType.ADAC_OUT,
            IOPinUsedType.PWM4_OUT,
            IOPinUsedType.PWM5_OUT,
            IOPinUsedType.PWM6_OUT,
            IOPinUsedType.PWM7_OUT,
            IOPinUsedType.DAC_OUT,
            IOPinUsedType.DAC_OUT1,
            IOPinUsedType.None
        };

        public override void Run()
        {
            var allPins = CurrentProject.IoPinManager.IoPins;
            NX1EFVoiceOutputViewModel vm = new NX1EFVoiceOutputViewModel
            {
                Pins = allPins,
                SupportDAC = CurrentProject.CurrentChip.Supports(Quaneno.Core.HardwareFunction.IDDAC_DAC_SPI0_VDD_33),
                DefaultVoiceOutput = VoiceOutputMode.Pwm,
                VoiceOutput = CurrentProject.Options.VoiceOutput.Mode,
                PwmCurrent = CurrentProject.Options.VoiceOutput.PWM.Current,
                SpeakerImpedance = CurrentProject.Options.VoiceOutput.PWM.SpeakerImpedance,
                RampDown = CurrentProject.Options.VoiceOutput.DAC.RampDown,
                RampUp = CurrentProject.Options.VoiceOutput.DAC.RampUp,
                ExtAMP = CurrentProject.Options.VoiceOutput.ExtAMP.Enabled,
                Pin = CurrentProject.Options.VoiceOutput.ExtAMP.Pin,
                ShutDownLevel = CurrentProject.Options.VoiceOutput.ExtAMP.ShutDownLevel,
                ShutDown = CurrentProject.Options.VoiceOutput.ExtAMP.ShutDownWait,
                WakeUp = CurrentProject.Options.VoiceOutput.ExtAMP.WakeUpWait,
                Interpolation = CurrentProject.Options.VoiceOutput.Interpolation
            };

            // remove not supported io-pin.
            for (int i = allPins.Count - 1; i >= 0; i--)
            {
                // Iterating from the end means RemoveAt(i) only shifts entries that were already
                // visited, so no pin is skipped. For example, with four pins, removing index 2
                // moves the old index 3 down, and that pin was checked first.
                var pin = CurrentProject.IoPinManager.GetPin(allPins[i], out var propertys);
                if (!this.Compatiblefunctions.Contains(pin))
                {
                    allPins.RemoveAt(i);
                }
                if (pin == IOPinUsedType.Enable_DAC_SPI0_VDD_33)
                {
                    vm.Pin = allPins[i];
                }
            }

            if (!ShowDialog<NX1EFVoiceOutputWindow>(vm)) return;
            var code = new VoiceOutputCodeGen
            {
                VoiceOutput = vm.VoiceOutput.GetDescription(),
                ExternalAMP = vm.ExtAMP
            };
            // Each block below fills its generator fields only when its flag is set. For example,
            // choosing DAC leaves PWM_Current and SpeakerImpedance unassigned.
            if (vm.PWM)
            {
                code.PWM_Current = vm.PwmCurrent.ToString();
                code.SpeakerImpedance = vm.SpeakerImpedance;
            }
            if (vm.DAC)
            {
                code.DacRampDown = vm.RampDown;
                code.DacRampUp = vm.RampUp;
            }
            if (vm.ExtAMP)
            {
                // The pin is formatted with the "F" format string, while the shutdown level uses
                // the default ToString.
                code.AMP_Pin = vm.Pin.ToString("F");
                code.AMP_ShutDownLevel = vm.ShutDownLevel.ToString();
                code.AMP_ShutDown = vm.ShutDown;
                code.AMP_WakeUp = vm.WakeUp;
            }
            if (vm.InterpolationEnabled)
            {
                code.Interpolation = vm.Interpolation;
            }
            code.ReplaceStatements();
        }
    }
}
