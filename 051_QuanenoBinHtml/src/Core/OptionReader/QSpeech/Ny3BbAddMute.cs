namespace Quaneno.Bin.Html.Core.OptionReader.QSpeech
{
    using Quaneno.Bin.Html.Core.RuleCondition;
    using Quaneno.Bin.Html.Core.Xmls;
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using XmlLoader;

    /// <summary>
    /// New NY3BB auto insert mute section and step into xml.
    /// </summary>
    internal class Ny3BbAddMute : IXmlModifier
    {
        private readonly IConfigImp _config;
        private readonly IcOption _icOption;
        private readonly IOptionGetter _opget;

        public Ny3BbAddMute(IConfigImp config, IcOption icOption, IOptionGetter opget)
        {
            _config = config;
            _icOption = icOption;
            _opget = opget;
        }

        public void ModifyXml(XmlDocument xml, IBinFileWarp binfile)
        {
            if (_config.DocType != DocType.InternalConfirmTable)
            {
                return;
            }

            var cond = new OnBinfileSwitch(OptionItem.Value_90OptionOn, SwitchType.On);
            if (!cond.True(binfile, binfile))
            {
                return;
            }

            InsertVoiceMute(xml, binfile);
            InsertMuteStep(xml);
        }

        private void InsertVoiceMute(XmlDocument xml, IBinFileWarp binfile)
        {
            var projNode = xml.SelectSingleNode("/project");
            if (projNode == null) return;
            var sections = projNode.SelectNodes("section");
            if (sections == null) return;
            // "*Voice Section"
            var tables = sections[1].SelectNodes("table");
            if (tables == null) return;
            // The first table of this section holds the voice rows, and its current row count
            // becomes the new voice index.
            var table = tables[0]; // voice content
            var rows = table.SelectNodes("row");
            if (rows == null) return;
            var rowCount = rows.Count;

            // sr
            var voiceSr = string.Empty;
            var voiceSrRaw = string.Empty;
            var srValue = 7000.0; // from binary default setting
            var result = binfile.GetOption(OptionItem.Value_SampleRate);
            if (result != null)
            {
                // The result must be an ITypeResult<double>, or the cast throws. Rates above 1000
                // print in thousands with up to two decimals: 7000 gives "7k" and 22050 gives
                // "22.05k".
                srValue = ((ITypeResult<double>)result).Value;
                if (srValue > 1000)
                {
                    voiceSr = string.Format("{0:0.##}k", srValue / 1000.0);
                }
                else
                {
                    voiceSr = string.Format("{0:0.##}", srValue);
                }
                voiceSrRaw = result.GetRawText();
            }

            // mute time
            var muteTimeMs = 16.0 / (srValue / 1000.0);
            _muteTimeStr = CountSecond(muteTimeMs);


            // These are fixed cell texts for the added voice row, keyed by display kind. The index
            // is "V" plus three upper hex digits, so 26 existing rows give "V01A" with raw "1a".
            var die = new Dictionary<DP, ShowText>
                                   {
                                       {DP.VoiceIndexHex, new ShowText("V" + rowCount.ToString("X3"), rowCount.ToString("x"))},
                                       {DP.VoiceFile, new ShowText("", "")},
                                       {DP.VoiceSr, new ShowText(voiceSr, voiceSrRaw)},

                                       {DP.VoiceFactor, new ShowText("6 M", "6")},
                                       {DP.VoiceRomSizeInternal, new ShowText("0H", "0")},
                                       {DP.VoiceTime, new ShowText("0.00ms", "0")},
                                       {DP.VoiceMuteLength, new ShowText("10H", "10")},
                                       {DP.VoiceMuteTime, new ShowText(_muteTimeStr, ((int)muteTimeMs).ToString("x"))},
                                       {DP.VoiceJumpRom, new ShowText("10H", "10")},
                                       {DP.VoiceTestJumpRom, new ShowText("0H", "0")},
                                   };
            var opts = _opget.Get(_icOption.VoiceOption);
            foreach (var op in opts)
            {
                // The id prefix is set on every field before any id is read, so each added cell's
                // id carries it.
                op.SetIdPrefix("voice_auto_add");
            }

            var row = new SectionTableRow();
            foreach (var op in opts)
            {
                // Every voice field's Display must be a key of the map above, or this lookup
                // throws KeyNotFoundException.
                var text = die[op.Display];
                row.AddColumn(new SectionTableColumn(op.GetId(), text.Text, text.Raw));
            }

            var rowXml = row.GetElement(xml);

            table.AppendChild(rowXml);
        }

        /// <summary>
        /// Creates an "**IO1:" table with no rows, appends it to the given section and returns it
        /// so a step row can be added. Headers come from named sentence fields, excluding the
        /// sentence and order columns.
        /// </summary>
        private XmlElement AddIo1SentenceTable(XmlDocument xml, XmlNode sections)
        {
            var table = new SectionTable("**IO1:", "io1");
            table.SetSubTitle("(IO1 Sentence Count: 1) (IO1 Step Count: 1)");
            var opts = _opget.Get(_icOption.Sentence);
            foreach (var op in opts)
            {
                if (!string.IsNullOrEmpty(op.GetName()) && (op.Display != DP.Sent_Sentence && op.Display != DP.Sent_Order))
                {
                    op.SetIdPrefix("sent_auto_add");
                    table.AddHeader(op.GetName());
                }
            }

            var result = table.GetElement(xml);
            sections.AppendChild(result);

            return result;
        }

        private void InsertMuteStep(XmlDocument xml)
        {
            var projNode = xml.SelectSingleNode("/project");
            if (projNode == null) return;
            var sections = projNode.SelectNodes("section");
            if (sections == null) return;
            // "*DAC Step Controller"
            var controllerTable = sections[2].SelectNodes("table");
            if (controllerTable == null) return;

            // With exactly one table, the step goes into it only if its title contains "IO1";
            // otherwise a new IO1 table is added first. A table without a title element gets no
            // step.
            if (controllerTable.Count == 1)
            {
                var title = controllerTable[0].SelectSingleNode("title");
                if (title==null)
                {
                    return;
                }

                if (title.InnerText.IndexOf("IO1", System.StringComparison.Ordinal) != -1)
                {
                    InsertMuteStepToTable(xml, controllerTable[0]);
                }
                else
                {
                    var io1Sentence = AddIo1SentenceTable(xml, sections[2]);
                    InsertMuteStepToTable(xml, io1Sentence);
                }
            }
            else
            {
                // With several tables, the step is added to the last one.
                InsertMuteStepToTable(xml, controllerTable[controllerTable.Count - 1]);
            }
        }

        /// <summary>
        /// Holds the mute time text set by InsertVoiceMute and reused here for the step's total
        /// time.
        /// </summary>
        private string _muteTimeStr;

        private void InsertMuteStepToTable(XmlDocument xml, XmlNode table)
        {
            var Sentences = table.SelectNodes("row");
            if (Sentences == null) return;
            var rowCount = Sentences.Count;

            // The step index is the existing row count in three upper hex digits, so 3 rows give
            // "003" with raw "3". The step points at section M000 and shows the mute time with raw
            // "0".
            var mapText = new Dictionary<DP, ShowText>
                              {
                                  // For auto add
                                  {DP.Sent_StepIndexHex, new ShowText(string.Format("{0:X3}", rowCount), string.Format("{0:x}", rowCount))},
                                  {DP.Sent_SectionHex, new ShowText("M000", "00")},
                                  {DP.Sent_SectionDecimal, new ShowText("M000", "00")},
                                  {DP.Sent_Oky1, new ShowText("-", "0")},
                                  {DP.Sent_O1, new ShowText("-", "0")},
                                  {DP.Sent_TotalTime, new ShowText(_muteTimeStr, "0")},
                              };

            var opts = _opget.Get(_icOption.Sentence);
            foreach (var op in opts)
            {
                op.SetIdPrefix("sent_auto_add");
            }

            var row = new SectionTableRow();
            foreach (var op in opts)
            {
                // Only named fields whose Display has an entry in the map get a column; other
                // sentence fields are left out of the added row.
                if (!string.IsNullOrEmpty(op.GetName()) && mapText.ContainsKey(op.Display))
                {
                    var text = mapText[op.Display];
                    row.AddColumn(new SectionTableColumn(op.GetId(), text.Text, text.Raw));
                }
            }
            var rowXml = row.GetElement(xml);
            table.AppendChild(rowXml);
        }

        /// <summary>
        /// Formats a time in milliseconds with two decimals and switches to seconds above 1000 ms:
        /// 2.2857 gives "2.29ms" and 2000 gives "2.00s".
        /// </summary>
        private string CountSecond(double muteTime)
        {
            if (muteTime > 1000)
            {
                muteTime = muteTime / 1000.0;
                return string.Format("{0:0.00}s", muteTime);
            }
            return string.Format("{0:0.00}ms", muteTime);
        }

        private class ShowText
        {
            public readonly string Raw;
            public readonly string Text;

            public ShowText(string text, string raw)
            {
                Text = text;
                Raw = raw;
            }
        }
    }
}
