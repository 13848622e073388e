/*
 * Compiles a step that sets the playback frequency of one voice channel. collectInformation marks
 * voice-frequency use in the program config. validate rejects the step unless NY5 compatibility is
 * on, then checks the channel and a 4000–44100 Hz range. codegen emits M_QCI_VoiceFreq with the
 * channel number and the converted sample rate.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Validators;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    [System.ComponentModel.Browsable(false)]
    internal class StepFreq : StepSystemFunction, IUsageRestrictedStep,INY4plusStep
    {
        public bool SupportsNY4plus { get { return true; } }

        public Operand Channel { get; set; }
        public FrequencyModel Freq { get; set; }

        #region ICompilable メンバ
        public override void collectInformation(IServiceProvider provider)
        {
            var programConfig = provider.GetService<IProgramConfigService>();

            programConfig.Set(ConfigId.VOICE_FREQ);
        }
        
        public override void validate(IServiceProvider provider)
        {
            var error = provider.GetService<IErrorCollect>();
            var config = provider.GetService<IProgramConfigService>();
            var option = provider.GetService<IOptionService>();

            // Without NY5 compatibility only the availability error is reported, because the early
            // return skips the channel and frequency checks.
            if (option.NY5Compatible == false)
            {
                error.Add(Location, QCodeErrorId.PLAYF_ONLY_AVAILABLE_NY5);
                return;
            }

            ParameterRules.Apply(
                ParameterRules.IsChannel(Info.SupportedVoiceChannels, Info.VoiceChannelsText_NumberOnly), this.Channel).PopulateTo(error);

            // Both bounds are inclusive: 4000 and 44100 pass, while 3999 or 48000 add
            // FREQ_OUT_OF_RANGE.
            if (Freq.FrequencyInHz > 44100 || Freq.FrequencyInHz < 4000)
            {
                error.Add(Location, QCodeErrorId.FREQ_OUT_OF_RANGE);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();

            // The Hz value goes through Utility.convertSampleRate, and the macro's second argument
            // is that result, not the raw Hz.
            int sampleRate = Utility.convertSampleRate(Freq.FrequencyInHz);

            return new NyasmCommand("M_QCI_VoiceFreq", 
                CodegenHelper.AsExpression(this.Channel.NumberValue),
                CodegenHelper.AsExpression(sampleRate));
        }
        #endregion



        /// <summary>
        /// A new list is built on every read, and the step is refused inside ruby, the three RT
        /// paths, if/elseif/else, for and loop.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new List<PathType> {
                    PathType.RUBY, PathType.RT_TOP, PathType.RT_RUBY, PathType.RT_BODY,
                    PathType.IF, PathType.ELSEIF, PathType.ELSE, PathType.FOR, PathType.LOOP };
            }
        }
    }
}
