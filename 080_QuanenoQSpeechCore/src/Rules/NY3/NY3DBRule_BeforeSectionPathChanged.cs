/*
 * Checks a new audio path for a section before it is applied. When the file exists, a path
 * reported as duplicated for this section throws an error with the path and section label.
 */
namespace Quaneno.QSpeech.Core.Rules.NY3
{
    using Quaneno.QSpeech.Core.Collection;
    using Quaneno.QSpeech.Core.Factory;

    internal class NY3DBRule_BeforeSectionPathChanged : AbstractSectionRule<string>
    {
        public NY3DBRule_BeforeSectionPathChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // A path to a missing file passes with no checks at all.
            if (System.IO.File.Exists(Value))
            {
                if (Project.VoiceSection.IsDuplicatedFile(Value, Section))
                {
                    throw new System.Exception(MessageFactory.GetMessage(ErrorCode.E0020, Value, Section.Label));
                }

                // The file is then checked against the chip's IC series.
                EncodeFactory.IsSupportFile(Project.Chip.ICSeries, Value);

            }
        }
    }
}
