/*
 * Builds the sentence sections of the report, first for page 1 and then for page 2. For each page
 * it gathers the step tables in the bin file that have steps and renders each one as a section
 * table. Each table gets a subtitle of counts and an IO trigger table, and each page's section is
 * appended to the document root. Only the last table of a page can carry the extra IO rows:
 * per-pin IO ranges, POP and jump ranges, and the optional tone matrix. The IoRange value passed
 * in decides whether they appear at all. Option fields come from the shared option getter, keyed
 * by DP entries that differ per page.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Util;
using Quaneno.Bin.Html.Xmls;
using Quaneno.Bin.Html.XmlLoader;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Quaneno.Bin.Html.OptionReader
{
    class SentenceReader : IXmlModifier
    {
        /// <summary>
        /// Controls the extra IO rows. In this class only NotShow changes the output;
        /// FollowSentence and OnlyLastSentence both let the last table of each page receive them.
        /// </summary>
        public enum IoRange
        {
            FollowSentence,
            OnlyLastSentence,
            NotShow
        }
        readonly IcOption _icOption;
        readonly IoRange _ioRange = IoRange.FollowSentence;
        readonly IOptionGetter _optionGetter;

        public SentenceReader(IcOption icOption, IOptionGetter optionGetter, IoRange ioRange = IoRange.FollowSentence)
        {
            _icOption = icOption;
            _optionGetter = optionGetter;
            _ioRange = ioRange;
        }

        public void ModifyXml(XmlDocument xml, IBinFileWrap binfile)
        {
            // With no sentence option set, nothing is added for either page. Page 1 is appended
            // before page 2, so it comes first in the document, and a page whose tables are all
            // empty adds no section.
            if (_icOption.Sentence != null)
            {
                XmlNode sentencesNode = GetSentencesXml(xml, binfile, "*Sentences:", SentencesModeType.Page1);
                if (sentencesNode != null)
                {
                    xml.FirstChild.AppendChild(sentencesNode);
                }
                sentencesNode = GetSentencesXml(xml, binfile, "*Page 2 Sentences:", SentencesModeType.Page2);
                if (sentencesNode != null)
                {
                    xml.FirstChild.AppendChild(sentencesNode);
                }
            }
        }

        /// <summary>
        /// Returns a section holding a title and one table per step table type that has steps in
        /// this page, or null when none do, so the caller can skip an empty page.
        /// </summary>
        private XmlNode GetSentencesXml(XmlDocument xml, IBinFileWrap binfile, string titleText, SentencesModeType mode)
        {
            bool sentenceFlag = false;
            XmlElement sentencesNode = xml.CreateElement("section");
            XmlElement titleNode = xml.CreateElement("title");
            titleNode.InnerText = titleText;
            sentencesNode.AppendChild(titleNode);

            List<IList<ISectionItem>> sents = new List<IList<ISectionItem>>();
            List<StepTableType> sentTypes = new List<StepTableType>();
            // Walks every StepTableType in enum order and keeps only those with at least one step,
            // recording each type beside its list so the two lists stay index-aligned.
            foreach (StepTableType tb in System.Enum.GetValues(typeof(StepTableType)))
            {
                IList<ISectionItem> sent = binfile.GetSentences(mode, tb);
                if (sent.Count != 0)
                {
                    sents.Add(sent);
                    sentTypes.Add(tb);
                }
            }

            for (int i = 0; i < sents.Count; i++)
            {
                // Only the final kept table gets the IO rows; with three non-empty tables, indexes
                // 0 and 1 pass false and index 2 passes true.
                bool showIoSentence = i == sents.Count - 1;
                XmlNode sentence = GetSentence(xml, binfile, sentTypes[i], sents[i], mode, showIoSentence);
                sentencesNode.AppendChild(sentence);
                sentenceFlag = true;
            }

            if (!sentenceFlag)
            {
                return null;
            }
            return sentencesNode;
        }

        /// <summary>
        /// Renders one step table. Its rows come from the sentence option fields, its subtitle from
        /// the counts, and its IO trigger table from the pin matching this table type, with a null
        /// range entry when no visible pin is found.
        /// </summary>
        private XmlNode GetSentence(XmlDocument xml, IBinFileWrap binfile, StepTableType tableType, IList<ISectionItem> sent, SentencesModeType mode, bool showIoSentence)
        {
            string fullSentenceName = StepTableName.GetName(tableType, binfile);
            string stepTableShortName = StepTableName.GetShortName(tableType, binfile);
            SectionTable sentenceTable = new SectionTable(string.Format("**{0}:", fullSentenceName),
                string.Format("sentence_{0}", fullSentenceName));
            int stepNum = sent.Count;
            int sentence_count = 0;
            // Both counts stay zero for an empty list, and the ID scan is skipped.
            if (stepNum > 0)
            {
                sentence_count = GetSentenceCount(sent);
            }
            SectionTableUtil.Fill(sentenceTable, binfile, sent, _optionGetter.Get(_icOption.Sentence));
            SetSentenceSubTitle(binfile, tableType, stepTableShortName, sentence_count, stepNum, sentenceTable);

            IPinWarp pin = ConvertToPinWarp(tableType, binfile);
            // The trigger function and its range use separate DP entries per page; only Page1 and
            // Page2 have keys here.
            Dictionary<SentencesModeType, DP> IoTriggerPinFuncTable = new Dictionary<SentencesModeType, DP>
            {
                {SentencesModeType.Page1, DP.Sent_TriggerPinFunc },
                {SentencesModeType.Page2, DP.Sent_TriggerPinFunc_2nd }
            };
            Dictionary<SentencesModeType, DP> IoTriggerPinFuncRangeTable = new Dictionary<SentencesModeType, DP>
            {
                {SentencesModeType.Page1, DP.Sent_TriggerPinRange },
                {SentencesModeType.Page2, DP.Sent_TriggerPinRange_2nd }
            };
            IOptionField ioTriggerPinFunc = _optionGetter.Get(IoTriggerPinFuncTable[mode]);
            IOptionField ioTriggerPinFuncRange = _optionGetter.Get(IoTriggerPinFuncRangeTable[mode]);
            IResult functionResult = null;
            IResult functionRangeResult = null;
            sentenceTable.IoTriggerTable = new IoTriggerTable(stepTableShortName);

            // A pin that is hidden or missing still gets a placeholder row through AddNullIoRange,
            // and both results stay null so the block below is skipped.
            if (pin != null && !pin.HideOption)
            {
                functionResult = ioTriggerPinFunc.GetOption(pin, binfile);
                functionRangeResult = ioTriggerPinFuncRange.GetOption(pin, binfile);
            }
            else
            {
                sentenceTable.IoTriggerTable.AddNullIoRange();
            }

            // The range row needs both results, so no row is added if either option returned null.
            // The second argument is the function text with HTML tags filtered out.
            if (functionResult != null && functionRangeResult != null)
            {
                IoTriggerRange ioTriggerRange = new IoTriggerRange(functionResult.GetText(),
                    HtmlName.HtmlTagFilter(functionResult.GetText()),
                    functionRangeResult.GetText(),
                    functionRangeResult.GetRawText());
                sentenceTable.IoTriggerTable.AddIoRange(ioTriggerRange);
            }

            // Runs after the pin trigger row is added, so these extra rows follow it in the table.
            if (showIoSentence && _ioRange != IoRange.NotShow)
            {
                GetIoSentence(binfile, mode, sentenceTable.IoTriggerTable);
                GetIoMatrix(binfile, mode, sentenceTable.IoTriggerTable);
            }
            return sentenceTable.GetElement(xml);
        }

        /// <summary>
        /// Counts distinct sentence IDs because several steps can share one sentence; steps with
        /// IDs A, A and B give 2.
        /// </summary>
        private int GetSentenceCount(IList<ISectionItem> sent)
        {
            HashSet<string> sentenceNameSet = new HashSet<string>();
            foreach (ISectionItem section in sent)
            {
                var value = section.GetOption(OptionItem.SentenceID);
                sentenceNameSet.Add(value.GetText());
            }
            return sentenceNameSet.Count;
        }

        /// <summary>
        /// The subtitle shows the sentence count followed directly by the clip-length text, then
        /// the step count with an optional maximum. A maximum of 0, or no result, omits it; with
        /// 300 steps and a maximum of 512 the text reads "Step Count: 300 / 512".
        /// </summary>
        private void SetSentenceSubTitle(IBinFileWrap binfile, StepTableType tableType, string stepTableShortName, 
            int sentence_count, int stepNum, SectionTable table)
        {
            IOptionField ultraClipOption;
            // OKY2 tables read their own maximum sentence length option; every other table type
            // uses the OKY1 one.
            if (tableType == StepTableType.OKY2)
            {
                ultraClipOption = _optionGetter.Get(DP.Misc_OKY2_MaxSentenceLength);
            }
            else
            {
                ultraClipOption = _optionGetter.Get(DP.Misc_OKY1_MaxSentenceLength);
            }
            IResult ultraClipResult = ultraClipOption.GetOption(binfile, binfile);
            IOptionField stepCountOption = _optionGetter.Get(DP.Misc_MaxStepCount);
            string maxStepCountStr = "";
            IResult stepCountResult = stepCountOption.GetOption(binfile, binfile);
            if (stepCountResult != null && stepCountResult.GetValue() != 0)
            {
                maxStepCountStr = string.Format(" / {0}", stepCountResult.GetValue());
            }
            string subTitle = string.Format("( {0} Sentence Count: {1}{2} ) ( {0} Step Count: {3}{4} )",
                                stepTableShortName,
                                sentence_count,
                                ultraClipResult.GetText(),
                                stepNum,
                                maxStepCountStr);
            table.SetSubTitle(subTitle);
            // The raw line writes the counts in hexadecimal, so an OKY2 table with 26 sentences
            // and 300 steps gives "OKY2,1a,<clip raw>,12c".
            table.SetRaw(string.Format("{0},{1:x},{2},{3:x}",
                tableType, sentence_count, ultraClipResult.GetRawText(), stepNum));
        }

        /// <summary>
        /// Adds an IO range row for each pin whose type is not an OKY pin type, then a POP row and
        /// then a jump row. Any of these whose option yields no result is left out.
        /// </summary>
        private void GetIoSentence(IBinFileWrap binfile, SentencesModeType mode, IoTriggerTable ioTriggerTable)
        {
            IList<IPinWarp> pins = binfile.GetPins();
            IList<PinType> okyPins = PinTypeManager.GetOkyPins(binfile);

            foreach (IPinWarp pin in pins)
            {
                if (!okyPins.Contains(pin.GetPinType()))
                {
                    IoTriggerRange ioTriggerRange = GetIoSentence(mode, pin, binfile);
                    if (ioTriggerRange != null)
                    {
                        ioTriggerTable.AddIoRange(ioTriggerRange);
                    }
                }
            }

            IoTriggerRange popRange = GetPopSentence(binfile, mode);
            if (popRange != null)
            {
                ioTriggerTable.AddIoRange(popRange);
            }

            IoTriggerRange jumpRange = GetJumpRange(binfile, mode);
            if (jumpRange != null)
            {
                ioTriggerTable.AddIoRange(jumpRange);
            }
        }

        /// <summary>
        /// Reads this page's jump range option from the bin file itself, not from a pin, and
        /// converts it the same way as the POP row.
        /// </summary>
        private IoTriggerRange GetJumpRange(IBinFileWrap binfile, SentencesModeType mode)
        {
            Dictionary<SentencesModeType, DP> PopOVRange = new Dictionary<SentencesModeType, DP>
            {
                {SentencesModeType.Page1, DP.Sent_JumpRange },
                {SentencesModeType.Page2, DP.Sent_JumpRange_2nd }
            };
            IOptionField field = _optionGetter.Get(PopOVRange[mode]);
            IResult result = field.GetOption(binfile, binfile);
            return IoSentence(field, result);
        }

        /// <summary>
        /// Adds the tone matrix to the IO table only when all of these hold: a matrix option is
        /// configured, the bin file reports a combination type, that type is not Combination_A, and
        /// the page has row settings.
        /// </summary>
        private void GetIoMatrix(IBinFileWrap binfile, SentencesModeType mode, IoTriggerTable ioTriggerTable)
        {
            if (_icOption.QToneMatrixOption == null)
            {
                return;
            }

            IResult matrixResult = binfile.GetOption(OptionItem.MatrixCombType);
            if (matrixResult == null)
            {
                return;
            }
            else if (((ITypeResult<MatrixCombinationType>)matrixResult).Value == MatrixCombinationType.Combination_A)
            {
                return;
            }

            List<QToneMatrixOption.Row> matrixOption = null;
            if (mode == SentencesModeType.Page1)
            {
                matrixOption = _icOption.QToneMatrixOption.Mode1Option;
            }
            else if (mode == SentencesModeType.Page2)
            {
                matrixOption = _icOption.QToneMatrixOption.Mode2Option;
            }

            if (matrixOption == null)
            {
                return;
            }

            // The matrix is attached before it is filled, so the IO table holds the same object
            // that the loop below populates.
            IoMatrixTable ultraQToneMatrixTable = new IoMatrixTable();
            ioTriggerTable.SetMatrix(ultraQToneMatrixTable);
            foreach (string colHeader in _icOption.QToneMatrixOption.ColumnHeaders)
            {
                ultraQToneMatrixTable.AddColumnHeader(colHeader);
            }
            // Row i takes its header from RowHeaders[i], so there must be at least as many row
            // headers as configured rows.
            for (int i = 0; i < matrixOption.Count; i++)
            {
                QToneMatrixOption.Row rowInfo = matrixOption[i];
                IoMatrixRow xmlRow = new IoMatrixRow(_icOption.QToneMatrixOption.RowHeaders[i]);
                foreach (DP tableRow in rowInfo.Options)
                {
                    matrixResult = _optionGetter.Get(tableRow).GetOption(binfile, binfile);
                    // An option with no result still adds an empty cell, which keeps every row
                    // aligned with the column headers.
                    if (matrixResult == null)
                    {
                        xmlRow.AddItem("", "");
                    }
                    else
                    {
                        xmlRow.AddItem(matrixResult.GetText(), matrixResult.GetRawText());
                    }
                }
                ultraQToneMatrixTable.AddRow(xmlRow);
            }
        }

        /// <summary>
        /// Finds the pin for a step table. It first looks for a pin whose type equals the table's
        /// pin type, then for a pin of the type that PinTypeManager.GetPin maps it to, and
        /// otherwise returns null.
        /// </summary>
        private IPinWarp ConvertToPinWarp(StepTableType table, IBinFileWrap binfile)
        {
            PinType? pintype = PinTypeManager.ConvertToPinType(table);
            IList<IPinWarp> pins = binfile.GetPins();
            var filter = pins.Where(p => p.GetPinType() == pintype.Value);
            // Reuses the filtered sequence when it already is a list, and otherwise builds the
            // list once so Any and First don't each run the filter.
            IList<IPinWarp> sameTypePins = filter as IList<IPinWarp> ?? filter.ToList();
            if (sameTypePins.Any())
            {
                return sameTypePins.First();
            }

            pintype = PinTypeManager.GetPin(pintype.Value, binfile);
            filter = pins.Where(p => p.GetPinType() == pintype);
            if (filter.Any())
            {
                return filter.First();
            }
            return null;
        }

        /// <summary>
        /// Prefixes the option field's name with the pin name, so each pin's row is labelled by its
        /// pin.
        /// </summary>
        private IoTriggerRange GetIoSentence(SentencesModeType mode, IPinWarp pin, IBinFileWrap binfile)
        {
            Dictionary<SentencesModeType, DP> sentIoRange = new Dictionary<SentencesModeType, DP>
            {
                {SentencesModeType.Page1, DP.Sent_IoRange },
                {SentencesModeType.Page2, DP.Sent_IoRange_2nd }
            };
            IOptionField sentField = _optionGetter.Get(sentIoRange[mode]);
            sentField.SetNamePrefix(pin.GetName());
            IResult result = sentField.GetOption(pin, binfile);
            return IoSentence(sentField, result);
        }

        private IoTriggerRange GetPopSentence(IBinFileWrap binfile, SentencesModeType mode)
        {
            Dictionary<SentencesModeType, DP> PopIoRange = new Dictionary<SentencesModeType, DP>
            {
                {SentencesModeType.Page1, DP.Sent_PopRange },
                {SentencesModeType.Page2, DP.Sent_PopRange_2nd }
            };
            IOptionField sentField = _optionGetter.Get(PopIoRange[mode]);
            // The POP row is read from the bin file rather than from a pin and is labelled with a
            // fixed POP prefix.
            sentField.SetNamePrefix("POP");
            IResult result = sentField.GetOption(binfile, binfile);
            return IoSentence(sentField, result);
        }

        /// <summary>
        /// Turns a field and its result into a row with the field's name, id and text, and builds
        /// the raw text as "name,raw". A null result gives null, so callers skip the row.
        /// </summary>
        private static IoTriggerRange IoSentence(IOptionField field, IResult result)
        {
            if (result == null)
            {
                return null;
            }
            string value = result.GetText();
            string name = field.GetName();
            string id = field.GetId();
            string raw = string.Format("{0},{1}", name, result.GetRawText());
            return new IoTriggerRange(name, id, value, raw);
        }
    }
}
