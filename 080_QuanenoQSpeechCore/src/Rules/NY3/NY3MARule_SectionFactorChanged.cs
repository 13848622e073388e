/*
 * Re-encodes a voice section after its encoding factor changes. Holding a lock on the section, it
 * cancels any pending Configure work. It then re-encodes the existing source file through
 * EncodeFactory with this rule as the callback, or, if the file is gone, clears the section data
 * and recomputes ROM size and step output signals. EncodeFinally hands results to the shared NY3
 * finishing rule.
 */
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Core;
using System.IO;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Audio;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3MARule_SectionFactorChanged : AbstractSectionRule<VoiceEncodingFactor>, INY3EncodeRule
    {
        public NY3MARule_SectionFactorChanged(QSpeechProject project) : base(project) { }
        protected System.Globalization.CultureInfo CultureInfo { get; private set; }


        public override void Excuse()
        {
            lock (this.Section)
            {
                if (this.Section != null)
                {
                    // The null-conditional call skips the cancel when no Configure object is
                    // attached.
                    this.Section.Configure?.Cancel();
                    if (File.Exists(this.Section.Path.Value))
                    {
                        EncodeSectionConfig config = new EncodeSectionConfig(this.Project, Section, NY3MARule.GetQIOType(this.Project));
                        // The Ignore flag is left as it is here, and false is passed to the
                        // encoder.
                        EncodeFactory.EncodeVoiceFile(config, this, false);
                    }
                    else
                    {
                        // Empty sample and byte arrays with zero sizes stand for no audio; ROM
                        // size and step output are recomputed afterwards from the cleared section.
                        this.Section.ModifySectionData(new short[0], new byte[0], new byte[0], FileType.UNKNOWN, 0, 0);
                        NY3MARule.CalculateRomSize(this.Project, this.Section);
                        NY3MARule.ModifyStepOutputSignal(this.Project, this.Section);
                    }
                }
            }
        }

        #region INY3EncodeRule 成员

        public void EncodeFinally(NY3Section section, Quaneno.Audio.Encode.NY3.NY3EncodingResult result, bool isChangePlaySpeed = true, Audio.Encode.NY3.QIoType qio = QIoType.NONE, AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            NY3MARule.Encode_Finally_Rule(this.Project, section, result, isChangePlaySpeed, qio);
        }

        #endregion
    }
}
