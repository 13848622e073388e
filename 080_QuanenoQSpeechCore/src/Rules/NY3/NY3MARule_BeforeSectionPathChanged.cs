/*
 * Checks a new audio path for a voice section before it is accepted. For an existing file, a path
 * the voice sections report as duplicated for this section raises error E0020 with the path and
 * section label, and the file is then checked against the chip's IC series.
 */
using System;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Audio.Encode;
using System.IO;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3MARule_BeforeSectionPathChanged : AbstractSectionRule<string>
    {
        public NY3MARule_BeforeSectionPathChanged(QSpeechProject project)
            : base(project)
        {
        }

        public override void Excuse()
        {
            // A path that does not exist skips every check here, so no error is raised for it.
            if (File.Exists(this.Value))
            {
                if (this.Project.VoiceSection.IsDuplicatedFile(this.Value, this.Section))
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0020, this.Value, this.Section.Label));
                }
                EncodeFactory.IsSupportFile(this.Project.Chip.ICSeries, this.Value);
            }
        }
    }
}
