/*
 * Re-encodes voice sections whose source file has changed on disk. For each section with a real,
 * existing path, the file's last write time is compared with the one stored on the section. A
 * mismatch starts encoding through EncodeFactory, which hands results back through EncodeFinally.
 */
using System;
using System.IO;
using Quaneno.Audio.Encode.NY3;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3CBRule_ReloadSection : AbstractRule<string>, INY3EncodeRule
    {
        public NY3CBRule_ReloadSection(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // The section list stays locked for the whole scan, so other code locking the same
            // list waits until each encode has been started.
            lock (Project.VoiceSection.Items)
            {
                foreach (NY3Section section in Project.VoiceSection.Items)
                {
                    // Virtual paths and missing files are skipped.
                    if (!section.IsVirtualPath)
                    {
                        if (File.Exists(section.Path.Value))
                        {
                            DateTime dateTime = File.GetLastWriteTime(section.Path.Value);
                            if (section.LastWriteTime != dateTime)
                            {
                                EncodeSectionConfig config = new EncodeSectionConfig(Project, section);
                                
                                // Ignore is cleared before encoding, and whether it had been false
                                // is passed to the encoder as its last argument.
                                bool isok = config.Section.Ignore;
                                config.Section.Ignore = false;
                                
                                EncodeFactory.EncodeVoiceFile(config, this, isok == false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Encoder callback: only section, result and isChangePlaySpeed are forwarded to the shared
        /// finishing rule.
        /// </summary>
        public void EncodeFinally(NY3Section section, 
            NY3EncodingResult result, 
            Boolean isChangePlaySpeed = true,
            QIoType qio = QIoType.Disable,
            AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            NY3CBRule.Encode_Finally_Rule(Project, section, result, isChangePlaySpeed);
        }
    }
}
