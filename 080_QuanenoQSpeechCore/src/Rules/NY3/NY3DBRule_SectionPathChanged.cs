/*
 * Reacts to a new file path for a section. The section's running encode is cancelled, and then
 * either the new file is encoded or the section's data is cleared, with the ROM size and step
 * output signals recalculated. This object handles the encode result through EncodeFinally.
 */
using Quaneno.Audio.Encode.NY3;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3DBRule_SectionPathChanged : AbstractSectionRule<string>, INY3EncodeRule
	{
        public NY3DBRule_SectionPathChanged(QSpeechProject project) : base(project)
		{
        }

        public override void Excuse()
        {
            lock (Section)
            {
                Section.Configure?.Cancel();
                if (System.IO.File.Exists(Section.Path.Value))
                {
                    var config = new EncodeSectionConfig(Project, Section, NY3DBRule.GetQIOType(Project));
                    // The Ignore flag is read and then cleared, so the new file is encoded even
                    // for a section marked ignored. The third argument is true only when the
                    // section was not ignored.
                    var isIgnore = config.Section.Ignore;
                    config.Section.Ignore = false;
					EncodeFactory.EncodeVoiceFile(config,this, !isIgnore);
				}
                else
                {
                    // A path with no file behind it leaves the section empty, with an UNKNOW type.
                    Section.ModifySectionData(new short[0], new byte[0], new byte[0], FileType.UNKNOW, 0, 0);
                    NY3DBRule.CalculateRomSize(Project, Section);
                    NY3DBRule.ModifyStepOutputSignal(Project, Section);
                }

            }
        }

        /// <summary>
        /// Sends the result to the shared finishing rule, always with BIT4 as the encode type.
        /// </summary>
        public void EncodeFinally(NY3Section section, NY3EncodingResult result, bool isChangePlaySpeed = true, QIoType qio = QIoType.QIO, AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            NY3DBRule.Encode_Finally_Rule(Project, section, result, isChangePlaySpeed, qio, AudioEncodeType.BIT4);
        }
    }
}
