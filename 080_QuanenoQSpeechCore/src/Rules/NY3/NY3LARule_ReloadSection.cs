/*
 * Re-encodes voice sections whose source file changed on disk. While holding the section list's
 * lock, each section with a real path whose file exists has its write time compared with the
 * recorded one. Any mismatch starts an encode through EncodeFactory, with this rule as the
 * callback. EncodeFinally then applies the shared end-of-encoding rule.
 */
using System;
using System.IO;
using Quaneno.Audio.Encode.NY3;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3LARule_ReloadSection : AbstractRule<string>, INY3EncodeRule
    {
        public NY3LARule_ReloadSection(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            lock (this.Project.VoiceSection.Items)
            {
                foreach (NY3Section section in this.Project.VoiceSection.Items)
                {
                    // Sections marked as virtual paths and files that no longer exist are skipped;
                    // they are not cleared here.
                    if (!section.IsVirtualPath && File.Exists(section.Path.Value))
                    {
                        DateTime lastWriteTime = File.GetLastWriteTime(section.Path.Value);
                        if (section.LastWriteTime != lastWriteTime)
                        {
                            EncodeSectionConfig config = new EncodeSectionConfig(this.Project, section, QIoType.NoSupport);
                            // Ignore is cleared so the encode runs. The original flag is inverted
                            // and passed along, so a section that was ignored is encoded with that
                            // argument set to false.
                            bool orgIgnore = config.Section.Ignore;
                            config.Section.Ignore = false;
                            EncodeFactory.EncodeVoiceFile(config, this, !orgIgnore);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Callback from the encoder: hands the section and result to the shared finishing rule.
        /// The qio and audioEncodeType arguments are not used.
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
