/*
 * When a section's file path changes, re-encodes the section under a lock on the section object.
 * Any pending work is cancelled first.
 */
using System.IO;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3LARule_SectionPathChanged : AbstractSectionRule<string>, INY3EncodeRule
    {
        public NY3LARule_SectionPathChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            lock (Section)
            {
                Section.Configure?.Cancel();

                // An existing file is encoded with Ignore temporarily cleared. The original flag
                // is inverted and passed on, so a previously ignored section is encoded with that
                // argument set to false.
                if (File.Exists(Section.Path.Value))
                {
                    var config = new EncodeSectionConfig(Project, Section, QIoType.NoSupport);
                    bool orgIgnore = config.Section.Ignore;
                    config.Section.Ignore = false;
                    EncodeFactory.EncodeVoiceFile(config, this, !orgIgnore);
                }
                else
                {
                    // A missing file empties the section's data and recalculates its ROM size and
                    // step output signals.
                    Section.ModifySectionData(new short[] { }, new byte[] { }, new byte[] { }, FileType.None, 0, 0);
                    NY3LARule.CalculateRomSize(Project, Section);
                    NY3LARule.ModifyStepOutputSignal(Project, Section);
                }
            }
        }

        /// <summary>
        /// Encoder callback: runs the shared finishing rule for the section and result; qio and
        /// audioEncodeType are not used.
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
