/*
 * Checks a proposed section file path before it is applied. When the file exists and the voice
 * section reports it as duplicated for this section, an E0020 error is thrown with the path and
 * section label. Otherwise the file is checked against the chip's IC series.
 */
using System;
using System.IO;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3LARule_BeforeSectionPathChanged : AbstractSectionRule<string>
    {
        public NY3LARule_BeforeSectionPathChanged(QSpeechProject project)
            : base(project) { }

        public override void Excuse()
        {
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
