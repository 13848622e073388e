/*
 * Reacts to a change of a section's encoding factor. Any running encode is cancelled, and the
 * audio is re-encoded from the section's file, or the section data is cleared when the file is
 * missing. This object is passed as the encode callback, so EncodeFinally gets the result.
 */
using Quaneno.Audio.Encode.NY3;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3DBRule_SectionFactorChanged : AbstractSectionRule<VoiceEncodingFactor>, INY3EncodeRule
	{
        public NY3DBRule_SectionFactorChanged(QSpeechProject project) : base(project)
		{
        }

        public override void Excuse()
        {
            // The lock keeps the cancel, the encode start and the data reset of rules working on
            // the same section from interleaving.
            lock (Section)
            {
				if(Section != null)
				{
                    // The current encode is cancelled first, so the old result cannot arrive after
                    // the new one starts.
                    Section.Configure?.Cancel();
                    if (System.IO.File.Exists(Section.Path.Value))
                    {
                        EncodeFactory.EncodeVoiceFile(new EncodeSectionConfig(Project, Section, NY3DBRule.GetQIOType(Project)),this, false);
					}
                    else
                    {
                        // With no file, the section keeps empty samples and data and an UNKNOW
                        // type. The ROM size and step output signals are then recalculated from
                        // that empty state.
                        Section.ModifySectionData(new short[0], new byte[0], new byte[0], FileType.UNKNOW, 0, 0);
                        NY3DBRule.CalculateRomSize(Project, Section);
                        NY3DBRule.ModifyStepOutputSignal(Project, Section);
                    }
                }
            }
        }

        /// <summary>
        /// The finishing rule always receives BIT4 as the encode type, whatever is passed in here.
        /// </summary>
        public void EncodeFinally(NY3Section section, NY3EncodingResult result,bool isChangePlaySpeed = true, QIoType qio = QIoType.QIO, AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            NY3DBRule.Encode_Finally_Rule(Project, section, result,isChangePlaySpeed,qio, AudioEncodeType.BIT4);
        }
    }
}
