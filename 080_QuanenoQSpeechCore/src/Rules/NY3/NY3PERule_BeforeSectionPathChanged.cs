/*
 * Validates a new voice-section path before it is applied; a path with no existing file on disk
 * passes with no check at all.
 */
namespace Quaneno.QSpeech.Core.Rules.NY3
{
    using Quaneno.QSpeech.Core.Collection;
    using Quaneno.QSpeech.Core.Factory;
    using System;

    internal class NY3PERule_BeforeSectionPathChanged : AbstractSectionRule<string>
    {
        public NY3PERule_BeforeSectionPathChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            if (System.IO.File.Exists(this.Value))
            {
                // A file that the voice section collection reports as duplicated for this section
                // stops the change with error E0020, which names the path and the section label.
                if (this.Project.VoiceSection.IsDuplicatedFile(this.Value, this.Section))
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0020, this.Value, this.Section.Label));
                }

                // An existing file is then checked against the chip's IC series through
                // EncodeFactory.
                EncodeFactory.IsSupportFile(this.Project.Chip.ICSeries, this.Value);
            }
        }
    }
}
