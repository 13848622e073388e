/*
 * Checks a new voice file path before it is applied to a section. An existing file that the
 * project flags as duplicated for this section is rejected with error E0020, and the file's
 * support is then checked against the chip's IC series.
 */
using System;
using System.IO;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Collection;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3PDRule_BeforeSectionPathChanged : AbstractSectionRule<string>
    {
        public NY3PDRule_BeforeSectionPathChanged(QSpeechProject project) : base(project)
        {
        }
        public override void Excuse()
        {
            // A path to a missing file skips both checks and passes.
            if (File.Exists(Value))
            {
                if (Project.VoiceSection.IsDuplicatedFile(Value, Section))
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0020, Value, Section.Label));
                }
                EncodeFactory.IsSupportFile(Project.Chip.ICSeries, Value);
            }
        }
    }
}
