/*
 * Compiles an audio-mode statement that picks PWM or DAC voice output. validate reports
 * AMODE_HARDWARE_UNSUPPORTED when the target body lacks the chosen output, and also for any
 * AudioMode value other than Pwm and Dac. collectInformation records the ConfigId that matches the
 * mode, and codegen emits M_QCI_AudioMode with 1 for Pwm and 0 for Dac. Each of the three methods
 * switches on AudioMode separately, so they only agree if each handles the same two cases.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Util;
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepSystemFunctionAudioMode : StepSystemFunction
    {
        /// <summary>
        /// Selected output. Only Pwm and Dac pass validation and produce code.
        /// </summary>
        public VoiceOutput AudioMode { get; set; }
        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            var optionSrv = provider.GetService<Services.IOptionService>();
            if (AudioMode == VoiceOutput.Pwm)
            {
                if (!optionSrv.Body.Supports(HardwareFunction.SOUND_OUTPUT_PWM))
                {
                    ec.Add(Location, QCodeErrorId.AMODE_HARDWARE_UNSUPPORTED, AudioMode.QcText());
                }
            }
            else if (AudioMode == VoiceOutput.Dac)
            {
                if (!optionSrv.Body.Supports(HardwareFunction.SOUND_OUTPUT_DAC))
                {
                    ec.Add(Location, QCodeErrorId.AMODE_HARDWARE_UNSUPPORTED, AudioMode.QcText());
                }
            }
            else
            {
                // A mode other than Pwm or Dac gets the same error id as an unsupported output,
                // with the mode's QcText as its argument.
                ec.Add(Location, QCodeErrorId.AMODE_HARDWARE_UNSUPPORTED, AudioMode.QcText());
            }
        }

        public override void collectInformation(System.IServiceProvider provider)
        {
            var configSrv = provider.GetService<Services.IProgramConfigService>();
            // Modes other than Pwm and Dac set no config flag here. validate has already reported
            // them as errors.
            switch (AudioMode)
            {
                case VoiceOutput.Pwm:
                    configSrv.Set(ConfigId.AUDIO_PWM);
                    break;
                case VoiceOutput.Dac:
                    configSrv.Set(ConfigId.AUDIO_DAC);
                    break;
            }
        }
        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            // For an unknown mode, the default branch returns an empty code collection, so no
            // instruction is emitted.
            switch (AudioMode)
            {
                case VoiceOutput.Pwm:
                    return new NyasmCommand("M_QCI_AudioMode", CodegenHelper.AsExpression(1));
                case VoiceOutput.Dac:
                    return new NyasmCommand("M_QCI_AudioMode", CodegenHelper.AsExpression(0));
                //Error is already handled in validate stage.
                default: return new NyasmCodeCollection();
            }
        }

        /// <summary>
        /// Interrupt path types in which this step may not appear. A new array is built on each
        /// get.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[] {
                    PathType.Intr_T1SSR,
                    PathType.Intr_T1SSF,
                    PathType.Intr_T2SSR,
                    PathType.Intr_T2SSF,
                    PathType.Intr_IO0,
                    PathType.Intr_IO1,
                    PathType.Intr_ADL,
                    PathType.Intr_ADH
                };
            }
        }
    }
}
