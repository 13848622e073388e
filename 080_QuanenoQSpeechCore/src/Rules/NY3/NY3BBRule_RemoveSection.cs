/*
 * Handles removal of a voice section. Nothing happens unless the removed section's file exists. In
 * that case, when the list holds more than one section and any of them has an existing file, the
 * removed section is re-encoded under a lock, or cleared if its file is gone by then.
 * GlobalRule_NY3B.RemoveSection is then called for the section.
 */
using System;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;
using System.IO;
using static Quaneno.QSpeech.Core.Rules.NY3.NY3BBRule;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3BBRule_RemoveSection : AbstractSectionRule<NY3Section>, INY3EncodeRule
    {
        public NY3BBRule_RemoveSection(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            if (File.Exists(Section.Path.Value))
            {
                // Scans from the last index down. The first index whose file exists ends the loop,
                // so the locked block runs at most once. The index only decides whether that block
                // runs; the block always works on Section itself.
                if (Project.VoiceSection.Items.Count > 1)
                    for (var i = Project.VoiceSection.Items.Count - 1; i >= 0; i--)
                        if (File.Exists(Project.VoiceSection[i].Path.Value))
                        {
                            lock (Section)
                            {
                                // Pending configuration of the section is cancelled before it is
                                // re-encoded or cleared.
                                Section.Configure?.Cancel();
                                if (File.Exists(Section.Path.Value))
                                {
                                    EncodeFactory.EncodeVoiceFile(new EncodeSectionConfig(Project, Section), this, false);
                                    break;
                                }
                                // When the file no longer exists, the section data are emptied,
                                // and then mute, ROM size and step output signals are recomputed
                                // in that order.
                                Section.ModifySectionData(Array.Empty<short>(), Array.Empty<byte>(), Array.Empty<byte>(), FileType.NONE, 0, 0);
                                NY3BBRule.ModifyMute(Project, Section);
                                NY3BBRule.CalculateRomSize(Project, Section);
                                NY3BBRule.ModifyStepOutputSignal(Project, Section);
                            }
                            break;
                        }
                GlobalRule_NY3B.RemoveSection(Project, Section);
            }
        }

        /// <summary>
        /// Only the section, the result and isChangePlaySpeed are forwarded to the shared
        /// post-encoding rule.
        /// </summary>
        public void EncodeFinally(NY3Section section, NY3EncodingResult result, bool isChangePlaySpeed = true, QIoType qio = QIoType.NONE, AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            NY3BBRule.Encode_Finally_Rule(Project, section, result, isChangePlaySpeed);
        }
    }
}
