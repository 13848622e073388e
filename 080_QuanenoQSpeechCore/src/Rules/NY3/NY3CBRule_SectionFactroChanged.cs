/*
 * When a section's encoding factor changes, cancels any encoding configuration attached to the
 * section and re-encodes its file. If the file is gone, it instead empties the section data and
 * recomputes its ROM size and step output signals. EncodeFinally receives the encoder's result.
 */
using System;
using System.IO;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// 錄音檔轉換後播放速度變化,修改步驟區段輸出訊號清單
    /// </summary>
    internal class NY3CBRule_SectionFactroChanged : AbstractSectionRule<VoiceEncodingFactor>, INY3EncodeRule
    {
        public NY3CBRule_SectionFactroChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            lock (Section)
            {
                if (Section != null)
                {
                    // Cancel is skipped when no configuration is attached.
                    Section.Configure?.Cancel();
                    if (File.Exists(Section.Path.Value))
                    {
                        // The Ignore flag is left as it is, and false is passed as the encoder's
                        // last argument.
                        EncodeFactory.EncodeVoiceFile(new EncodeSectionConfig(Project, Section), this, false);
                    }
                    else
                    {
                        // Empty sample and data arrays with zero values mark the section as
                        // built-in with no content; ROM size and step signals are then recomputed
                        // from that empty state.
                        Section.ModifySectionData(new short[] { }, new byte[] { }, new byte[] { }, FileType.Buildin, 0, 0);
                        NY3CBRule.CalculateRomSize(Project, Section);
                        NY3CBRule.ModifyStepOutputSignal(Project, Section);
                    }
                }
            }
        }

        public void EncodeFinally(NY3Section section, 
            NY3EncodingResult result, 
            Boolean isChangePlaySpeed = true,
            QIoType qio = QIoType.Disable,
            AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            // Only section, result and isChangePlaySpeed are forwarded to the shared finishing
            // rule.
            NY3CBRule.Encode_Finally_Rule(Project, section, result, isChangePlaySpeed);
        }
    }
}
