/*
 * Serves a speech project editor with three jobs: detecting whether the project differs from its
 * last saved snapshot, keeping option values consistent with the lists they select from, and
 * moving a step table to and from a comma-separated text file. Change detection serializes the
 * project to XML and compares it with the stored snapshot after both drop their ProjectDir entry.
 * Export and import both derive a pin type from the table type and then use the view model's
 * column set for that pin type, so the CSV layout follows which columns are visible and which
 * output pins are enabled. Import first clears the table down to one step, then reads rows,
 * recording per-row problems as messages instead of stopping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.IO;
using Quaneno.Util;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Gui;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Project;
using Quaneno.QSpeech.Core.Collection;
using MessageFactory = Quaneno.QSpeech.Core.Factory.MessageFactory;

namespace Quaneno.QSpeech.Factory
{
    /// <summary>
    /// Static helpers with no state of their own; each method works only on the view model,
    /// project, table or options passed to it.
    /// </summary>
    internal static class QSpeechProjectFactory
    {

        /// <summary>
        /// Returns true when the project should be treated as changed. It returns true at once when
        /// a re-save is forced, when no snapshot stream exists or it is empty, or when serializing
        /// the current project yields no bytes; otherwise both XML forms are loaded, stripped of
        /// ProjectDir, and compared by OuterXml, and any remaining difference returns true.
        /// </summary>
        internal static bool IsSave(ViewModel viewModel)
        {
            if (viewModel.OnlyReSave || viewModel.ProjectStatus.TempProjectPath == null || viewModel.ProjectStatus.TempProjectPath.Length <= 0)
                return true;

            MemoryStream memoryStream = new MemoryStream();
            // The project is serialized into memory so the comparison never touches a file on
            // disk.
            QSpeechProjectManager.Write(memoryStream, viewModel.QSpeechProject, false);
            if (memoryStream.Length == 0 || viewModel.ProjectStatus.TempProjectPath == null || viewModel.ProjectStatus.TempProjectPath.Length <= 0)
                return true;

            // Rewinds after writing, because Load reads from the current position and would
            // otherwise see an empty stream.
            memoryStream.Position = 0;
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            document.Load(memoryStream);

            // Both documents drop the same node before comparing, so a difference only in
            // ProjectDir does not count as a change.
            RemoveProjectDirAndProductVersionChild(document);
            System.Xml.XmlDocument document2 = new System.Xml.XmlDocument();
            // The snapshot stream is rewound on every call because the previous Load left it at
            // its end.
            viewModel.ProjectStatus.TempProjectPath.Position = 0;
            document2.Load(viewModel.ProjectStatus.TempProjectPath);
            RemoveProjectDirAndProductVersionChild(document2);

            if (document.OuterXml != document2.OuterXml)
            {
                memoryStream.Close();
                memoryStream.Dispose();
                return true;
            }

            memoryStream.Close();
            memoryStream.Dispose();
            return false;
        }

        /// <summary>
        /// Removes only the first Information element named ProjectDir under any InformationGroup.
        /// The two text conditions together match any such element that has a text attribute at
        /// all, whether empty or not. A document with no match is left unchanged.
        /// </summary>
        private static void RemoveProjectDirAndProductVersionChild(System.Xml.XmlNode xmlDocument)
        {
            System.Xml.XmlNodeList nodeList = xmlDocument.SelectNodes("//InformationGroup/Information[@name='ProjectDir' and (@text!='' or @text='')]");
            if (nodeList != null && nodeList.Count > 0)
            {
                nodeList[0].ParentNode?.RemoveChild(nodeList[0]);
            }
        }

        /// <summary>
        /// Clears selections that have fallen out of range. For each pin's Range and Range_2nd, and
        /// for the POP sentence option on both pages, an enabled option whose Value is no longer in
        /// its SentenceList is set to -1. For example, SentenceList {0, 1} with Value 2 becomes -1,
        /// while a disabled option keeps its stale value. Pin types missing from project.Pins are
        /// skipped.
        /// </summary>
        internal static void ChangedRange(QSpeechProject project)
        {
            foreach (var stalePinType in Enum.GetValues(typeof(PinType))
                .Cast<PinType>()
                .Where(pinType => project.Pins.ContainsKey(pinType))
                .Where(pinType => !project.Pins[pinType].Range.SentenceList.Contains(project.Pins[pinType].Range.Value) && project.Pins[pinType].Range.Enabled))
                project.Pins[stalePinType].Range.Value = -1;

            if (!project.Sentences.POPSentence.SentenceList.Contains(project.Sentences.POPSentence.Value) && project.Sentences.POPSentence.Enabled)
                project.Sentences.POPSentence.Value = -1;

            // Same pass for the second range of every pin present in the project.
            foreach (var stalePinType in Enum.GetValues(typeof(PinType))
                .Cast<PinType>()
                .Where(pinType => project.Pins.ContainsKey(pinType))
                .Where(pinType => !project.Pins[pinType].Range_2nd.SentenceList.Contains(project.Pins[pinType].Range_2nd.Value) && project.Pins[pinType].Range_2nd.Enabled))
                project.Pins[stalePinType].Range_2nd.Value = -1;

            if (!project.Sentences_Page2.POPSentence.SentenceList.Contains(project.Sentences_Page2.POPSentence.Value) && project.Sentences_Page2.POPSentence.Enabled)
                project.Sentences_Page2.POPSentence.Value = -1;
        }

        /// <summary>
        /// Copies the value only when the destination is enabled and offers that value as a key in
        /// its list; otherwise the destination keeps its current value.
        /// </summary>
        internal static void SetValue<T>(BaseOption<T> originOption, ListRuleOption<T> destOption)
        {
            if (destOption.Enabled && destOption.List.ContainsKey((T)originOption.Value))
                destOption.Value = originOption.Value;
        }

        /// <summary>
        /// Copies a step output signal value. A value already in the destination list is copied
        /// directly. When it is missing, it is added as a new BaseOption built from the value, true
        /// and the series, but only on a virtual path and only when qios contains it. In any other
        /// case the destination is left as is.
        /// </summary>
        internal static void SetValue(IEnumerable<StepOutputSignalType> qios, BaseOption<StepOutputSignalType> originOption, ListRuleOption<StepOutputSignalType> destOption, bool isVirtualPath, ChipSeries series)
        {
            if (destOption.List.ContainsKey((StepOutputSignalType)originOption.Value))
            {
                destOption.Value = originOption.Value;
            }
            else if (isVirtualPath && qios.Contains(originOption.Value))
            {
                destOption.List.Add(originOption.Value, new BaseOption<StepOutputSignalType>(originOption.Value, true, series));
                destOption.Value = originOption.Value;
            }
        }

        /// <summary>
        /// Unconditional copy with no enabled or list check.
        /// </summary>
        internal static void SetValue<T>(BaseOption<T> originOption, BaseOption<T> destOption)
        {
            destOption.Value = originOption.Value;
        }

        /// <summary>
        /// Writes the step table as CSV: one header line of column descriptions, then one line per
        /// step with fields in the same order. Columns come in three groups: visible ordinary
        /// columns, then visible output-signal columns whose pin has its signal enabled, then
        /// Invert last. Any exception deletes the partial file and returns false. When the pin type
        /// has no column set, the result is still true and the file holds a single empty header
        /// line.
        /// </summary>
        public static bool ExportSentence(ViewModel viewModel, NY3StepTable stepTable, string filePath)
        {
            try
            {
                // The existing file is removed first; FileMode.Create below would also truncate
                // it.
                if (File.Exists(filePath))
                    File.Delete(filePath);
                // Columns that carry a per-pin output signal. They are placed after the ordinary
                // columns in both the header and the rows, and import uses the same list.
                var outputSignalColumn = new[] {
                        ColumnType.OKY,

                        ColumnType.O1,
                        ColumnType.O2,
                        ColumnType.O3,
                        ColumnType.O4,
                        ColumnType.O5,

                        ColumnType.OUT3,
                        ColumnType.OUT4,

                        ColumnType.PA0,
                        ColumnType.PA1,
                        ColumnType.PA2,
                        ColumnType.PA3,

                        ColumnType.PB0,
                        ColumnType.PB1,
                        ColumnType.PB2,
                        ColumnType.PB3,

                        ColumnType.PC2
                    };
                using (var streamWriter = new StreamWriter(new FileStream(filePath, FileMode.Create, FileAccess.Write)))
                {
                    var headerFields = new List<string>();
                    var outputSignalToPinTypeOrders = new List<PinType>();
                    // Without NY3 options, the sequence setting falls back to Auto.
                    var sentenceSeq = (viewModel.QSpeechProject.Option as NY3Option)?.SentenceSeq.Value ?? SwitchType.Auto;
                    var pinType = StepTableTypeToConvert(stepTable.TableType);
                    if (viewModel.SentenceColumn.ContainsKey(pinType))
                    {
                        // Sentence and Order are treated as hidden whenever SentenceVisibility
                        // returns false, whatever their own Visibility says. Invert and
                        // output-signal columns are left out here so they can be appended
                        // afterwards.
                        headerFields.AddRange(
                            viewModel.SentenceColumn[pinType]
                                .Where(column => (!SentenceVisibility(viewModel.QSpeechProject.Chip.ICSeries, sentenceSeq) && (column.Key == ColumnType.Sentence || column.Key == ColumnType.Order) ? Visibility.Hidden : column.Value.Visibility) == Visibility.Visible &&
                                        !outputSignalColumn.Contains(column.Key) &&
                                        column.Key != ColumnType.Invert)
                                .Select(column => column.Key.GetDescription()));

                        // An output column appears only if it is visible, maps to a pin the
                        // project has, and that pin's signal flag is on: OutputSignalEnabled for
                        // ordinary columns, OutputSignalEnabled2 for columns bound to the second
                        // target. Each accepted pin is recorded in order so every row writes its
                        // signals in exactly the header's order.
                        foreach (var column in viewModel.SentenceColumn[pinType])
                        {
                            if (column.Value.Visibility != Visibility.Visible || !outputSignalColumn.Contains(column.Key)) continue;
                            var outputSignalType = column.Value.PinType;
                            if (!outputSignalType.HasValue || !viewModel.QSpeechProject.Pins.ContainsKey(outputSignalType.Value)) continue;
                            var pin = viewModel.QSpeechProject.Pins[outputSignalType.Value];
                            if (!(!column.Value.BindingEnabledTarget && pin.OutputSignalEnabled || column.Value.BindingEnabledTarget && pin.OutputSignalEnabled2)) continue;
                            headerFields.Add(column.Key.GetDescription());
                            outputSignalToPinTypeOrders.Add(pin.PinType);
                        }

                        headerFields.AddRange(
                            viewModel.SentenceColumn[pinType]
                                .Where(column => column.Value.Visibility == Visibility.Visible && column.Key == ColumnType.Invert)
                                .Select(column => column.Key.GetDescription()));
                    }
                    // The header is written even when it has no fields.
                    streamWriter.WriteLine(string.Join(",", headerFields));
                    if (viewModel.SentenceColumn.ContainsKey(pinType))
                    {
                        foreach (var step in stepTable)
                        {
                            // Per-step values keyed by column. Sentence and Order are written
                            // 1-based, so SentenceNO 0 and SentenceIndex 2 become 1 and 3.
                            // PlaySpeed and Invert are written as the display text of their
                            // selected option, and only when the step has a section and the
                            // current value is a key of the list; otherwise they are empty.
                            var tests = new Dictionary<ColumnType, string>
                            {
                                {ColumnType.Step, $"{step.StepIndex}"},
                                {ColumnType.Sentence, $"{step.SentenceNO + 1}"},
                                {ColumnType.Order, $"{step.SentenceIndex + 1}"},
                                {
                                    ColumnType.Section, step.Section?.Value?.Label ?? string.Empty
                                },
                                {
                                    ColumnType.PlaySpeed,
                                    step.Section?.Value != null &&
                                    step.PlaySpeed.List.ContainsKey(step.PlaySpeed.Value)
                                        ? step.PlaySpeed.List[step.PlaySpeed.Value].Text
                                        : string.Empty
                                },
                                {
                                    ColumnType.Invert, step.Section?.Value != null &&
                                    step.Invert.List.ContainsKey(step.Invert.Value)
                                        ? step.Invert.List[step.Invert.Value].Text
                                        : string.Empty
                                }
                            };
                            // Rows reuse the header's visibility filter, but only columns that
                            // have an entry in tests contribute a field.
                            var fields = viewModel.SentenceColumn[pinType]
                                .Where(column => (!SentenceVisibility(viewModel.QSpeechProject.Chip.ICSeries, sentenceSeq) && (column.Key == ColumnType.Sentence || column.Key == ColumnType.Order) ? Visibility.Hidden :
                                         column.Value.Visibility) == Visibility.Visible && column.Key != ColumnType.Invert &&
                                        tests.ContainsKey(column.Key))
                                .Select(column => tests[column.Key]).ToList();
                            // When the step has no section, an array of nulls of the same length
                            // is appended, which string.Join writes as empty fields, so two signal
                            // pins give two empty fields. With a section, each pin gives the text
                            // of its selected option, or an empty string when the step has no
                            // signal for that pin.
                            fields.AddRange(step.Section?.Value == null ? new string[outputSignalToPinTypeOrders.Count] : outputSignalToPinTypeOrders.Select(signalPin => !step.OutputSignal.ContainsKey(signalPin) ? string.Empty : ((ListRuleOption<StepOutputSignalType>)step.OutputSignal[signalPin]).List[((ListRuleOption<StepOutputSignalType>)step.OutputSignal[signalPin]).Value].Text));
                            fields.AddRange(
                                viewModel.SentenceColumn[pinType]
                                    .Where(column => column.Value.Visibility == Visibility.Visible && column.Key == ColumnType.Invert &&
                                        tests.ContainsKey(column.Key))
                                    .Select(column => tests[column.Key]));
                            streamWriter.WriteLine(string.Join(",", fields));
                        }
                    }
                }
                return true;
            }
            catch
            {
                // The partially written file is removed so no broken CSV is left behind.
                if (File.Exists(filePath))
                    File.Delete(filePath);
                return false;
            }
        }

        /// <summary>
        /// Maps the table type to the pin type whose column set describes it. A table type not
        /// listed falls back to P0, so that column set is used.
        /// </summary>
        private static PinType StepTableTypeToConvert(this StepTableType stepTable)
        {
            var stepTableType = new Dictionary<StepTableType, PinType>
            {
                {StepTableType.StepTable, PinType.P0},
                {StepTableType.ConditionPassTable_Page2, PinType.PP},
                {StepTableType.LoopTable_Page2, PinType.PL}
            };
            return !stepTableType.ContainsKey(stepTable) ? PinType.P0 : stepTableType[stepTable];
        }

        /// <summary>
        /// Returns false only for the NY3BB, NY3BC and NY3BD series when the sentence sequence is
        /// not Off; callers then hide Sentence and Order. Any other series, or a sequence of Off,
        /// returns true.
        /// </summary>
        internal static bool SentenceVisibility(this ChipSeries series, SwitchType sentenceSeq)
        {
            return new[] { ChipSeries.NY3BB, ChipSeries.NY3BC, ChipSeries.NY3BD }.All(chipSeries => chipSeries != series) || sentenceSeq == SwitchType.Off;
        }

        /// <summary>
        /// Reads a CSV in the export layout back into the table. It throws if the file is missing,
        /// the header line is empty, or a required column is absent from the header. Otherwise rows
        /// are applied one by one, and a bad row adds a message and is skipped. Returns true with
        /// an empty string when no message was produced, and false with the messages otherwise.
        /// </summary>
        internal static Tuple<bool, string> ImportSentence(ViewModel viewModel, NY3StepTable stepTable, string filePath)
        {
            if (!File.Exists(filePath))
                throw new Exception(MessageFactory.GetMessage(ErrorCode.InvalidFile, Path.GetFileName(filePath)));
            var messages = new List<string>();

            using (var streamReader = new StreamReader(new FileStream(filePath, FileMode.Open, FileAccess.Read)))
            {
                var headerLines = streamReader.ReadLine();
                if (string.IsNullOrEmpty(headerLines))
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.IsNullOrEmpty, MessageFactory.GetMessage(ErrorCode.MessageHeader)));

                var outputSignalColumn = new[] {
                        ColumnType.OKY,

                        ColumnType.O1,
                        ColumnType.O2,
                        ColumnType.O3,
                        ColumnType.O4,
                        ColumnType.O5,

                        ColumnType.OUT3,
                        ColumnType.OUT4,

                        ColumnType.PA0,
                        ColumnType.PA1,
                        ColumnType.PA2,
                        ColumnType.PA3,

                        ColumnType.PB0,
                        ColumnType.PB1,
                        ColumnType.PB2,
                        ColumnType.PB3,

                        ColumnType.PC2
                    };
                var pinType = StepTableTypeToConvert(stepTable.TableType);
                // Without a column set for this pin type, nothing is read and the table is left
                // untouched.
                if (!viewModel.SentenceColumn.ContainsKey(pinType))
                {
                    return new Tuple<bool, string>(true, string.Empty);
                }
                var columnNames = headerLines.Split(',');
                // For each matched column this holds its index in a CSV line, the column title
                // used in messages, and the text read from the current row.
                var columnsIndex = new Dictionary<ColumnType, Tuple<int, Tuple<string, string>>>();
                var sentenceSeq = (viewModel.QSpeechProject.Option as NY3Option)?.SentenceSeq.Value ?? SwitchType.Auto;
                // A column is required under the same visibility and pin-enabled rules that export
                // uses, so an exported file's header satisfies them. Header names are compared
                // case-insensitively and trimmed on the file side, and their order may differ from
                // the export order.
                foreach (var column in viewModel.SentenceColumn[pinType])
                {
                    if (!outputSignalColumn.Contains(column.Key))
                    {
                        if ((!SentenceVisibility(viewModel.QSpeechProject.Chip.ICSeries, sentenceSeq) && (column.Key == ColumnType.Sentence || column.Key == ColumnType.Order) ? Visibility.Hidden : column.Value.Visibility) != Visibility.Visible) continue;
                    }
                    else
                    {
                        if (column.Value.Visibility != Visibility.Visible) continue;
                        var outputSignalType = column.Value.PinType;
                        if (!outputSignalType.HasValue || !viewModel.QSpeechProject.Pins.ContainsKey(outputSignalType.Value)) continue;
                        var pin = viewModel.QSpeechProject.Pins[outputSignalType.Value];
                        if (!(!column.Value.BindingEnabledTarget && pin.OutputSignalEnabled || column.Value.BindingEnabledTarget && pin.OutputSignalEnabled2)) continue;
                    }
                    // found starts true and is cleared on a match, so true after the loop means
                    // the header lacks this required column.
                    var found = true;
                    var i = 0;
                    foreach (var columnName in columnNames)
                    {
                        if (columnName.ToLower().Trim() == column.Key.GetDescription().ToLower())
                        {
                            columnsIndex.Add(column.Key, new Tuple<int, Tuple<string, string>>(i, new Tuple<string, string>(column.Value.Title, string.Empty)));
                            found = false;
                            break;
                        }
                        i++;
                    }
                    if (found)
                    {
                        throw new Exception(MessageFactory.GetMessage(ErrorCode.IsNullOrEmpty, MessageFactory.GetMessage(ErrorCode.MessageHeader2, column.Value.Title)));
                    }
                }

                // Tables held in Sentences.Items are edited through RemoveStep and AddStep, and
                // all others through the Page2 variants; the same test repeats below. Steps are
                // removed from the end until one remains, and that step's section is cleared.
                if (viewModel.QSpeechProject.Sentences.Items.ContainsValue(stepTable))
                {
                    while (stepTable.Count > 1)
                        viewModel.QSpeechProject.RemoveStep(stepTable.TableType, stepTable.Count - 1);
                    if (stepTable.Count >= 1)
                        stepTable[0].Section.Value = null;
                }
                else
                {
                    while (stepTable.Count > 1)
                        viewModel.QSpeechProject.RemoveStep_Page2(stepTable.TableType, stepTable.Count - 1);
                    if (stepTable.Count >= 1) stepTable[0].Section.Value = null;
                }
                var lineCount = 1;
                // The loop ends when ReadLine returns null at the end of the file.
                while (streamReader.ReadLine() is string stepLine)
                {
                    lineCount++;
                    // Every stored value is reset to empty first so a short row does not inherit
                    // values from the previous row. The keys are copied into a new dictionary
                    // before writing back, because changing a dictionary while enumerating its
                    // Keys would throw.
                    foreach (var pair in columnsIndex.Keys.ToDictionary(column => column, column => new Tuple<int, Tuple<string, string>>(columnsIndex[column].Item1, new Tuple<string, string>(columnsIndex[column].Item2.Item1, string.Empty))))
                        columnsIndex[pair.Key] = pair.Value;
                    var fields = stepLine.Split(',');
                    // Only columns whose index lies inside this row receive a field; missing
                    // trailing fields stay empty.
                    foreach (var pair in columnsIndex.Keys
                        .Where(column => columnsIndex[column].Item1 != -1 && fields.Length > columnsIndex[column].Item1)
                        .ToDictionary(column => column, column => new Tuple<int, Tuple<string, string>>(columnsIndex[column].Item1, new Tuple<string, string>(columnsIndex[column].Item2.Item1, fields[columnsIndex[column].Item1]))))
                        columnsIndex[pair.Key] = pair.Value;
                    if (columnsIndex.ContainsKey(ColumnType.Sec))
                    {
                        try
                        {
                            if (int.Parse(columnsIndex[ColumnType.Step].Item2.Item2) != lineCount - 2)
                            {
                                messages.Add(MessageFactory.GetMessage(ErrorCode.IsNullOrEmptyInputValue, lineCount, columnsIndex[ColumnType.Step].Item2.Item1));
                                continue;
                            }
                        }
                        catch (Exception)
                        {
                            messages.Add(MessageFactory.GetMessage(ErrorCode.IsNullOrEmptyInputValue, lineCount, columnsIndex[ColumnType.Step].Item2.Item1));
                            continue;
                        }
                    }
                    // The sentence defaults to 1 when there is no Sentence column.
                    var sentenceNo = 1;
                    if (columnsIndex.ContainsKey(ColumnType.Sentence))
                    {
                        if (!int.TryParse(columnsIndex[ColumnType.Sentence].Item2.Item2, out sentenceNo))
                        {
                            messages.Add(MessageFactory.GetMessage(ErrorCode.IsNullOrEmptyInputValue, lineCount, columnsIndex[ColumnType.Sentence].Item2.Item1));
                            continue;
                        }
                        // At most one sentence is appended per row, and only within the table's
                        // step and sentence limits. For example, with one sentence and a row
                        // asking for sentence 3, one sentence is added, 2 is still less than 3,
                        // and the row is rejected below.
                        if (stepTable.SentenceCount < sentenceNo && stepTable.Count + 1 <= stepTable.MaxStepCount && stepTable.SentenceCount + 1 <= stepTable.MaxSentenceCount)
                        {
                            if (viewModel.QSpeechProject.Sentences.Items.ContainsValue(stepTable))
                            {
                                viewModel.QSpeechProject.AddStep(stepTable.TableType, stepTable.SentenceCount, null);
                            }
                            else
                                viewModel.QSpeechProject.AddStep_Page2(stepTable.TableType, stepTable.SentenceCount, null);

                        }
                        if (stepTable.SentenceCount < sentenceNo)
                        {
                            messages.Add(MessageFactory.GetMessage(ErrorCode.IsNullOrEmptyInputValue, lineCount, !columnsIndex.ContainsKey(ColumnType.Sentence) ? viewModel.SentenceColumn[pinType][ColumnType.Sentence].Title : columnsIndex[ColumnType.Sentence].Item2.Item1));
                            continue;
                        }
                    }
                    var sentenceIndex = lineCount - 1;
                    if (columnsIndex.ContainsKey(ColumnType.Order) && !int.TryParse(columnsIndex[ColumnType.Order].Item2.Item2, out sentenceIndex))
                    {
                        messages.Add(MessageFactory.GetMessage(ErrorCode.IsNullOrEmptyInputValue, lineCount, columnsIndex[ColumnType.Order].Item2.Item1));
                        continue;
                    }
                    // Steps are appended to the chosen sentence until it reaches the requested
                    // position or the table's step limit; a sentence with one step and Order 3
                    // gains two steps.
                    while (stepTable.SentenceCollection[sentenceNo - 1].Count < sentenceIndex && stepTable.Count + 1 <= stepTable.MaxStepCount)
                    {
                        if (viewModel.QSpeechProject.Sentences.Items.ContainsValue(stepTable))
                        {
                            viewModel.QSpeechProject.AddStep(stepTable.TableType, sentenceNo - 1, null);
                        }
                        else
                            viewModel.QSpeechProject.AddStep_Page2(stepTable.TableType, sentenceNo - 1, null);

                    }
                    if (stepTable.SentenceCollection[sentenceNo - 1].Count < sentenceIndex)
                    {
                        messages.Add(MessageFactory.GetMessage(ErrorCode.IsNullOrEmptyInputValue, lineCount, !columnsIndex.ContainsKey(ColumnType.Order) ? viewModel.SentenceColumn[pinType][ColumnType.Order].Title : columnsIndex[ColumnType.Order].Item2.Item1));
                        continue;
                    }
                    // Positions in the file are 1-based, hence the - 1 on both indexes.
                    var step = stepTable.SentenceCollection[sentenceNo - 1][sentenceIndex - 1];
                    // The Section text is matched by label. A mute section counts only when muting
                    // is enabled and its Mute is nonzero. A voice section counts when it has a
                    // path or a nonzero Mute, and since it is applied second it overrides a mute
                    // match. With no match the step keeps its current section, which is null for
                    // the step cleared above.
                    if (viewModel.QSpeechProject.MuteSection.Enabled)
                    {
                        foreach (var section in viewModel.QSpeechProject.MuteSection.Items.Where(section => section.Label == columnsIndex[ColumnType.Section].Item2.Item2 && ((BaseOption<int>)section.Mute).Value != 0)) { step.Section.Value = section; break; }
                    }
                    foreach (var section in viewModel.QSpeechProject.VoiceSection.Items.Where(section => section.Label == columnsIndex[ColumnType.Section].Item2.Item2 && (!string.IsNullOrEmpty(((BaseOption<string>)section.Path).Value) || ((BaseOption<int>)section.Mute).Value != 0))) { step.Section.Value = section; break; }
                    // The play speed is chosen by display text, and only for a step with a
                    // section; an unknown text or an exception skips the rest of the row.
                    if (step.Section.Value != null && columnsIndex.ContainsKey(ColumnType.PlaySpeed))
                    {
                        try
                        {
                            var found = false;
                            foreach (var option in step.PlaySpeed.List.Where(option => option.Value.Text == columnsIndex[ColumnType.PlaySpeed].Item2.Item2)) { step.PlaySpeed.Value = option.Key; found = true; break; }
                            if (!found)
                            {
                                messages.Add(MessageFactory.GetMessage(ErrorCode.IsNullOrEmptyInputValue, lineCount, columnsIndex[ColumnType.PlaySpeed].Item2.Item1));
                                continue;
                            }
                        }

                        catch
                        {
                            messages.Add(MessageFactory.GetMessage(ErrorCode.IsNullOrEmptyInputValue, lineCount, columnsIndex[ColumnType.PlaySpeed].Item2.Item1));
                            continue;
                        }
                    }
                    // Each matched output column chooses its option by display text. On a match
                    // the loop moves to the next column; an unknown text or an exception records a
                    // message and stops checking the remaining columns. When the step has no
                    // signal for that pin, a message is recorded and the loop continues.
                    if (step.Section.Value != null)
                    {
                        foreach (var column in outputSignalColumn)
                        {
                            if (!columnsIndex.ContainsKey(column)) continue;
                            var signalType = viewModel.SentenceColumn[pinType][column].PinType;
                            var outputSignal = viewModel.QSpeechProject.Pins[signalType.Value];
                            if (step.OutputSignal.ContainsKey(signalType.Value) && outputSignal != null)
                            {
                                try
                                {
                                    var found = false;
                                    foreach (var option in ((ListRuleOption<StepOutputSignalType>)step.OutputSignal[signalType.Value]).List.Where(option => option.Value.Text == columnsIndex[column].Item2.Item2)) { ((ListRuleOption<StepOutputSignalType>)step.OutputSignal[signalType.Value]).Value = option.Key; found = true; break; }
                                    if (!found)
                                    {
                                        messages.Add(MessageFactory.GetMessage(ErrorCode.IsNullOrEmptyInputValue, lineCount, columnsIndex[column].Item2.Item1));
                                        break;
                                    }
                                    continue;
                                }
                                catch
                                {
                                    messages.Add(MessageFactory.GetMessage(ErrorCode.IsNullOrEmptyInputValue, lineCount, columnsIndex[column].Item2.Item1));
                                    break;
                                }
                            }
                            messages.Add(MessageFactory.GetMessage(ErrorCode.IsNullOrEmptyInputValue, lineCount, columnsIndex[column].Item2.Item1));
                        }
                        // messages holds every message so far, not only this row's, so once any
                        // row has produced one, Invert is no longer applied on rows that reach
                        // this point with a section.
                        if (messages.Count != 0) continue;
                    }
                    // Invert is the last value applied, so a miss only records a message while the
                    // row's other values stay set.
                    if (step.Section.Value != null && columnsIndex.ContainsKey(ColumnType.Invert))
                    {
                        try
                        {
                            var found = false;
                            foreach (var option in step.Invert.List.Where(option => option.Value.Text == columnsIndex[ColumnType.Invert].Item2.Item2)) { step.Invert.Value = option.Key; found = true; break; }
                            if (!found)
                            {
                                messages.Add(MessageFactory.GetMessage(ErrorCode.IsNullOrEmptyInputValue, lineCount, columnsIndex[ColumnType.Invert].Item2.Item1));
                            }
                        }

                        catch
                        {
                            messages.Add(MessageFactory.GetMessage(ErrorCode.IsNullOrEmptyInputValue, lineCount, columnsIndex[ColumnType.Invert].Item2.Item1));
                        }
                    }
                }
            }
            // Messages are joined with newlines and no trailing separator; the flag is true only
            // when none were recorded.
            var message = messages.Aggregate(string.Empty, (current, line) => current + (string.IsNullOrEmpty(current) ? line : "\n" + line));
            return new Tuple<bool, string>(messages.Count == 0, message);
        }

    }

}
