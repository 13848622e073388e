/*
 * Applies a new section path. Any encoding configuration attached to the section is cancelled
 * first. An existing file is then encoded through EncodeFactory, with results returned via
 * EncodeFinally. A missing file leaves the section empty, with its ROM size and step output
 * signals recomputed.
 */
using System;
using System.IO;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3CBRule_SectionPathChanged : AbstractSectionRule<String>, INY3EncodeRule
    {
        public NY3CBRule_SectionPathChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // Locking the section keeps two runs of this rule on the same section from
            // overlapping.
            lock (Section)
            {
                Section.Configure?.Cancel();
                if (File.Exists(Section.Path.Value))
                {
                    EncodeSectionConfig config = new EncodeSectionConfig(Project, Section);
                    
                    // Ignore is forced off for the new file, and whether it was already off is
                    // passed to the encoder as its last argument.
                    bool isok = config.Section.Ignore;
                    config.Section.Ignore = false;
                    
                    EncodeFactory.EncodeVoiceFile(config, this, isok == false);
                }
                else
                {
                    // With no file, the section is reset to empty built-in data with zero values,
                    // and its ROM size and step signals are recalculated from that state.
                    Section.ModifySectionData(new short[] { }, new byte[] { }, new byte[] { }, FileType.Buildin, 0, 0);
                    NY3CBRule.CalculateRomSize(Project, Section);
                    NY3CBRule.ModifyStepOutputSignal(Project, Section);
                }
            }
        }

        public void EncodeFinally(NY3Section section, 
            NY3EncodingResult result, 
            Boolean isChangePlaySpeed = true,
            QIoType qio = QIoType.Disable,
            AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            // Only section, result and isChangePlaySpeed reach the shared finishing rule.
            NY3CBRule.Encode_Finally_Rule(Project, section, result, isChangePlaySpeed);
        }
    }
}
