/*
 * Validates a new section file path before it is applied. When the path names an existing file,
 * the file is rejected if another section already uses it. Otherwise the file and the chip's IC
 * series are passed to EncodeFactory.IsSupportFile.
 */
using System;
using System.IO;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Rules;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// 區段路徑改變前的前置作業
    /// </summary>
    internal class NY3CBRule_BeforeSectionPathChanged : AbstractSectionRule<String>
    {
        public NY3CBRule_BeforeSectionPathChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            if(File.Exists(Value))
            {
                if (Project.VoiceSection.IsDuplicatedFile(Value, Section))
                {
                    // Throwing here stops the path change, and the message carries both the path
                    // and the section label.
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0020, Value, Section.Label));
                }
                else
                {
                    EncodeFactory.IsSupportFile(Project.Chip.ICSeries, Value);
                }
            }
        }
    }
}
