/*
 * Turns an audio-output selection into a hardware check, program configuration flags and one
 * assembler command. validate asks the option service whether the target body supports the chosen
 * output, collectInformation records which audio flags the program needs, and codegen emits
 * M_QCI_AudioMode with a numeric mode code. All three methods switch on the same AudioMode value
 * but handle different sets of cases, so a new mode must be added to each switch separately. The
 * step is barred from wheel, shift, watch, double-tap and long-press paths and from hotkey events.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps {
    using System;
    using System.Collections.Generic;

    using VoiceOutput = Quaneno.QCode.VoiceOutput;

    using Quaneno.QCode.Compiler.Util;

    using Quaneno.QCode.Compiler.CodeGen.Nyasm;


    using Validators;

    using Services;



    using Quaneno.Core;

    internal class StepSystemFunctionAudioMode : StepSystemFunction {
        public VoiceOutput AudioMode { get; set; }

        /// <summary>
        /// Each of the three accepted modes maps to one HardwareFunction, and the error carries the
        /// mode's QcText so the message names the rejected output.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            IOptionService opts = provider.GetService<IOptionService>();

            switch (this.AudioMode) {
                case VoiceOutput.PWM:
                    if (!opts.Body.Supports(HardwareFunction.PWM)) {
                        ec.Add(this.Location, QCodeErrorId.CFG_INVALID_AUDIO_MODE, VoiceOutput.PWM.QcText());
                    }
                    break;
                case VoiceOutput.Spi:
                    if (!opts.Body.Supports(HardwareFunction.AudioSPI)) {
                        ec.Add(this.Location, QCodeErrorId.CFG_INVALID_AUDIO_MODE, VoiceOutput.Spi.QcText());
                    }
                    break;
                case VoiceOutput.ParallelPort:
                    if (!opts.Body.Supports(HardwareFunction.AudioPP)) {
                        ec.Add(this.Location, QCodeErrorId.CFG_INVALID_AUDIO_MODE, VoiceOutput.ParallelPort.QcText());
                    }
                    break;
                // Any mode other than PWM, Spi and ParallelPort is reported with the same
                // invalid-mode error, PwmSpi included.
                default:
                    ec.Add(this.Location, QCodeErrorId.CFG_INVALID_AUDIO_MODE, this.AudioMode.QcText());
                    break;
            }
        }

        public override void collectInformation(System.IServiceProvider provider) {
            IProgramConfig progConfig = provider.GetService<IProgramConfig>();
            switch (this.AudioMode) {
                case VoiceOutput.Spi:
                    progConfig.Set(ConfigId.AUDIO_DAC);
                    break;
                case VoiceOutput.ParallelPort:
                    progConfig.Set(ConfigId.AUDIO_PP);
                    break;
                case VoiceOutput.PWM:
                    progConfig.Set(ConfigId.AUDIO_PWM);
                    break;
                // PwmSpi sets both flags, the union of the PWM and Spi cases above.
                case VoiceOutput.PwmSpi:
                    progConfig.Set(ConfigId.AUDIO_PWM);
                    progConfig.Set(ConfigId.AUDIO_DAC);
                    break;
            }
        }

        public override INyasmCode codegen(System.IServiceProvider provider) {

            // Mode codes are PWM 1, ParallelPort 2 and Spi 3, so Spi emits M_QCI_AudioMode 3; any
            // other mode throws ArgumentException instead of producing code.
            switch (this.AudioMode) {
                case VoiceOutput.Spi:
                    return new NyasmCommand("M_QCI_AudioMode", new NyasmNumberExpression(3));
                case VoiceOutput.ParallelPort:
                    return new NyasmCommand("M_QCI_AudioMode", new NyasmNumberExpression(2));
                case VoiceOutput.PWM:
                    return new NyasmCommand("M_QCI_AudioMode", new NyasmNumberExpression(1));
                default:
                    throw new ArgumentException("should not be here");
            }
        }
        protected override IEnumerable<PathType> ForbiddenInPaths {
            get {
                return new PathType[] { 
                    PathType.WHEEL_PATH,
                    PathType.SHIFT_PATH,
                    PathType.WATCH_PATH,
                    PathType.DOUBLETAP_PATH,
                    PathType.LONGPRESS_PATH,
                    PathType.HOTKEY_EVENT};
            }
        }
    }
}
