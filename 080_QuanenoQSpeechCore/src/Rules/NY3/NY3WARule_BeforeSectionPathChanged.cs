/*
 * Checks a proposed new audio file path for a section before it is applied. If the file exists, a
 * path the voice section reports as duplicated for this section is rejected with error E0020, and
 * the file is then checked against the chip's IC series.
 */
using System;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3WARule_BeforeSectionPathChanged : AbstractSectionRule<string>
    {
        public NY3WARule_BeforeSectionPathChanged(QSpeechProject project) : base(project)
        {

        }
        // 在变更前
        public override void Excuse()
        {
            
            // A path to a file that does not exist gets neither check and passes.
            if (System.IO.File.Exists(Value))
            {
                if (Project.VoiceSection.IsDuplicatedFile(Value, Section))
                {
                    // The error message gets the rejected path and the label of the section being
                    // changed.
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0020, Value, Section.Label));
                }

                EncodeFactory.IsSupportFile(Project.Chip.ICSeries, Value);
            }
        }
    }
}
