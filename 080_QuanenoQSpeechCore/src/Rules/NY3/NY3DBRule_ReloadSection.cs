/*
 * Re-encodes voice files that changed on disk. While holding a lock on the voice item list, Excuse
 * skips virtual or missing paths and encodes each section whose file write time differs from its
 * stored LastWriteTime, passing itself as the rule. EncodeFinally forwards results to
 * NY3DBRule.Encode_Finally_Rule.
 */
using Quaneno.Audio.Encode.NY3;
using Quaneno.QSpeech.Core.Factory;
using System;
using System.IO;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3DBRule_ReloadSection : AbstractRule<string>, INY3EncodeRule
    {
        public NY3DBRule_ReloadSection(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            lock (Project.VoiceSection.Items)
            {
                foreach (NY3Section item in Project.VoiceSection.Items)
                {
                    if (item.IsVirtualPath || !File.Exists(item.Path.Value)) continue;

                    DateTime currentDateTime = File.GetLastWriteTime(item.Path.Value);

                    if (item.LastWriteTime != currentDateTime)
                    {
                        EncodeSectionConfig config = new EncodeSectionConfig(Project, item, NY3DBRule.GetQIOType(Project));

                        // Ignore is cleared so the section is encoded. Its earlier value sets the
                        // last argument, which is true only when the section was not ignored.
                        bool temp = config.Section.Ignore;
                        config.Section.Ignore = false;
                        EncodeFactory.EncodeVoiceFile(config, this, temp == false);
                    }
                }
            }
        }

        public void EncodeFinally(NY3Section section, NY3EncodingResult result, bool isChangePlaySpeed = true, QIoType qio = QIoType.DISABLE, AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            NY3DBRule.Encode_Finally_Rule(Project, section, result, isChangePlaySpeed, qio, AudioEncodeType.BIT4);
        }
    }
}
