/*
 * In an internal confirm table with mute auto insert enabled, appends a placeholder mute entry to
 * the generated document. It adds one row to the first voice table and one step to a sentence
 * table, creating an IO1 sentence table when needed. Both rows are built from the IC's option
 * lists, with fixed values per display type. InsertVoiceMute computes the mute time string in the
 * shared field _muteTimeStr, and InsertMuteStepToTable writes it into the step. So the voice row
 * must be inserted before the step.
 */
namespace Quaneno.Bin.Html.OptionReader.QSpeech
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using Quaneno.Bin.Core;
    using OI = Quaneno.Bin.Core.OptionItem;
    using ConfigData = Quaneno.Bin.Html.ConfigData;
    using Quaneno.Bin.Core.Options;
    using Quaneno.Bin.Html.Util;
    using Quaneno.Bin.Html.Xmls;
    using Quaneno.Bin.Html.XmlLoader;

    /// <summary>
    /// 當 Mute Auto Insert 有選為 Yes 時 
    /// 插入一個假 mute 輸出至 Table
    /// </summary>
    internal class Ny3BbAddMute : IXmlModifier
    {
        private readonly ConfigData _config;
        private readonly IcOption _icOption;
        private readonly IOptionGetter _opget;

        /// <summary>
        /// 紀錄 Mute 秒數的字串
        /// </summary>
        private string _muteTimeStr;

        public Ny3BbAddMute(ConfigData config, IcOption icOption, IOptionGetter opget)
        {
            _config = config;
            _icOption = icOption;
            _opget = opget;
        }

        #region IXmlModifier 成員

        public void ModifyXml(XmlDocument xml, IBinFileWrap binfile)
        {
            // 只有 Internal Confirm Table Mode 才可以選擇此功能
            if (_config.DocType != DocType.InternalConfirmTable)
            {
                return;
            }

            // No Mute Insert
            if (!((IRuleCondition)When.GlobalOptionEqual(OI.Global_MuteAutoInsert, SwitchType.Enable)).True(binfile, binfile))
            {
                return;
            }

            // Order matters: InsertVoiceMute sets _muteTimeStr, which InsertMuteStepToTable reads
            // for the step's total-time column.
            InsertVoiceMute(xml, binfile);
            InsertMuteStep(xml);
        }

        #endregion

        /// <summary>
        /// 於Voice插入假的Mute
        /// </summary>
        private void InsertVoiceMute(XmlDocument xml, IBinFileWrap binfile)
        {
            XmlNode node = xml.SelectSingleNode("/project");
            if (node == null)
            {
                return;
            }

            XmlNodeList sections = node.SelectNodes("section");

            // 理論上 Section 的數量至少為 1
            if (sections == null)
            {
                return;
            }

            // The second section holds the voice tables; only its first table receives the mute
            // row.
            XmlNodeList tables = sections[1].SelectNodes("table");

            // 理論上 SectionTables 的數量至少為 1
            if (tables == null)
            {
                return;
            }

            XmlNode voiceTable = tables[0];
            XmlNodeList voices = voiceTable.SelectNodes("row");

            if (voices == null)
            {
                return;
            }

            // The new row's index equals the current row count. For example, 5 rows give "V005"
            // shown and "5" raw, and 26 rows give "V01A" and "1a".
            int voiceNo = voices.Count;
            string displayBoxSr = string.Empty;
            string displayAsmSr = string.Empty;
            // 7000 Hz is used for the mute time only when the bin file has no sample-rate option;
            // the two display strings stay empty in that case.
            var sr = 7000.0;
            IResult srResult = binfile.GetOption(OI.Global_SampleRate);
            if (srResult != null)
            {
                sr = ((ITypeResult<double>)srResult).Value;
                // Display examples: 8000 gives "8K", 12500 gives "12.5K" and 800 gives "800". The
                // raw text is taken unchanged from the option.
                displayBoxSr = sr > 1000
                                ? string.Format("{0:0.##}K", sr / 1000.0)
                                : string.Format("{0:0.##}", sr);

                displayAsmSr = srResult.GetRawText();
            }

            // Milliseconds for 16 samples, matching the 10H mute length. At 8000 Hz, 16 / 8 = 2.0
            // gives "2.00ms" and raw hex "2". At the 7000 default, 2.2857 gives "2.29ms", and the
            // int cast truncates the raw value to "2".
            double muteTime = (16.0 / (sr / 1000.0));
            _muteTimeStr = CountSecond(muteTime);

            var showWord = new Dictionary<DP, ShowText>()
            {                
                { DP.VoiceIndexHex, new ShowText(string.Format("V{0:X3}", voiceNo), string.Format("{0:x}", voiceNo)) },
                { DP.VoiceFile, new ShowText(string.Empty, string.Empty) },
                { DP.VoiceSr, new ShowText(displayBoxSr, displayAsmSr) },
                { DP.VoiceFactor, new ShowText("6 M", "6") },
                { DP.VoiceRomSizeInternal, new ShowText("0H", "0") },
                { DP.VoiceTime, new ShowText("0.00ms", "0") },
                { DP.VoiceMuteLength, new ShowText("10H", "10") },
                { DP.VoiceMuteTime, new ShowText(_muteTimeStr, string.Format("{0:x}", (int)muteTime)) },
                { DP.VoiceJumpRom, new ShowText("10H", "10") },
                { DP.VoiceTestJumpRom, new ShowText("0H", "0") }
            };
            IList<IOptionField> voiceOption = _opget.Get(_icOption.VoiceOption);
            foreach (IOptionField option in voiceOption)
            {
                // Ids must be prefixed before GetId is read while building the row below.
                option.SetIdPrefix("voice_auto_add");
            }

            var tableRow = new SectionTableRow();
            foreach (IOptionField option in voiceOption)
            {
                // Precondition: every voice option's Display must be a key of showWord, or the
                // dictionary indexer throws KeyNotFoundException.
                ShowText show = showWord[option.Display];
                tableRow.AddColumn(new SectionTableColumn(option.GetId(), show.Text, show.Raw));
            }

            XmlElement addRow = ((IGetElementable)tableRow).GetElement(xml);
            voiceTable.AppendChild(addRow);
            return;
        }

        /// <summary>
        /// 假如沒有 IO1 Sentence 的 Section Table
        /// 新建一個
        /// </summary>
        private XmlElement AddIo1SentenceTable(XmlDocument xml, XmlNode sections)
        {
            // The header lists the named sentence options except the sentence and order columns.
            // The subtitle counts are fixed at one, because this table will hold only the mute
            // step. The element is appended to the sections node and returned so the caller can
            // insert the step into it.
            var sectionTable = new SectionTable("**IO1:", "io1");
            sectionTable.SetSubTitle("(IO1 Sentence Count: 1) (IO1 Step Count: 1)");
            foreach (IOptionField option in _opget.Get(_icOption.Sentence))
            {
                if (!string.IsNullOrEmpty(option.GetName()))
                {
                    if (option.Display != DP.Sent_Sentence && option.Display != DP.Sent_Order)
                    {
                        option.SetIdPrefix("sent_auto_add");
                        sectionTable.AddHeader(option.GetName());
                    }
                }
            }

            XmlElement newSection = sectionTable.GetElement(xml);
            sections.AppendChild(newSection);
            return newSection;
        }

        /// <summary>
        /// 插入假Mute Step 於 Sentence 最後 Step
        /// </summary>
        private void InsertMuteStep(XmlDocument xml)
        {
            XmlNode node = xml.SelectSingleNode("/project");
            if (node == null)
            {
                return;
            }

            XmlNodeList sections = node.SelectNodes("section");
            // The third section holds the sentence tables.
            XmlNodeList sentenceTables = sections != null ? sections[2].SelectNodes("table") : null;

            // Never happen
            if (sentenceTables == null)
            {
                return;    
            }

            // With no table, a new IO1 table is added and receives the step. With one table, the
            // mute step goes into it only if its title names IO1; otherwise a new IO1 table is
            // added and receives the step. With several, the last table receives it.
            if (sentenceTables.Count == 0)
            {
                XmlElement newSection = AddIo1SentenceTable(xml, sections[2]);
                InsertMuteStepToTable(xml, newSection);
            }
            else if (sentenceTables.Count == 1)
            {
                XmlNode title = sentenceTables[0].SelectSingleNode("title");
                if (title == null)
                {
                    // A lone table without a title receives no mute step at all.
                    return;
                }

                // 有時候只有一個 Sentence 且為 Voice，為了控制mute所以插一個mute的Section
                if (title.InnerText.IndexOf("IO1", StringComparison.Ordinal) != -1)
                {
                    InsertMuteStepToTable(xml, sentenceTables[0]);
                }
                else
                {
                    // 補上 IO1 Sentence 的 Section Table，最後再插入 Mute Step
                    XmlElement newSection = AddIo1SentenceTable(xml, sections[2]);
                    InsertMuteStepToTable(xml, newSection);
                }
            }
            else
            {
                // 插入假 Mute Step 於 IO1
                InsertMuteStepToTable(xml, sentenceTables[sentenceTables.Count - 1]);   
            }            
        }

        private void InsertMuteStepToTable(XmlDocument xml, XmlNode table)
        {
            XmlNodeList steps = table.SelectNodes("row");
            if (steps == null)
            {
                return;
            }

            // The new step's index is the current row count; for example, 10 rows give "00A" shown
            // and "a" raw.
            int stepNo = steps.Count;

            var showWord = new Dictionary<DP, ShowText>()
            {                                         
                { DP.Sent_StepIndexHex, new ShowText(string.Format("{0:X3}", stepNo), string.Format("{0:x}", stepNo)) },
                { DP.Sent_SectionHex, new ShowText("M000", "00") },
                { DP.Sent_SectionDecimal, new ShowText("M000", "00") },
                { DP.Sent_Oky1, new ShowText("-", "0") },
                { DP.Sent_O1, new ShowText("-", "0") },
                { DP.Sent_TotalTime, new ShowText(_muteTimeStr, "0") }
            };
            IList<IOptionField> sentOption = _opget.Get(_icOption.Sentence);
            foreach (IOptionField option in sentOption)
            {
                option.SetIdPrefix("sent_auto_add");
            }

            var tableRow = new SectionTableRow();
            foreach (IOptionField option in sentOption)
            {
                // Unlike the voice row, unnamed options and displays with no showWord entry are
                // skipped, so only listed columns present in the option set are filled.
                if (!string.IsNullOrEmpty(option.GetName()) && showWord.ContainsKey(option.Display))
                {
                    ShowText show = showWord[option.Display];

                    tableRow.AddColumn(new SectionTableColumn(option.GetId(), show.Text, show.Raw));
                }
            }

            XmlElement addRow = ((IGetElementable)tableRow).GetElement(xml);
            table.AppendChild(addRow);
        }       

        private string CountSecond(double muteTime)
        {
            // Up to 1000 the value is kept in milliseconds with two decimals, for example 2.2857
            // gives "2.29ms". Larger values switch to seconds, for example 1500 gives "1.50s".
            if (muteTime <= 1000)
            {
                return string.Format("{0:0.00}ms", muteTime);
            }

            muteTime /= 1000.0;
            return string.Format("{0:0.00}s", muteTime);
        }

        #region Nested type: ShowText

        /// <summary>
        /// Pairs the displayed text with the raw value handed to SectionTableColumn.
        /// </summary>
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

        #endregion
    }
}
