/*
 * When a section's encoding factor changes, cancels any running encoding and re-encodes the
 * section's file. If the file is missing, it empties the section data instead and updates ROM size
 * and step output signals.
 */
namespace Quaneno.QSpeech.Core.Rules.NY3
{
    using Quaneno.Audio.Encode.NY3;
    using Quaneno.Core;
    using Quaneno.QSpeech.Core.Collection;
    using Quaneno.QSpeech.Core.Factory;
    using System;

    internal class NY3PERule_SectionFactroChanged : AbstractSectionRule<VoiceEncodingFactor>, INY3EncodeRule
    {
        public NY3PERule_SectionFactroChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            lock (this.Section)
            {
                if (this.Section != null)
                {
                    // Any pending encoding for this section is cancelled before a new one is
                    // started.
                    this.Section.Configure?.Cancel();

                    if (System.IO.File.Exists(this.Section.Path.Value))
                    {
                        var config = new EncodeSectionConfig(this.Project, this.Section);
                        // The Ignore flag is left untouched and false is passed as the third
                        // argument; the result comes back through EncodeFinally.
                        EncodeFactory.EncodeVoiceFile(config, this, false);
                        return;
                    }

                    // A missing file leaves the section with empty samples and data and an Unknown
                    // file type, and ROM size and step output signals are then recalculated from
                    // that empty state.
                    this.Section.ModifySectionData(Array.Empty<short>(), Array.Empty<byte>(), Array.Empty<byte>(), FileType.Unknown);

                    NY3PERule.CalculateRomSize(this.Project, this.Section);
                    NY3PERule.ModifyStepOutputSignal(this.Project, this.Section);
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
