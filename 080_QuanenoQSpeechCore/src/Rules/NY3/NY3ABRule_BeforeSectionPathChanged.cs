/*
 * Checks a new voice file path for a section before it takes effect. A path that does not exist
 * passes unchecked. For an existing file, a path that VoiceSection reports as duplicated for this
 * section throws an exception built from message E0020 with the path and section label; otherwise
 * the chip series support check runs.
 */
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using System;
using System.IO;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3ABRule_BeforeSectionPathChanged : AbstractSectionRule<string>
    {
        public NY3ABRule_BeforeSectionPathChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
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
