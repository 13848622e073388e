/*
 * Checks a section's new path before it is applied, and only when the file exists. A duplicated
 * file for this section throws E0020 with the path and the section label; otherwise the file is
 * checked against the chip series.
 */
using System;
using System.IO;

using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Collection;

namespace Quaneno.QSpeech.Core.Rules.NY3 {
    /// <summary>
    /// NY3 Section Path 변경 전 이벤트 핸들러
    /// </summary>
    internal class NY3ACRule_BeforeSectionPathChanged : AbstractSectionRule<string> {
        public NY3ACRule_BeforeSectionPathChanged(QSpeechProject project) :
            base(project) {
        }

        public override void Excuse() {
            // A path to a missing file passes with no check at all.
            if (File.Exists(Value)) {
                if (Project.VoiceSection.IsDuplicatedFile(Value, Section)) {
                    throw new Exception(Factory.MessageFactory.GetMessage(ErrorCode.E0020, Value, Section.Label));
                }

                EncodeFactory.IsSupportFile(Project.Chip.ICSeries, Value);
            }
        }        
    }
}
