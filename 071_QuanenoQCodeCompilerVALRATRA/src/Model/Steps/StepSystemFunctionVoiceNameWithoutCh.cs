/*
 * Resolves the voice that a voice-name step refers to and records which playback features the
 * compiled program needs. collectInformation first looks the name up through the voice service. If
 * that fails, it compares the name with each voice file's name stripped of its directory and
 * rewrites voiceName to the matching file's label. Each layer the step runs in then sets its PLAYV
 * flag, and also its DELAY and STOPD flags when the voice has splitting enabled. validate repeats
 * the search, reports a name that matches nothing, and sets HasQIO when the found voice supports
 * it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler.VALRATRA.Services;
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    internal class StepSystemFunctionVoiceNameWithoutCh : StepSystemFunction
    {
        private string voiceName;
        /// <summary>
        /// Set only by validate, and only when the voice is found and supports it; it stays false
        /// until then.
        /// </summary>
        private bool hasQIO;
        public StepSystemFunctionVoiceNameWithoutCh()
        {
        }
        public string VoiceName
        {
            get
            {
                return this.voiceName;
            }
            set
            {
                this.voiceName = value;
            }
        }
        public bool HasQIO
        {
            get
            {
                return this.hasQIO;
            }
        }
        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig config = provider.GetService<IProgramConfig>();
            IErrorCollect errorCollect = provider.GetService<IErrorCollect>();
            IVoiceFileService voiceFileService = provider.GetService<IVoiceFileService>();
            // The error is recorded but collection continues, so the config flags below are still
            // set.
            if (this.InInterrupt)
                errorCollect.Add(this.Location, QCodeErrorId.INTERRUPT_ARG_MISUSED, (object)"voicename");
            // True only when the resolved voice has EnableSplit; it decides whether each layer
            // also gets its DELAY and STOPD flags.
            bool necessity = false;
            if (!voiceFileService.Contains(this.voiceName))
            {
                foreach (IQCodeVoiceFile voiceFile in voiceFileService.AllVoiceFile)
                {
                    // The greedy pattern removes everything up to the last slash or backslash, so
                    // "snd\Intro.WAV" becomes "intro.wav" and matches a name of "INTRO.wav"; the
                    // first matching file wins.
                    if (new Regex(".*[\\\\/]").Replace(voiceFile.FileName.Text, "").ToLower().Equals(this.voiceName.ToLower()))
                    {
                        // Rewriting to the label lets later lookups by label, such as GetVoice in
                        // validate, find this voice.
                        this.voiceName = voiceFile.Label;
                        if (!voiceFile.EnableSplit)
                            break;
                        necessity = true;
                        break;
                    }
                }
            }
            else if (voiceFileService.GetVoice(this.VoiceName).EnableSplit)
                necessity = true;
            // The layers are tested independently, so a step marked for several layers sets flags
            // for each of them.
            if (this.IsBg1)
            {
                config.Set(ConfigId.BG1_PLAYV);
                if (necessity)
                {
                    config.Set(ConfigId.BG1_DELAY);
                    config.Set(ConfigId.STOPD_BG1);
                }
            }
            if (this.IsBg2)
            {
                config.Set(ConfigId.BG2_PLAYV);
                if (necessity)
                {
                    config.Set(ConfigId.BG2_DELAY);
                    config.Set(ConfigId.STOPD_BG2);
                }
            }
            if (!this.IsFg)
                return;
            config.Set(ConfigId.FG_PLAYV);
            if (!necessity)
                return;
            config.Set(ConfigId.FG_DELAY);
            config.Set(ConfigId.STOPD_FG);
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            provider.GetService<IOptionService>();
            IVoiceFileService voiceFileService = provider.GetService<IVoiceFileService>();
            ec.Add(this.Location, QCodeErrorId.VIOLATE_DATACH_VALUE, new object[0]);
            bool voiceFound = false;
            foreach (IQCodeVoiceFile voiceFile in voiceFileService.AllVoiceFile)
            {
                // Within one file the label is tried before the file name, but files are visited
                // in order, so an earlier file's name match beats a later file's label match.
                if (voiceFile.Label.Equals(this.voiceName, StringComparison.OrdinalIgnoreCase))
                {
                    voiceFound = true;
                    break;
                }
                if (new Regex(".*[\\\\/]").Replace(voiceFile.FileName.Text, "").ToLower().Equals(this.voiceName.ToLower()))
                {
                    voiceFound = true;
                    this.voiceName = voiceFile.Label;
                    break;
                }
            }
            if (!voiceFound)
                ec.Add(this.Location, QCodeErrorId.NOT_DEFINED_PATH, (object)this.voiceName);
            if (!voiceFound || !voiceFileService.GetVoice(this.voiceName).SupportQIO)
                return;
            this.hasQIO = true;
        }
    }
}
