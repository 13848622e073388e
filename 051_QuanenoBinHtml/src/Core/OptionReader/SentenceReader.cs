/*
 * Builds the sentence sections of the report: one for mode 1 and one for page-2 mode 2 sentences,
 * each holding a table per step table type that has sentences. For each table, GetSentence fills
 * rows from the configured sentence fields, writes a subtitle with sentence and step counts, and
 * attaches an I/O trigger table with the trigger pin's function and range. Per-pin I/O ranges, the
 * POP range, the jump range and the optional I/O matrix are added only to the last table of a
 * section, and only when the reader was not built with NotShow. Small mode-keyed maps pick the
 * mode 1 or mode 2 DP entry for each lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Core.OptionReader
{
    class SentenceReader : IXmlModifier
    {
        /// <summary>
        /// In this class only NotShow changes behaviour; FollowSentence and OnlyLastSentence both
        /// put the I/O rows on the last table of each section.
        /// </summary>
        public enum IoRange
        {
            FollowSentence,
            OnlyLastSentence,
            NotShow,
        }

        private readonly XmlLoader.IcOption _icOption;
        private readonly IoRange _ioRange;
        private readonly IOptionGetter _optionGetter;

        /// <summary>
        /// The range defaults to FollowSentence, and SpiReader passes NotShow.
        /// </summary>
        public SentenceReader(XmlLoader.IcOption icOption, IOptionGetter optionGetter, IoRange ioRange = IoRange.FollowSentence)
        {
            _icOption = icOption;
            _optionGetter = optionGetter;
            _ioRange = ioRange;
        }

        public void ModifyXml(XmlDocument xml, IBinFileWarp binfile)
        {
            // The two modes are built independently, so a file may get the mode 1 section, the
            // mode 2 section, both or neither.
            if (_icOption.Sentence != null) {
                var sent = GetSentencesXml(xml, binfile, "*Sentences:", Options.SentencesModeType.Mode1);
                if (sent != null) {
                    xml.FirstChild.AppendChild(sent);
                }
                sent = GetSentencesXml(xml, binfile, "*Page 2 Sentences:", Options.SentencesModeType.Mode2);
                if (sent != null) {
                    xml.FirstChild.AppendChild(sent);
                }
            }
        }


        private XmlNode GetSentencesXml(XmlDocument xml, IBinFileWarp binfile, string titleText, Options.SentencesModeType mode)
        {
            var sentence = false;
            var root = xml.CreateElement("section");
            var title = xml.CreateElement("title");
            title.InnerText = titleText;
            root.AppendChild(title);
            var tableSentences = new List<IList<ISectionItem>>();
            var tableTypes = new List<Options.StepTableType>();
            // Every step table type is tried in enum declaration order, and only those with
            // sentences are kept; tableTypes stays index-aligned with tableSentences.
            foreach (Options.StepTableType table in Enum.GetValues(typeof(Options.StepTableType))) {
                var list = binfile.GetSentences(mode, table);
                if (list.Count != 0) {
                    tableSentences.Add(list);
                    tableTypes.Add(table);
                }
            }

            for (var i = 0; i < tableSentences.Count; i++) {
                // The flag is true only for the last kept table, so three tables give false,
                // false, true.
                var showIoRange = i == (tableSentences.Count - 1);
                var sent = GetSentence(xml, binfile, tableTypes[i], tableSentences[i], mode, showIoRange);
                root.AppendChild(sent);
                sentence = true;
            }

            // A mode with no sentences in any table returns null, so no section holding only a
            // title is appended.
            return sentence ? root : null;
        }


        private XmlNode GetSentence(XmlDocument xml, IBinFileWarp binfile, Options.StepTableType tableType, IList<ISectionItem> sent, Options.SentencesModeType mode, bool showIoSentence)
        {
            var tableName = Util.StepTableName.GetName(tableType, binfile);
            var tableShortName = Util.StepTableName.GetShortName(tableType, binfile);
            var tableObj = new Xmls.SectionTable(string.Format("**{0}:", tableName),
                string.Format("sentence_{0}", tableName));

            //获取最后一个Sentence的Last
            var lastSent = 0;
            // sentCount counts the items and is shown as the step count; lastSent stays 0 when the
            // list is empty or the final item has no Last option.
            var sentCount = sent.Count;
            if (sentCount > 0) {
                //最后一个Sentence有Last选项
                var lastOption = sent[sent.Count - 1].GetOption(OptionItem.SOP_Sentence_Last);
                if (lastOption != null) {
                    lastSent = lastOption.GetValue();
                }
            }

            // Rows are filled before the subtitle and trigger table are set, and the table becomes
            // XML only on return.
            Util.SectionTableUtil.Fill(tableObj, binfile, sent, _optionGetter.Get(_icOption.Sentence));


            SetSentenceSubTitle(binfile, tableType, tableShortName, lastSent, sentCount, tableObj);

            //find the trigger pin. priority = (key pin, not-key pin, none trigger function)
            var trigPin = ConvertToPinWarp(tableType, binfile);

            //trigger function
            var trigMap = new Dictionary<Options.SentencesModeType, DP>
                              {
                                  {Options.SentencesModeType.Mode1, DP.Sent_TriggerPinFunc},
                                  {Options.SentencesModeType.Mode2, DP.Sent_TriggerPinFunc_2nd},
                              };

            //trigger range
            var rangeMap = new Dictionary<Options.SentencesModeType, DP>
                               {
                                   {Options.SentencesModeType.Mode1, DP.Sent_TriggerPinRange},
                                   {Options.SentencesModeType.Mode2, DP.Sent_TriggerPinRange_2nd},
                               };

            var trigField = _optionGetter.Get(trigMap[mode]);
            var rangeField = _optionGetter.Get(rangeMap[mode]);
            IResult trigResult = null;
            IResult rangeResult = null;
            // The I/O trigger table is named with the short table name and collects every trigger
            // and I/O row for this table.
            tableObj.IoTriggerTable = new Xmls.IoTriggerTable(tableShortName);
            // A missing or hidden trigger pin yields a placeholder row from AddNullIoRange instead
            // of a trigger function and range.
            if ((trigPin != null) && !(trigPin.HideOption)) {
                trigResult = trigField.GetOption(trigPin, binfile);
                rangeResult = rangeField.GetOption(trigPin, binfile);
            }
            else {
                tableObj.IoTriggerTable.AddNullIoRange();
            }

            // Both results must be present; if either field returns null for the pin, neither a
            // range row nor the placeholder is added.
            if ((trigResult != null) && (rangeResult != null)) {
                // The trigger function text serves as the shown name and, with HTML tags filtered
                // out, as the id.
                var range = new Xmls.IoTriggerRange(trigResult.GetText(), Util.HtmlName.HtmlTagFilter(trigResult.GetText()),
                    rangeResult.GetText(), rangeResult.GetRawText());
                tableObj.IoTriggerTable.AddIoRange(range);
            }


            #region Ios Sentence

            //ios sentence
            if (showIoSentence) {
                // This is reached only for the last table of the section, and the I/O ranges are
                // added before the matrix.
                if (_ioRange != IoRange.NotShow) {
                    GetIoSentence(binfile, mode, tableObj.IoTriggerTable);
                    GetIoMatrix(binfile, mode, tableObj.IoTriggerTable);
                }
            }

            #endregion

            return tableObj.GetElement(xml);
        }

        private void SetSentenceSubTitle(IBinFileWarp binfile, Options.StepTableType tableType, string stepTableShortName,
            int lastSent, int stepNum, Xmls.SectionTable table)
        {
            // The max sentence length text goes directly after the sentence count with no
            // separator, and is left out when the field returns null.
            var sentMaxField = _optionGetter.Get(DP.Misc_MaxSentenceLength);
            var sentMax = sentMaxField.GetOption(binfile, binfile);

            var maxStepFiled = _optionGetter.Get(DP.Misc_MaxStepCount);
            var appendText = "";
            var maxStep = maxStepFiled.GetOption(binfile, binfile);
            // A missing or zero max step count adds nothing, while a value of 64 adds " / 64".
            if ((maxStep != null) && maxStep.GetValue() != 0) {
                appendText = string.Format(" / {0}", maxStep.GetValue());
            }

            // Example: short name "T1", last sentence 5, step count 12, max step 64 and a null max
            // sentence result give "( T1 Sentence Count: 5 ) ( T1 Step Count: 12 / 64 )".
            var text = string.Format("( {0} Sentence Count: {1}{2} ) ( {0} Step Count: {3}{4} )",
                stepTableShortName,
                lastSent, sentMax != null ? sentMax.GetText() : "",
                stepNum, appendText);
            table.SetSubTitle(text);
            // The raw form writes the enum name of the table type, then the counts in hex:
            // lastSent 26 becomes "1a" and stepNum 12 becomes "c", with the raw max sentence text
            // between them.
            table.SetRaw(string.Format("{0},{1:x},{2},{3:x}", tableType, lastSent, sentMax != null ? sentMax.GetRawText() : "", stepNum));
        }

        private void GetIoSentence(IBinFileWarp binfile, Options.SentencesModeType mode, Xmls.IoTriggerTable ioTriggerTable)
        {
            var pins = binfile.GetPins();
            // Pins whose type is in the oky list are skipped, and every other pin may add its own
            // I/O range row.
            var okyPins = Util.PinTypeManager.GetOkyPins(binfile);


            foreach (var pin in pins) {
                if (!okyPins.Contains(pin.GetPinType())) {
                    var range = GetIoSentence(mode, pin, binfile);
                    if (range != null) {
                        ioTriggerTable.AddIoRange(range);
                    }
                }
            }

            // Rows follow this order: per-pin ranges, then the POP range, then the jump range; any
            // that return null are left out.
            var popRange = GetPopSentence(binfile, mode);
            if (popRange != null) {
                ioTriggerTable.AddIoRange(popRange);
            }

            var jumpRange = GetJumpRange(binfile, mode);
            if (jumpRange != null) {
                ioTriggerTable.AddIoRange(jumpRange);
            }
        }


        private Xmls.IoTriggerRange GetJumpRange(IBinFileWarp binfile, Options.SentencesModeType mode)
        {
            var map = new Dictionary<Options.SentencesModeType, DP>()
                          {
                              {Options.SentencesModeType.Mode1, DP.Sent_JumpRange},
                              {Options.SentencesModeType.Mode2, DP.Sent_JumpRange_2nd},
                          };

            var field = _optionGetter.Get(map[mode]);
            // The jump range is read from the bin file itself, which is passed as both the item
            // and the file.
            var result = field.GetOption(binfile, binfile);
            return IoSentence(field, result);
        }

        private void GetIoMatrix(IBinFileWarp binfile, Options.SentencesModeType mode, Xmls.IoTriggerTable ioTriggerTable)
        {
            // The matrix needs three things: matrix options configured, an I/O matrix option
            // present in the bin file, and a combination type other than Ignore.
            if (_icOption.QToneMatrixOption == null)
                return;

            var condition = binfile.GetOption(OptionItem.SOP_Sentence_Iomatrix);
            if (condition == null)
                return;

            // The cast assumes this option's result carries a MatrixCombinationType value.
            if (((ITypeResult<Options.MatrixCombinationType>)condition).Value == Options.MatrixCombinationType.Ignore)
                return;

            // A mode other than Mode1 or Mode2 leaves rows null, and no matrix is added.
            System.Collections.Generic.List<XmlLoader.QToneMatrixOption.Row> rows = null;
            if (mode == Options.SentencesModeType.Mode1) {
                rows = _icOption.QToneMatrixOption.Mode1Option;
            }
            else if (mode == Options.SentencesModeType.Mode2) {
                rows = _icOption.QToneMatrixOption.Mode2Option;
            }

            if (rows == null)
                return;

            var matrix = new Xmls.IoMatrixTable();

            ioTriggerTable.SetMatrix(matrix);

            foreach (var colHeader in _icOption.QToneMatrixOption.ColumnHeaders) {
                matrix.AddColumnHeader(colHeader);
            }

            for (var i = 0; i < rows.Count; i++) {
                var row = rows[i];
                // RowHeaders is indexed by row position, so it needs at least as many entries as
                // the mode's row list.
                var mtrxRow = new Xmls.IoMatrixRow(_icOption.QToneMatrixOption.RowHeaders[i]);
                foreach (var opt in row.Options) {
                    var opField = _optionGetter.Get(opt);
                    var opResult = opField.GetOption(binfile, binfile);
                    // A missing result still adds an empty cell, so later cells stay under their
                    // column headers.
                    if (opResult == null) {
                        mtrxRow.AddItem(string.Empty, string.Empty);
                        continue;
                    }

                    mtrxRow.AddItem(opResult.GetText(), opResult.GetRawText());
                }

                matrix.AddRow(mtrxRow);
            }
        }

        private IPinWarp ConvertToPinWarp(Options.StepTableType table, IBinFileWarp binfile)
        {
            // Makes two lookups: first a pin whose type equals the step table's own pin type, then
            // a pin of the type PinTypeManager.GetPin maps it to; it returns null when neither
            // exists.
            Options.PinType? pintype = Util.PinTypeManager.ConvertToPinType(table);
            var pins = binfile.GetPins();
            // Value assumes ConvertToPinType has a pin type for every step table type that reaches
            // here.
            var pinType = pintype.Value;
            var pinsSameWithTable = pins.Where(p => p.GetPinType() == pinType);
            // The query is materialized so that Any and First do not each run the filter.
            var trigPinList = pinsSameWithTable as IList<IPinWarp> ?? pinsSameWithTable.ToList();
            if (trigPinList.Any()) {
                // When several pins match, the first in GetPins order wins.
                return trigPinList.First();
            }

            pintype = Util.PinTypeManager.GetPin(pintype.Value, binfile);
            var keyPin = pins.Where(p => p.GetPinType() == pintype);
            if (keyPin.Any()) {
                return keyPin.First();
            }

            return null;
        }




        Xmls.IoTriggerRange GetIoSentence(Options.SentencesModeType mode, IPinWarp pin, IBinFileWarp binfile)
        {
            var map = new Dictionary<Options.SentencesModeType, DP>
                          {
                              {Options.SentencesModeType.Mode1, DP.Sent_IoRange},
                              {Options.SentencesModeType.Mode2, DP.Sent_IoRange_2nd},
                          };

            var field = _optionGetter.Get(map[mode]);
            // The pin name is put in front of the field name so rows from different pins can be
            // told apart.
            field.SetNamePrefix(pin.GetName());
            // Here the pin, not the bin file, is the item the range is read from.
            var result = field.GetOption(pin, binfile);
            return IoSentence(field, result);
        }

        Xmls.IoTriggerRange GetPopSentence(IBinFileWarp binfile, Options.SentencesModeType mode)
        {
            var map = new Dictionary<Options.SentencesModeType, DP>()
                          {
                              {Options.SentencesModeType.Mode1, DP.Sent_PopRange},
                              {Options.SentencesModeType.Mode2, DP.Sent_PopRange_2nd},
                          };

            var field = _optionGetter.Get(map[mode]);
            // POP labels this row in the same way a pin name labels each pin row.
            field.SetNamePrefix("POP");
            var result = field.GetOption(binfile, binfile);
            return IoSentence(field, result);
        }

        private static Xmls.IoTriggerRange IoSentence(IOptionField field, IResult result)
        {
            // A field that yields no result adds no row.
            if (result == null) {
                return null;
            }

            var text = result.GetText();
            var name = field.GetName();
            var id = field.GetId();
            // The raw text joins name and raw value with a comma, so name "A" and raw "3" give
            // "A,3".
            var rawtext = string.Format("{0},{1}", name, result.GetRawText());
            return new Xmls.IoTriggerRange(name, id, text, rawtext);
        }
    }
}
