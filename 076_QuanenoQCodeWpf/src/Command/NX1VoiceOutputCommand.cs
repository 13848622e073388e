/*
 * Edits voice output options for a chip whose DAC support is set to true rather than queried, and
 * sends the confirmed mode, DAC ramp and external amplifier settings to VoiceOutputCodeGen. Run
 * prunes the project's IO pin list to voice-output-compatible uses and makes sure the preselected
 * amplifier pin is one of the survivors. It then shows the dialog and generates only on confirm.
 * Unlike the NX1EF command, it has no PWM current, speaker impedance or interpolation settings.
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
    class NX1VoiceOutputCommand: SectionCommand
    {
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
            NX1VoiceOutputViewModel vm = new NX1VoiceOutputViewModel
            {
                Pins = allPins,
                SupportDAC = true,
                VoiceOutput = CurrentProject.Options.VoiceOutput.Mode,
                RampDown = CurrentProject.Options.VoiceOutput.DAC.RampDown,
                RampUp = CurrentProject.Options.VoiceOutput.DAC.RampUp,
                ExtAMP = CurrentProject.Options.VoiceOutput.ExtAMP.Enabled,
                Pin = CurrentProject.Options.VoiceOutput.ExtAMP.Pin,
                ShutDownLevel = CurrentProject.Options.VoiceOutput.ExtAMP.ShutDownLevel,
                ShutDown = CurrentProject.Options.VoiceOutput.ExtAMP.ShutDownWait,
                WakeUp = CurrentProject.Options.VoiceOutput.ExtAMP.WakeUpWait
            };

            // remove not supported io-pin.
            for (int i = allPins.Count - 1; i >= 0; i--)
            {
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
            // If the saved amplifier pin was filtered out, the last remaining pin is preselected,
            // so the dialog opens on a pin that is in its list. Enumerable.Last needs at least one
            // pin left. Example: pins A, B, C with saved pin B removed leave A and C, and C is
            // selected.
            if (!allPins.Contains(vm.Pin)) vm.Pin = allPins.Last();

            if (!ShowDialog<NX1VoiceOutputWindow>(vm)) return;
            var code = new VoiceOutputCodeGen
            {
                VoiceOutput = vm.VoiceOutput.GetDescription(),
                ExternalAMP = vm.ExtAMP
            };
            // Ramp values are written only in DAC mode, and amplifier fields only when ExtAMP is
            // on.
            if (vm.DAC)
            {
                code.DacRampDown = vm.RampDown;
                code.DacRampUp = vm.RampUp;
            }
            if (vm.ExtAMP)
            {
                code.AMP_Pin = vm.Pin.ToString("F");
                code.AMP_ShutDownLevel = vm.ShutDownLevel.ToString();
                code.AMP_ShutDown = vm.ShutDown;
                code.AMP_WakeUp = vm.WakeUp;
            }
            code.ReplaceStatements();
        }
    }
}
