/*
 * Checks a proposed new section path before it is applied. If the file exists, a path that the
 * voice section list reports as duplicated for this section throws error E0020 with the path and
 * the section label. Otherwise the file is passed to EncodeFactory.IsSupportFile for the chip's IC
 * series. A path to no existing file skips both checks.
 */
using System;
using System.IO;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3BBRule_BeforeSectionPathChanged : AbstractSectionRule<string>
    {
        public NY3BBRule_BeforeSectionPathChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            if (File.Exists(Value))
            {
                if (Project.VoiceSection.IsDuplicatedFile(Value, Section))
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0020, Value, Section.Label));
                EncodeFactory.IsSupportFile(Project.Chip.ICSeries, Value);
            }
        }


    }
}
