/*
 * Shared base for voice-play steps, holding the SMode choice and the voice channel operand.
 * collectInformation sets the program configuration flags that turn on the PLAYV or PLAYVS play
 * support, according to SMode, for each path that can run the step. It also sets per-channel and
 * sentence flags, and validate requires a channel that passes the supported-channel rule.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    abstract class StepSystemFunctionPlayVBase : StepSystemFunctionPlayBase
    {
        /// <summary>
        /// Fixed by the constructor; it decides between the PLAYVS and PLAYV flags here and the VS
        /// or plain macros in the derived code generators.
        /// </summary>
        private bool sMode;

        public StepSystemFunctionPlayVBase(bool sMode)
        {
            this.sMode = sMode;
        }

        protected Boolean SMode { get { return sMode; } }
        public Operand Channel { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);

            var pc = provider.GetService<IProgramConfig>();
            if (IsBg1)
            {
                if (sMode) { pc.Set(ConfigId.BG1_PLAYVS); }
                else { pc.Set(ConfigId.BG1_PLAYV); }
            }
            else if (IsBg2)
            {
                if (sMode) { pc.Set(ConfigId.BG2_PLAYVS); }
                else { pc.Set(ConfigId.BG2_PLAYV); }
            }
            else
            {
                // A subroutine's flags follow every path it is used in, so one subroutine can set
                // BG1, BG2 and FG flags together.
                if (FgPath is QCodeSubroutine)
                {
                    var sub = FgPath as QCodeSubroutine;
                    if (sub.UsedInBg1)
                    {
                        if (sMode) { pc.Set(ConfigId.BG1_PLAYVS); }
                        else { pc.Set(ConfigId.BG1_PLAYV); }
                    }
                    if (sub.UsedInBg2)
                    {
                        if (sMode) { pc.Set(ConfigId.BG2_PLAYVS); }
                        else { pc.Set(ConfigId.BG2_PLAYV); }
                    }
                    if (sub.UsedInFg)
                    {
                        if (sMode) { pc.Set(ConfigId.FG_PLAYVS); }
                        else { pc.Set(ConfigId.FG_PLAYV); }
                    }
                }
                else
                {
                    if (sMode) { pc.Set(ConfigId.FG_PLAYVS); }
                    else { pc.Set(ConfigId.FG_PLAYV); }
                }
            }

            // Sentence flags are set only when the step's parent path is a QCodeSentence.
            bool inSentence = (this.ParentPath is QCodeSentence);

            if (this.Channel != null)
            {
                // Channels 0 to 7 each set their own flag; any other number sets no channel flag
                // here and is left to validate.
                switch (this.Channel.NumberValue)
                {
                    case 0:
                        pc.Set(ConfigId.VOICE_CH0);
                        if (inSentence) { pc.Set(ConfigId.SENTENCE_VOICE_CH0); }
                        break;
                    case 1:
                        pc.Set(ConfigId.VOICE_CH1);
                        if (inSentence) { pc.Set(ConfigId.SENTENCE_VOICE_CH1); }
                        break;
                    case 2:
                        pc.Set(ConfigId.VOICE_CH2);
                        if (inSentence) { pc.Set(ConfigId.SENTENCE_VOICE_CH2); }
                        break;
                    case 3:
                        pc.Set(ConfigId.VOICE_CH3);
                        if (inSentence) { pc.Set(ConfigId.SENTENCE_VOICE_CH3); }
                        break;
                    case 4:
                        pc.Set(ConfigId.VOICE_CH4);
                        if (inSentence) { pc.Set(ConfigId.SENTENCE_VOICE_CH4); }
                        break;
                    case 5:
                        pc.Set(ConfigId.VOICE_CH5);
                        if (inSentence) { pc.Set(ConfigId.SENTENCE_VOICE_CH5); }
                        break;
                    case 6:
                        pc.Set(ConfigId.VOICE_CH6);
                        if (inSentence) { pc.Set(ConfigId.SENTENCE_VOICE_CH6); }
                        break;
                    case 7:
                        pc.Set(ConfigId.VOICE_CH7);
                        if (inSentence) { pc.Set(ConfigId.SENTENCE_VOICE_CH7); }
                        break;
                    default:
                        break;
                }
            }

            if (inSentence)
            {
                pc.Set(ConfigId.SENTENCE_PLAYV);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var options = provider.GetService<IOptionService>();

            base.validate(ec, provider);

            // A missing channel is reported by itself; otherwise the channel is checked against
            // Info.SupportedVoiceChannels, with Info.VoiceChannelsText_ChannelOnly as the text for
            // the check.
            if (this.Channel == null)
            {
                ec.Add(Location, QCodeErrorId.ErrorInvalidOrMissingVoiceChannel);
            }
            else
            {
                ParameterRules.Apply(ParameterRules.IsChannel(Info.SupportedVoiceChannels, Info.VoiceChannelsText_ChannelOnly), Channel).PopulateTo(ec);
            }
        }


        /// <summary>
        /// Lists six path types where this step is not allowed; a new array is built on each read.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[]{PathType.MN_EV, 
                                      PathType.SN_EV_21, 
                                      PathType.SN_EV_LOSE, 
                                      PathType.SN_EV_WIN, 
                                      PathType.SN_FG, 
                                      PathType.ST_IN_LINE};
            }
        }
    }
}
