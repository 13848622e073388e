/*
 * Re-encodes voice-section files that changed on disk since they were last encoded, and passes
 * each encoding result to the shared NY3PE encode-finish rule.
 */
namespace Quaneno.QSpeech.Core.Rules.NY3
{
    using Quaneno.Audio.Encode.NY3;
    using Quaneno.Bin.Core.Options;
    using Quaneno.QSpeech.Core.Factory;

    internal class NY3PERule_ReloadSection : AbstractRule<string>, INY3EncodeRule
    {
        public NY3PERule_ReloadSection(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // The lock on the section list is held for the whole scan, which keeps out any other
            // code that locks the same list.
            lock (this.Project.VoiceSection.Items)
            {
                foreach (var section in this.Project.VoiceSection.Items)
                {
                    // Virtual paths and missing files are skipped, and only files whose write time
                    // differs from the stored one are re-encoded.
                    if (section.IsVirtualPath)
                        continue;

                    if (!System.IO.File.Exists(section.Path.Value))
                        continue;

                    var lastWriteTime = System.IO.File.GetLastWriteTime(section.Path.Value);

                    if (section.LastWriteTime != lastWriteTime)
                    {
                        var config = new EncodeSectionConfig(this.Project, section);
                        // The section's Ignore flag is read before it is cleared, and
                        // EncodeVoiceFile receives its negation as the third argument: Ignore true
                        // passes false.
                        bool isChangePlaySpeed = config.Section.Ignore;
                        config.Section.Ignore = false;
                        EncodeFactory.EncodeVoiceFile(config, this, !isChangePlaySpeed);
                    }
                }
            }
        }

        #region INY3EncodeRule Members

        /// <summary>
        /// Encoder callback: forwards the section, the result and isChangePlaySpeed to
        /// NY3PERule.Encode_Finally_Rule.
        /// </summary>
        public void EncodeFinally(NY3Section section, NY3EncodingResult result, bool isChangePlaySpeed = true, QIoType qio = default(QIoType), AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            NY3PERule.Encode_Finally_Rule(this.Project, section, result, isChangePlaySpeed);
        }

        #endregion INY3EncodeRule Members
    }
}
