/*
 * Re-encodes a section after its encoding factor changes. Under a lock on the section, a section
 * whose type is not Voice has any pending configuration cancelled. It is then re-encoded if its
 * file exists, or has its data emptied and its voice ROM size recalculated if not. Sections of
 * type Voice are left untouched. EncodeFinally applies the shared post-encoding rule.
 */
using System;
using System.IO;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using static Quaneno.QSpeech.Core.Rules.NY3.NY3BBRule;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3BBRule_SectionFactorChanged : AbstractSectionRule<VoiceEncodingFactor>, INY3EncodeRule
    {
        public NY3BBRule_SectionFactorChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            lock (Section)
            {
                if (Section != null && Section.SectionType != SectionType.Voice)
                {
                    Section.Configure?.Cancel();
                    if (File.Exists(Section.Path.Value))
                    {
                        // Unlike a path change, the section is encoded with false as the third
                        // argument and its Ignore flag is not changed.
                        EncodeFactory.EncodeVoiceFile(new EncodeSectionConfig(Project, Section), this, false);
                        return;
                    }
                    // With no file, only the voice ROM size is updated; mute and step output
                    // signals are not recomputed here as they are after a path change.
                    Section.ModifySectionData(Array.Empty<short>(), Array.Empty<byte>(), Array.Empty<byte>(), FileType.NONE, 0, 0);
                    Project.CalculateVoiceRomSize(Section);
                }
            }
        }

        public void EncodeFinally(NY3Section section, NY3EncodingResult result, bool isChangePlaySpeed = true, QIoType qio = QIoType.NONE, AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            NY3BBRule.Encode_Finally_Rule(Project, section, result, isChangePlaySpeed);
        }
    }
}
