/*
 * Handles NYW voice files. It runs the common checks, and then, when splitting is enabled, reports
 * MuteTimeOver15s once if any mute part of the split list lasts longer than 15 seconds.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.VoiceFileRules
{
    internal class NywValidateRule : CommonValidateRule
    {
        protected override bool accepts(IQCodeVoiceFile voice)
        {
            return voice.FileType == QCodeVoiceFileType.Nyw;
        }

        protected override void validateFile(IErrorCollect ec, IServiceProvider provider, IQCodeVoiceFile target)
        {
            base.validateFile(ec, provider, target);
            if (target.EnableSplit)
            {
                // MuteTimeInUs is in microseconds, so 15000000 is 15 s. A mute of 15000001 µs
                // fails and exactly 15000000 passes. The cast assumes an accepted Nyw file is a
                // QCodeNywFile.
                if ((target as QCodeNywFile).SplitList.Any(o => o.Type == VoiceSplitPartType.Mute && o.MuteTimeInUs > 15000000))
                {
                    ec.Add(target.Location, QCodeError.MuteTimeOver15s);
                }
            }
        }
    }
}
