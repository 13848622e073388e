/*
 * Re-encodes voice sections whose source files changed on disk. Holding a lock on the section
 * list, it skips virtual sections and missing files and compares each file's last write time with
 * the one stored on the section. Changed sections go to EncodeFactory with this rule as the
 * callback, and EncodeFinally passes each result to the shared NY3 finishing rule.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Bin.Core;
using System.IO;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Tools;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3MARule_ReloadSection : AbstractRule<string>, INY3EncodeRule
    {
        public NY3MARule_ReloadSection(QSpeechProject project)
            : base(project)
        {
        }

        public override void Excuse()
        {
            // Locking Items keeps other code that locks the same object from working on the list
            // during the loop.
            lock (this.Project.VoiceSection.Items)
            {
                foreach (NY3Section section in this.Project.VoiceSection.Items)
                {
                    //虛擬檔案略過
                    if (section.IsVirtualPath) continue;
                    if (File.Exists(section.Path.Value))
                    {
                        var lastWriteTime = File.GetLastWriteTime(section.Path.Value);
                        // Any difference, older or newer, triggers re-encoding; an equal time
                        // skips the file.
                        if (section.LastWriteTime != lastWriteTime)
                        {
                            EncodeSectionConfig config = new EncodeSectionConfig(this.Project, section, NY3MARule.GetQIOType(this.Project));
                            // Ignore is read and then cleared before encoding, and its saved
                            // value, inverted, is passed on. A section that was ignored is
                            // therefore encoded with false, and one that was not is encoded with
                            // true.
                            bool isIgnore = config.Section.Ignore;
                            config.Section.Ignore = false;
                            EncodeFactory.EncodeVoiceFile(config, this, !isIgnore);
                        }
                    }
                }
            }
        }

        #region INY3EncodeRule 成员

        /// <summary>
        /// Forwards the section, the result, the play-speed flag and the QIO type to
        /// Encode_Finally_Rule.
        /// </summary>
        public void EncodeFinally(NY3Section section, Quaneno.Audio.Encode.NY3.NY3EncodingResult result, bool isChangePlaySpeed = true, Audio.Encode.NY3.QIoType qio = QIoType.NONE, AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            NY3MARule.Encode_Finally_Rule(this.Project, section, result, isChangePlaySpeed, qio);
        }

        #endregion
    }
}
