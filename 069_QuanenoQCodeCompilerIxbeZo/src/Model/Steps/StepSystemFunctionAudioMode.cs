/*
 * Checks a selected audio output mode against the target body's hardware, records configuration
 * flags for it, and emits the firmware macro that sets the mode. validate reports CS0245 when the
 * body lacks the hardware function for PWM, DAC or OP_AMP. collectInformation marks that an audio
 * mode is used and adds a flag specific to PWM or DAC. codegen turns PWM into argument 1 and DAC
 * into argument 0, and raises an exception for any other mode.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Util;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    /// <summary>
    ///     Compiler step for system function audio mode
    /// </summary>
    class StepSystemFunctionAudioMode : StepSystemFunction
    {
        /// <summary>
        ///     Specified mode
        /// </summary>
        public QCode.VoiceOutput AudioMode { get; set; }

        /// <summary>
        ///     Validation
        /// </summary>
        /// <param name="provider">Service provider</param>
        public override void validate(IServiceProvider provider)
        {
            IErrorCollect msg = provider.GetService<IErrorCollect>();
            var optionSrv = provider.GetService<IOptionService>();

            // The checks form an else-if chain, so at most one error is added, and only for the
            // mode actually selected; a mode outside these three is never reported here.
            if (AudioMode == QCode.VoiceOutput.PWM && !optionSrv.Body.Supports(HardwareFunction.Audio_PWM))
            {
                // The message argument is the mode's QcText rendering, so the error names the
                // unsupported mode itself.
                msg.Add(Location, QCodeErrorId.CS0245, QCode.VoiceOutput.PWM.QcText());
            }
            else
                if (AudioMode == QCode.VoiceOutput.DAC && !optionSrv.Body.Supports(HardwareFunction.Audio_DAC))
            {
                msg.Add(Location, QCodeErrorId.CS0245, QCode.VoiceOutput.DAC.QcText());
            }
            else
                if (AudioMode == QCode.VoiceOutput.OP_AMP && !optionSrv.Body.Supports(HardwareFunction.Audio_OP_AMP))
            {
                msg.Add(Location, QCodeErrorId.CS0245, QCode.VoiceOutput.OP_AMP.QcText());
            }
        }

        /// <summary>
        ///     Information collection
        /// </summary>
        /// <param name="provider">Service provider</param>
        public override void collectInformation(IServiceProvider provider)
        {
            var configSrv = provider.GetService<IProgramConfigService>();

            // AUDIO_MODE is set for every mode, OP_AMP included, before the mode-specific flag is
            // added.
            configSrv.Set(ConfigId.AUDIO_MODE);

            // Only PWM and DAC add a second flag; OP_AMP and any other value leave only AUDIO_MODE
            // set.
            switch (AudioMode)
            {
                case QCode.VoiceOutput.PWM:
                    configSrv.Set(ConfigId.AUDIO_PWM);
                    break;
                case QCode.VoiceOutput.DAC:
                    configSrv.Set(ConfigId.AUDIO_DAC);
                    break;
            }
        }

        /// <summary>
        ///     Code generation
        /// </summary>
        /// <param name="provider">Service provider</param>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Example: PWM yields M_QCI_AudioMode with argument 1, and DAC yields M_QCI_AudioMode
            // with argument 0.
            switch (AudioMode)
            {
                case QCode.VoiceOutput.PWM:
                    return new NyasmCommand("M_QCI_AudioMode", CodegenHelper.AsExpression(1));
                case QCode.VoiceOutput.DAC:
                    return new NyasmCommand("M_QCI_AudioMode", CodegenHelper.AsExpression(0));
            }

            // Reached for every mode other than PWM and DAC, OP_AMP included, even when validate
            // accepted it.
            throw new ApplicationException("should not reach here");
        }

        /// <summary>
        /// Forbidden in paths
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths => new List<PathType>()
        {
            PathType.FG, PathType.BG1, PathType.BG2, PathType.System,
            PathType.SFX1, PathType.SFX2, PathType.SFX3, PathType.SFX4, PathType.SFX5
        };
    }
}
