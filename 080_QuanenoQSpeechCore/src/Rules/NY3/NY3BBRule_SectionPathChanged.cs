/*
 * Re-encodes a section after its file path changes. Under a lock on the section, any pending
 * configuration is cancelled first. If the file exists, it is encoded with Ignore cleared and the
 * earlier Ignore value passed inverted to EncodeVoiceFile, and the method returns. If the path
 * points to no file, the section data are emptied and then mute, ROM size and step output signals
 * are recomputed in that order.
 */
using System;
using System.IO;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;
using static Quaneno.QSpeech.Core.Rules.NY3.NY3BBRule;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3BBRule_SectionPathChanged : AbstractSectionRule<string>, INY3EncodeRule
    {
        public NY3BBRule_SectionPathChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            lock (Section)
            {
                Section.Configure?.Cancel();
                if (File.Exists(Section.Path.Value))
                {
                    EncodeSectionConfig config = new EncodeSectionConfig(Project, Section);
                    var ignore = config.Section.Ignore;
                    config.Section.Ignore = false;
                    EncodeFactory.EncodeVoiceFile(config, this, !ignore);
                    return;
                }
                Section.ModifySectionData(Array.Empty<short>(), Array.Empty<byte>(), Array.Empty<byte>(), FileType.NONE, 0, 0);
                NY3BBRule.ModifyMute(Project, Section);
                NY3BBRule.CalculateRomSize(Project, Section);
                NY3BBRule.ModifyStepOutputSignal(Project, Section);
            }
        }

        /// <summary>
        /// Forwards the section, the result and isChangePlaySpeed to the shared post-encoding rule;
        /// the other parameters are ignored.
        /// </summary>
        public void EncodeFinally(NY3Section section, NY3EncodingResult result, bool isChangePlaySpeed = true, QIoType qio = QIoType.NONE, AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            NY3BBRule.Encode_Finally_Rule(Project, section, result, isChangePlaySpeed);
        }
    }
}
