using Quaneno.Audio.Encode.NY3;
using System;

namespace Quaneno.QSpeech.Core
{
	/// <summary>
	/// Encoding settings for one section, with the encode type fixed at construction.
	/// </summary>
	internal class EncodeSectionConfig
	{
		internal NY3Section Section { get; }

		internal QSpeechProject Project { get; }

		internal QIoType QIO { get; }

		internal AudioEncodeType AudioEncodeType { get; }

		internal EncodeSectionConfig(QSpeechProject project, NY3Section section, QIoType qio = QIoType.IO8bit)
		{
			Project = project;
			Section = section;
			QIO = qio;
			NY3Option? option = project.Option as NY3Option;
			// NY3PE uses 5-bit only when Oky2Select is 0 (On) and 4-bit otherwise, including when
			// there is no NY3 option. Other series use the option's EncodeType, or 5-bit when there
			// is no NY3 option.
			AudioEncodeType = ((project.Chip.Series == ChipSeries.NY3PE) ? ((option == null || option.Oky2Select.Value != 0) ? AudioEncodeType.BIT4 : AudioEncodeType.BIT5) : (option?.EncodeType.Value ?? AudioEncodeType.BIT5));
		}

		/// <summary>
		/// The guid is not used; the copy shares the same project and section.
		/// </summary>
		internal EncodeSectionConfig Clone(Guid guid)
		{
			return new EncodeSectionConfig(Project, Section, QIO);
		}
	}
}
