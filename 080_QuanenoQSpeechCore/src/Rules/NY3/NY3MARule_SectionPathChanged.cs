/*
 * Re-encodes a voice section after its source path changes, holding a lock on the section while it
 * cancels pending Configure work. An existing file is encoded through EncodeFactory with this rule
 * as the callback. A missing file clears the section data and recomputes ROM size and step output
 * signals. EncodeFinally forwards results to Encode_Finally_Rule.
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
    internal class NY3MARule_SectionPathChanged : AbstractSectionRule<string>, INY3EncodeRule
    {
        public NY3MARule_SectionPathChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            lock (this.Section)
            {
                this.Section.Configure?.Cancel();
                if (File.Exists(this.Section.Path.Value))
                {
                    EncodeSectionConfig config = new EncodeSectionConfig(this.Project, Section, NY3MARule.GetQIOType(this.Project));
                    // Ignore is saved and cleared before encoding, and its inverse is passed on,
                    // so a section that was ignored is encoded with false.
                    bool isIgnore = config.Section.Ignore;
                    config.Section.Ignore = false;
                    EncodeFactory.EncodeVoiceFile(config, this, !isIgnore);
                }
                else
                {
                    // With no file, the section is emptied so the ROM size and step output
                    // computed next reflect no audio.
                    this.Section.ModifySectionData(new short[0], new byte[0], new byte[0], FileType.UNKNOWN, 0, 0);
                    NY3MARule.CalculateRomSize(this.Project, this.Section);
                    NY3MARule.ModifyStepOutputSignal(this.Project, this.Section);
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
