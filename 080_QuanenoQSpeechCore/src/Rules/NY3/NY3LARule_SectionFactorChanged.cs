/*
 * When a section's encoding factor changes, re-encodes that section, under a lock on the section
 * object. Mute sections are left untouched.
 */
using System.IO;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3LARule_SectionFactorChanged : AbstractSectionRule<VoiceEncodingFactor>, INY3EncodeRule
    {
        public NY3LARule_SectionFactorChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            lock (Section)
            {
                if (Section != null && Section.SectionType != SectionType.Mute)
                {
                    // Any pending work on the section is cancelled before a new encode starts.
                    Section.Configure?.Cancel();

                    if (File.Exists(Section.Path.Value))
                    {
                        // If the source file exists, a new encode starts with this rule as the
                        // callback, and EncodeFinally applies the shared finishing rule.
                        EncodeFactory.EncodeVoiceFile(new EncodeSectionConfig(Project, Section, QIoType.NoSupport), this, false);
                    }
                    else
                    {
                        // Without a source file, the section is emptied (no samples, no data,
                        // FileType.None, zero sizes). Its ROM size and the step output signals are
                        // then recalculated, so steps stop relying on the missing audio.
                        Section.ModifySectionData(new short[] { }, new byte[] { }, new byte[] { }, FileType.None, 0, 0);
                        NY3LARule.CalculateRomSize(Project, Section);
                        NY3LARule.ModifyStepOutputSignal(Project, Section);
                    }
                }
            }
        }

        /// <summary>
        /// Called when encoding ends: forwards the section and result to the shared finishing rule;
        /// qio and audioEncodeType are not used.
        /// </summary>
        public void EncodeFinally(
            NY3Section section,
            NY3EncodingResult result,
            bool isChangePlaySpeed = true,
            QIoType qio = QIoType.NoSupport,
            AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            NY3LARule.Encode_Finally_Rule(this.Project, section, result, isChangePlaySpeed);
        }
    }
}
