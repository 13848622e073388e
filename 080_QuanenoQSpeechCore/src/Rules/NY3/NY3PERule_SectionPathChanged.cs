/*
 * After a section's path changes, cancels any encoding in progress and either re-encodes the new
 * file or, when it does not exist, clears the section and refreshes ROM size and step output
 * signals.
 */
namespace Quaneno.QSpeech.Core.Rules.NY3
{
    using Quaneno.Audio.Encode.NY3;
    using Quaneno.Core;
    using Quaneno.QSpeech.Core.Factory;
    using System;

    internal class NY3PERule_SectionPathChanged : AbstractSectionRule<string>, INY3EncodeRule
    {
        public NY3PERule_SectionPathChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // Locking the section keeps this rule from overlapping with other code that locks the
            // same section.
            lock (this.Section)
            {
                this.Section.Configure?.Cancel();

                if (System.IO.File.Exists(this.Section.Path.Value))
                {
                    var config = new EncodeSectionConfig(this.Project, this.Section);
                    // Ignore is captured and then cleared so the section gets encoded; its
                    // negation goes in as the third argument, so Ignore true passes false.
                    var isChangePlaySpeed = config.Section.Ignore;
                    config.Section.Ignore = false;
                    EncodeFactory.EncodeVoiceFile(config, this, !isChangePlaySpeed);
                    return;
                }

                // Empty arrays and FileType.Unknown clear the section's data before ROM size and
                // signals are recomputed.
                this.Section.ModifySectionData(Array.Empty<short>(), Array.Empty<byte>(), Array.Empty<byte>(), FileType.Unknown);

                NY3PERule.CalculateRomSize(this.Project, this.Section);
                NY3PERule.ModifyStepOutputSignal(this.Project, this.Section);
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
