/*
 * Forms the shared base for voice-play steps. It stores the S-mode switch and the Channel operand,
 * and in collectInformation sets PLAYV or PLAYVS flags for the path the step runs in, or for every
 * path a subroutine is used in. In non-S mode, PLAYVS is also set when a matching WAIT*_N flag was
 * already set. Sentence and per-channel flags follow. validate demands a channel and checks it
 * against the supported voice channels, and ForbiddenInPaths lists the path types given back to
 * the base class.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Infos;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY6.Model.Paths;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal abstract class StepSystemFunctionPlayVBase : StepSystemFunctionPlayBase
    {
        /// <summary>
        /// Fixed at construction; selects PLAYVS flags instead of PLAYV flags here, and the S
        /// command variants in derived code.
        /// </summary>
        private bool sMode;

        public StepSystemFunctionPlayVBase(bool sMode)
        {
            this.sMode = sMode;
        }

        protected bool SMode { get { return sMode; } }
        /// <summary>
        /// Stays null until assigned; validate reports V_CHANNEL_NOT_SET, while derived codegen
        /// reads Channel.NumberValue directly.
        /// </summary>
        public Operand Channel { get; set; }

        /// <summary>
        /// The base runs first; the flags are then chosen by path (BG1, BG2, or foreground, split
        /// by subroutine use) and by mode, followed by sentence and channel flags.
        /// </summary>
        override public void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            var programConfig = provider.GetService<IProgramConfigService>();
            if (IsBg1)
            {
                if (sMode)
                {
                    programConfig.Set(ConfigId.BG1_PLAYVS);
                }
                else
                {
                    programConfig.Set(ConfigId.BG1_PLAYV);
                    // IsAnySet only sees flags set before this call. A WAIT*_N flag set later by
                    // another step does not add PLAYVS here, so the result depends on the order in
                    // which steps are visited.
                    if (programConfig.IsAnySet(
                        ConfigId.BG1_WAITA_N,
                        ConfigId.BG1_WAITD_N,
                        ConfigId.BG1_WAITM_N,
                        ConfigId.BG1_WAITV_N))
                    {
                        programConfig.Set(ConfigId.BG1_PLAYVS);
                    }
                }
            }
            else if (IsBg2)
            {
                if (sMode)
                {
                    programConfig.Set(ConfigId.BG2_PLAYVS);
                }
                else
                {
                    programConfig.Set(ConfigId.BG2_PLAYV);
                    if (programConfig.IsAnySet(
                        ConfigId.BG2_WAITA_N,
                        ConfigId.BG2_WAITD_N,
                        ConfigId.BG2_WAITM_N,
                        ConfigId.BG2_WAITV_N))
                    {
                        programConfig.Set(ConfigId.BG2_PLAYVS);
                    }
                }
            }
            else
            {
                // A subroutine gets flags for each path that uses it (BG1, BG2 and FG
                // independently), because its code may run in any of them.
                if (FgPath is QCodeSubroutine)
                {
                    var subr = FgPath as QCodeSubroutine;
                    if (subr.UsedInBg1)
                    {
                        if (sMode)
                        {
                            programConfig.Set(ConfigId.BG1_PLAYVS);
                        }
                        else
                        {
                            programConfig.Set(ConfigId.BG1_PLAYV);
                            if (programConfig.IsAnySet(
                                ConfigId.BG1_WAITA_N,
                                ConfigId.BG1_WAITD_N,
                                ConfigId.BG1_WAITM_N,
                                ConfigId.BG1_WAITV_N))
                            {
                                programConfig.Set(ConfigId.BG1_PLAYVS);
                            }
                        }
                    }
                    if (subr.UsedInBg2)
                    {
                        if (sMode)
                        {
                            programConfig.Set(ConfigId.BG2_PLAYVS);
                        }
                        else
                        {
                            programConfig.Set(ConfigId.BG2_PLAYV);
                            if (programConfig.IsAnySet(
                                ConfigId.BG2_WAITA_N,
                                ConfigId.BG2_WAITD_N,
                                ConfigId.BG2_WAITM_N,
                                ConfigId.BG2_WAITV_N))
                            {
                                programConfig.Set(ConfigId.BG2_PLAYVS);
                            }
                        }
                    }
                    if (subr.UsedInFg)
                    {
                        if (sMode)
                        {
                            programConfig.Set(ConfigId.FG_PLAYVS);
                        }
                        else
                        {
                            programConfig.Set(ConfigId.FG_PLAYV);
                            if (programConfig.IsAnySet(
                                ConfigId.FG_WAITA_N,
                                ConfigId.FG_WAITD_N,
                                ConfigId.FG_WAITM_N,
                                ConfigId.FG_WAITV_N))
                            {
                                programConfig.Set(ConfigId.FG_PLAYVS);
                            }
                        }
                    }
                }
                else
                {
                    // A plain foreground step sets FG flags with the same rule: PLAYVS in S mode,
                    // otherwise PLAYV plus PLAYVS when any FG_WAIT*_N flag is already set.
                    if (sMode)
                        programConfig.Set(ConfigId.FG_PLAYVS);
                    else
                    {
                        programConfig.Set(ConfigId.FG_PLAYV);
                        if (programConfig.IsAnySet(
                            ConfigId.FG_WAITA_N,
                            ConfigId.FG_WAITD_N,
                            ConfigId.FG_WAITM_N,
                            ConfigId.FG_WAITV_N))
                        {
                            programConfig.Set(ConfigId.FG_PLAYVS);
                        }
                    }
                }
            }
            // Only a direct QCodeSentence parent counts; this decides the SENTENCE_PLAYV flag and
            // the SENTENCE_VOICE_CHn flags below.
            bool inSentence = false;
            if (this.ParentPath is QCodeSentence)
            {
                inSentence = true;
            }
            if (inSentence)
            {
                programConfig.Set(ConfigId.SENTENCE_PLAYV);
            }
            // Channels 0 to 5 each get VOICE_CHn, plus SENTENCE_VOICE_CHn inside a sentence; other
            // numbers set no channel flag and are left to validate.
            if (Channel != null)
            {
                switch (Channel.NumberValue)
                {
                    case 0:
                        programConfig.Set(ConfigId.VOICE_CH0);
                        if (inSentence)
                        {
                            programConfig.Set(ConfigId.SENTENCE_VOICE_CH0);
                        }
                        break;
                    case 1:
                        programConfig.Set(ConfigId.VOICE_CH1);
                        if (inSentence)
                        {
                            programConfig.Set(ConfigId.SENTENCE_VOICE_CH1);
                        }
                        break;
                    case 2:
                        programConfig.Set(ConfigId.VOICE_CH2);
                        if (inSentence)
                        {
                            programConfig.Set(ConfigId.SENTENCE_VOICE_CH2);
                        }
                        break;
                    case 3:
                        programConfig.Set(ConfigId.VOICE_CH3);
                        if (inSentence)
                        {
                            programConfig.Set(ConfigId.SENTENCE_VOICE_CH3);
                        }
                        break;
                    case 4:
                        programConfig.Set(ConfigId.VOICE_CH4);
                        if (inSentence)
                        {
                            programConfig.Set(ConfigId.SENTENCE_VOICE_CH4);
                        }
                        break;
                    case 5:
                        programConfig.Set(ConfigId.VOICE_CH5);
                        if (inSentence)
                        {
                            programConfig.Set(ConfigId.SENTENCE_VOICE_CH5);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// A missing channel returns early, so the channel range rule runs only when Channel is
        /// set; it checks against Info.SupportedVoiceChannels.
        /// </summary>
        override public void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            if (Channel == null)
            {
                ec.Add(this.Location, QCodeErrorId.V_CHANNEL_NOT_SET);
                return;
            }
            ParameterRules.Apply(
                ParameterRules.IsChannel(Info.SupportedVoiceChannels, Info.VoiceChannelsText_ChannelOnly),
                Channel).PopulateTo(ec);
        }

        /// <summary>
        /// Yields eight path types, including both QCodeBg1 and QCodeBg2, to the base class's
        /// forbidden-path handling.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                yield return PathType.PhotoSubroutine;
                yield return PathType.VideoSubroutine;
                yield return PathType.StorySubroutine;
                yield return PathType.StoryPicSubroutine;
                yield return PathType.StoryPicBgDummySubroutine;
                yield return PathType.PicBgDummySubroutine;
                yield return PathType.QCodeBg1;
                yield return PathType.QCodeBg2;
            }
        }
    }
}
