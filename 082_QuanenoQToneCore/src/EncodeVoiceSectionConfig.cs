/*
 * Encoding settings for a voice section, which can be read back with its voice type and can be
 * copied.
 */
namespace Quaneno.QTone.Core
{
	internal class EncodeVoiceSectionConfig:EncodeSectionConfig
	{
		public EncodeVoiceSectionConfig(QToneProject project, NY2VoiceSection section):
			base(project, section)
		{

		}

		internal NY2VoiceSection VoiceSection
		{
			get
			{
				// The "as" cast returns null instead of throwing when Section is not an
				// NY2VoiceSection.
				return Section as NY2VoiceSection;
			}
		}

		

		internal override EncodeSectionConfig Clone(System.Guid guid)
		{
			// The copy is built from the same project and section objects, so the original and the
			// copy share them.
			return new EncodeVoiceSectionConfig(Project, VoiceSection);
		}
	}
}
