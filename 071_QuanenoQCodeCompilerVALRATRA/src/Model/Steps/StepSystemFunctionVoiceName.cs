/*
 * Models a step that selects a voice, named by label or by file name, on a channel.
 * collectInformation resolves a file name to its voice label, then sets PLAYV flags for each
 * context the step can run in, the DELAY and STOPD flags when the voice has split enabled, and a
 * flag for the channel. validate resolves the name again, reports a missing voice and records
 * whether the voice supports QIO. Both passes may overwrite VoiceName with the matching label.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    internal class StepSystemFunctionVoiceName : StepSystemFunction
    {
        private string voiceName;
        /// <summary>
        /// This is set to true only by validate, when the resolved voice supports QIO. It stays
        /// false if the voice is not found.
        /// </summary>
        private bool hasQIO;

        public Operand Channel { get; set; }

        public string VoiceName { get { return this.voiceName; } set { this.voiceName = value; } }

        public bool HasQIO { get { return this.hasQIO; } }

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig config = provider.GetService<IProgramConfig>();
            IVoiceFileService voiceFileService = provider.GetService<IVoiceFileService>();

            bool enSplit = false;

            // A name the voice file service does not already contain is compared, ignoring case,
            // with each voice file's name after its directory is stripped. The first match
            // replaces voiceName with that voice's label. Example: a file sounds\Hello.wav matches
            // the name hello.WAV.
            if (!voiceFileService.Contains(voiceName))
            {
                foreach (IQCodeVoiceFile voice in voiceFileService.AllVoiceFile)
                {
                    // The regex removes everything up to and including the last slash or
                    // backslash.
                    if (new Regex(@".*[\\/]").Replace(voice.FileName.Text, "").ToLower().Equals(voiceName.ToLower()))
                    {
                        voiceName = voice.Label;

                        // Both branches stop at the first match and differ only in having set
                        // enSplit. With no match, voiceName is kept and enSplit stays false.
                        if (voice.EnableSplit)
                        {
                            enSplit = true;

                            break;
                        }

                        break;
                    }
                }
            }
            else
            {
                if (voiceFileService.GetVoice(voiceName).EnableSplit)
                    enSplit = true;
            }

            // The flags follow the step's path: its own background, every context a subroutine is
            // used in, or the foreground. A split-enabled voice also adds the matching DELAY and
            // STOPD flags.
            if (this.IsBg1)
            {
                config.Set(ConfigId.BG1_PLAYV);
                if (enSplit)
                {
                    config.Set(ConfigId.BG1_DELAY);

                    config.Set(ConfigId.STOPD_BG1);
                }
            }
            else if (this.IsBg2)
            {
                config.Set(ConfigId.BG2_PLAYV);
                if (enSplit)
                {
                    config.Set(ConfigId.BG2_DELAY);

                    config.Set(ConfigId.STOPD_BG2);
                }

            }
            else if (this.FgPath is QCodeSubroutine)
            {
                QCodeSubroutine sPath = this.FgPath as QCodeSubroutine;

                if (sPath.UsedInBg1)
                {
                    config.Set(ConfigId.BG1_PLAYV);
                    if (enSplit)
                    {
                        config.Set(ConfigId.BG1_DELAY);

                        config.Set(ConfigId.STOPD_BG1);
                    }

                }

                if (sPath.UsedInBg2)
                {
                    config.Set(ConfigId.BG2_PLAYV);
                    if (enSplit)
                    {
                        config.Set(ConfigId.BG2_DELAY);

                        config.Set(ConfigId.STOPD_BG2);
                    }
                }

                if (sPath.UsedInFg)
                {
                    config.Set(ConfigId.FG_PLAYV);
                    if (enSplit)
                    {
                        config.Set(ConfigId.FG_DELAY);

                        config.Set(ConfigId.STOPD_FG);
                    }
                }
            }
            else
            {
                config.Set(ConfigId.FG_PLAYV);
                if (enSplit)
                {
                    config.Set(ConfigId.FG_DELAY);

                    config.Set(ConfigId.STOPD_FG);
                }
            }

            // Channel is dereferenced here without a null check, so it must be set before
            // collection. Values outside 0–7 set no channel flag.
            switch (this.Channel.NumberValue)
            {
                case 0:
                    config.Set(ConfigId.VOICE_CH0);
                    break;

                case 1:
                    config.Set(ConfigId.VOICE_CH1);
                    break;

                case 2:
                    config.Set(ConfigId.VOICE_CH2);
                    break;

                case 3:
                    config.Set(ConfigId.VOICE_CH3);
                    break;

                case 4:
                    config.Set(ConfigId.VOICE_CH4);
                    break;

                case 5:
                    config.Set(ConfigId.VOICE_CH5);
                    break;

                case 6:
                    config.Set(ConfigId.VOICE_CH6);
                    break;

                case 7:
                    config.Set(ConfigId.VOICE_CH7);
                    break;

            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();
            IVoiceFileService voiceFileService = provider.GetService<IVoiceFileService>();

            // Unlike collectInformation, validate checks Channel for null before checking its
            // range against the supported voice channels.
            if (this.Channel != null)
                ParameterRules.Apply(ParameterRules.IsChannel(Info.SupportedVoiceChannels, Info.VoiceChannelsText_NumberOrChannel), this.Channel).PopulateTo(ec);

            
            bool found = false;

            // A label match (ignoring case) keeps the name as it is. A match on the file-name part
            // rewrites voiceName to the label, so GetVoice below always receives a label.
            foreach (var voice in voiceFileService.AllVoiceFile)
            {
                if (voice.Label.Equals(this.voiceName, StringComparison.OrdinalIgnoreCase))
                {
                    found = true;

                    break;
                }
                else if (System.IO.Path.GetFileName(voice.FileName.Text).ToLower().Equals(this.voiceName.ToLower()))
                {
                    found = true;
                    this.voiceName = voice.Label;

                    break;
                }
            }

            // The error carries the name as written, because it is only rewritten on a match.
            if (!found)
            {
                ec.Add(this.Location, QCodeErrorId.VoiceFileNotFound, this.voiceName);
            }

            // GetVoice is only called once a match was found.
            if (found && voiceFileService.GetVoice(this.voiceName).SupportQIO)
                this.hasQIO = true;
        }

        protected override System.Collections.Generic.IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                // This step is rejected inside these subroutine kinds and in scenes.
                return new PathType[] { PathType.SubroutineFunction, 
                                              PathType.SubroutineJump, 
                                              PathType.SubroutineSleep, 
                                              PathType.SubroutinePlay,  
                                              PathType.SubroutineWarmUp, 
                                              PathType.Scene, };
            }
        }
    }
}
