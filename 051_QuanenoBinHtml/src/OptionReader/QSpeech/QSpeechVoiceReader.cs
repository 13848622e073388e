/*
 * When the IC has a voice option, appends a "section" element under the document's first child.
 * The element holds a voice section table and, if a mute option exists, a mute section table. Each
 * table is filled from the bin file's section list with that option's fields and is dropped if it
 * gets no rows. A sub-title is added only when the getter contains the matching field.
 */
using Quaneno.Bin.Html.Util;
using Quaneno.Bin.Html.XmlLoader;
using Quaneno.Bin.Html.Xmls;
using System.Collections.Generic;
using System.Xml;

namespace Quaneno.Bin.Html.OptionReader.QSpeech
{
	internal class QSpeechVoiceReader : IXmlModifier
	{
		private const string VoiceSectionTitle = "**Voice Section:";
		private const string MuteSectionTitle = "**Mute Section:";
		private readonly IcOption _icOption;
		private readonly IOptionGetter _opgeter;

		public QSpeechVoiceReader(IcOption icOption, IOptionGetter opgeter)
		{
			_icOption = icOption;
			_opgeter = opgeter;
		}

		public void ModifyXml(XmlDocument xml, IBinFileWrap binfile)
		{
			if (_icOption.VoiceOption != null)
			{
				XmlNode sectionTable = FillSectionTable(xml, binfile);

				// The element is appended even when both tables were dropped, leaving an empty
				// "section".
				xml.FirstChild.AppendChild(sectionTable);
			}
		}

		private XmlNode FillSectionTable(XmlDocument xml, IBinFileWrap binfile)
		{
			var table = xml.CreateElement("section");
			
			XmlNode node = GetVoiceSection(xml, binfile);
			if (node != null)
				table.AppendChild(node);

			// The mute table is reached only through this path, so it appears only when the voice
			// option is also set.
			node = GetMuteSection(xml, binfile);
			if (node != null)
				table.AppendChild(node);

			return table;
		}

		private XmlNode GetVoiceSection(XmlDocument xml, IBinFileWrap binfile)
		{
			if (_icOption.VoiceOption == null) return null;

			IList<ISectionItem> list = binfile.GetVoiceSection();

			// The id is the filtered title, so both tables follow the same naming rule.
			SectionTable table = new SectionTable(VoiceSectionTitle, HtmlName.HtmlTagFilter(VoiceSectionTitle));
			SetVoiceSectionSubTitle(binfile, table);

			SectionTableUtil.Fill(table, binfile, list, _opgeter.Get(_icOption.VoiceOption));
			// A table with no rows is left out.
			if (table.RowCount == 0)
				return null;

			return table.GetElement(xml);
		}

		private XmlNode GetMuteSection(XmlDocument xml, IBinFileWrap binfile)
		{
			if (_icOption.MuteOption == null) return null;

			SectionTable table = new SectionTable(MuteSectionTitle, HtmlName.HtmlTagFilter(MuteSectionTitle));
			// The sub-title is set before Fill, as for the voice table.
			SetMuteSectionTitla(binfile, table);

			IList<ISectionItem> list = binfile.GetMuteSection();

			SectionTableUtil.Fill(table, binfile, list, _opgeter.Get(_icOption.MuteOption));
			if (table.RowCount == 0)
				return null;

			return table.GetElement(xml);
		}

		private void SetMuteSectionTitla(IBinFileWrap binfile, SectionTable table)
		{
			// If the getter has no mute sub-title field, the table gets no sub-title and no raw
			// text.
			if (!_opgeter.Contains(DP.Misc_MuteSectionSubTitle))
				return;

			IResult result = _opgeter.Get(DP.Misc_MuteSectionSubTitle).GetOption(binfile, binfile);
			table.SetSubTitle(result.GetText());
			table.SetRaw(result.GetRawText());
		}

		private void SetVoiceSectionSubTitle(IBinFileWrap binfile, SectionTable table)
		{
			// The same check applies to the voice sub-title. The bin file is passed as both the
			// target and the file.
			if (!_opgeter.Contains(DP.Misc_VoiceSectionSubTitle))
				return;

			IResult result = _opgeter.Get(DP.Misc_VoiceSectionSubTitle).GetOption(binfile, binfile);
			table.SetSubTitle(result.GetText());
			table.SetRaw(result.GetRawText());
		}
	}
}
