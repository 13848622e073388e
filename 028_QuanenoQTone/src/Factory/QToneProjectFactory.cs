/*
 * Provides static helpers around a view model's QTone project. They detect unsaved changes by
 * comparing the serialized project with a stored stream, copy option values, and export or import
 * one step table as comma-separated text. They also search voice encoding factors against a ROM
 * budget. Export writes a header built from the visible output-signal columns, then one row per
 * step. Import maps header names to cell positions, cuts the table back to one step, and rebuilds
 * sentences and steps row by row, collecting per-row messages instead of stopping. Optimize
 * re-encodes every named voice section with each candidate factor, records the ROM size of each,
 * and passes the table to RomSizeUtility.Combination.
 */
using Quaneno.QTone.Core.Factory;
using Quaneno.QTone.Core.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Quaneno.QTone.Core.Collection;
using System.Threading;
using System.Xml;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Bin.Core;
using Quaneno.QTone.Core;
using Quaneno.Util;

namespace Quaneno.QTone.Factory
{
    internal static class QToneProjectFactory
    {
        #region - Internal Method -

        /// <summary>
        /// Returns true when the project should count as changed. That is the case when OnlyReSave
        /// is set, when the stream in TempProjectPath is null or empty, or when the current project
        /// serializes to nothing. Otherwise the project is serialized into memory, and both it and
        /// the stored stream are parsed as XML and compared.
        /// </summary>
        internal static bool IsSave(this Gui.ViewModel viewModel)
        {

            if (viewModel.OnlyReSave || viewModel.ProjectStatus.TempProjectPath == null || viewModel.ProjectStatus.TempProjectPath.Length <= 0)
            {
                return true;
            }


            MemoryStream currentProjectStream = new MemoryStream();
            QToneProjectManager.Write(currentProjectStream, viewModel.QToneProject, false);
            if (currentProjectStream.Length == 0)
                return true;

            // Write leaves the position at the end, and XmlDocument.Load reads from the current
            // position, so the stream must be rewound first.
            currentProjectStream.Position = 0;
            XmlDocument currentProjectXml = new XmlDocument();
            currentProjectXml.Load(currentProjectStream);

            
            XmlDocument tempProjectXml = new XmlDocument();
            // The stored stream is read again on every call, so it is rewound each time to read it
            // from the start.
            viewModel.ProjectStatus.TempProjectPath.Position = 0;
            tempProjectXml.Load(viewModel.ProjectStatus.TempProjectPath);

            // Both documents pass through XmlDocument with default settings, which drops
            // insignificant whitespace, so formatting-only differences are not reported as a
            // change.
            if (currentProjectXml.OuterXml != tempProjectXml.OuterXml)
            {
                currentProjectStream.Close();
                currentProjectStream.Dispose();
                return true;
            }
            
            currentProjectStream.Close();
            currentProjectStream.Dispose();
            return false;
        }

        #region - Other -
        #region SetValue
        /// <summary>
        /// Copies the value unconditionally; the destination's own rules are not consulted.
        /// </summary>
        internal static void SetValue<T>(BaseOption<T> originOption, BaseOption<T> destOption)
        {
            destOption.Value = originOption.Value;
        }

        /// <summary>
        /// The value is copied only if the destination is enabled and lists it as a key; otherwise
        /// the destination keeps its value and nothing is reported.
        /// </summary>
        internal static void SetValue<T>(BaseOption<T> originOption, ListRuleOption<T> destOption)
        {
            if (destOption.Enabled && destOption.List.ContainsKey(originOption.Value))
                destOption.Value = originOption.Value;
        }
        #endregion
        #region Sentence
        /// <summary>
        /// Writes the table as comma-separated text, replacing any existing file. Any exception
        /// deletes the partly written file and returns false, so a false result leaves no file
        /// behind.
        /// </summary>
        internal static bool ExportSentence(Gui.ViewModel viewModel, NY2StepTable stepTable, string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                    File.Delete(filePath);

                using (StreamWriter writer = new StreamWriter(new FileStream(filePath, FileMode.Create, FileAccess.Write)))
                {
                    // Header
                    string header = "Step,Sentence,Order,Section,Play Speed,Tempo,Env. Length";
                    // Holds the pins of the signal columns in header order, so each row can write
                    // its signal cells in the same order as the header.
                    List<PinType> signalPin = new List<PinType>();
                    // Column layout is kept per pin type, and the table type is first mapped to
                    // one with StepTableTypeToConvert; a table type with no layout gets only the
                    // seven fixed columns.
                    if (viewModel.SentenceColumn.ContainsKey(StepTableTypeToConvert(stepTable.TableType)))
                    {
                        foreach (ColumnType column in new ColumnType[] { ColumnType.O1, ColumnType.O2, ColumnType.O3, ColumnType.O4, ColumnType.O5 })
                        {
                            PinType pinType = StepTableTypeToConvert(stepTable.TableType);
                            if (viewModel.SentenceColumn[pinType].ContainsKey(column) && viewModel.SentenceColumn[pinType][column].Visibility == System.Windows.Visibility.Visible)
                            {
                                Column currentHeader = viewModel.SentenceColumn[pinType][column];
                                if (currentHeader.PinType != null && viewModel.QToneProject.Pins.ContainsKey((PinType)currentHeader.PinType))
                                {
                                    NY2Pin outputPin = viewModel.QToneProject.Pins[(PinType)currentHeader.PinType] as NY2Pin;
                                    if (outputPin != null)
                                    {
                                        // A column bound to the enabled target is included only if
                                        // the pin's second output-signal flag is set; other
                                        // columns use the first flag. Import applies the same
                                        // choice.
                                        if ((!currentHeader.BindingEnabledTarget && outputPin.OutputSignalEnabled) || (currentHeader.BindingEnabledTarget && outputPin.OutputSignalEnabled2))
                                        {
                                            // Import matches header cells lowercased and trimmed
                                            // against "o1" to "o5", so these descriptions decide
                                            // whether the column can be read back.
                                            header += "," + EnumEx.GetDescription(column);
                                            signalPin.Add(outputPin.PinType);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    writer.WriteLine(header);

                    // Body
                    foreach (NY2Step current in stepTable)
                    {
                        // The step index is written as stored, while sentence and order go from
                        // zero-based to one-based. For example, SentenceNO 0 and SentenceIndex 2
                        // are written as 1 and 3.
                        List<string> command = new List<string>
                        {
                            string.Format("{0}", current.StepIndex),
                            string.Format("{0}", current.SentenceNO + 1),
                            string.Format("{0}", current.SentenceIndex + 1)
                        };

                        if (current.Section.Value != null)
                        {
                            command.Add(current.Section.Value.Label);
                            // The cell layout depends on the section type. Voice leaves Play Speed
                            // empty, Mute fills only Play Speed, and every other type fills Play
                            // Speed, Tempo and Env. Length.
                            switch(current.Section.Value.SectionType)
                            {
                                case SectionType.Voice:
                                    command.Add(string.Empty);
                                    command.Add(current.PlayTempo.List[current.PlayTempo.Value].Text ?? "");
                                    // The envelope length is written as the integer value of its
                                    // enum; import parses the integer and matches it the same way.
                                    command.Add(string.Format("{0}", (int)current.EnvelopeLength.Value));
                                    break;
                                case SectionType.Mute:
                                    command.Add(current.PlaySpeed.List[current.PlaySpeed.Value].Text ?? "");
                                    command.Add(string.Empty);
                                    command.Add(string.Empty);
                                    break;
                                default:
                                    command.Add(current.PlaySpeed.List[current.PlaySpeed.Value].Text ?? "");
                                    command.Add(current.PlayTempo.List[current.PlayTempo.Value].Text ?? "");
                                    command.Add(string.Format("{0}", (int)current.EnvelopeLength.Value));
                                    break;
                            }

                            // Every pin collected for the header gets a cell, empty when the step
                            // has no entry for that pin, so the row stays aligned with the header.
                            foreach (PinType pin in signalPin)
                            {
                                if (!current.OutputSignal.ContainsKey(pin))
                                {
                                    command.Add(string.Empty);
                                    continue;
                                }

                                // None is written as "-", QLED as "qled", QIO as "qio", and every
                                // other signal value as "optioned".
                                switch (current.OutputSignal[pin].Value)
                                {
                                    case StepOutputSignalType.None:
                                        command.Add("-");
                                        break;
                                    case StepOutputSignalType.QLED:
                                        command.Add("qled");
                                        break;
                                    case StepOutputSignalType.QIO:
                                        command.Add("qio");
                                        break;
                                    default:
                                        command.Add("optioned");
                                        break;
                                }
                            }
                        }
                        else
                            command.AddRange(new string[8]);
                        
                        // When the step has no section, the added string array holds nulls, and
                        // string.Join writes each null as an empty cell.
                        writer.WriteLine(string.Join(",", command.ToArray()));
                    }

                }

                return true;
            }
            catch
            {
                // Removes whatever part of the file was written before the failure.
                if (File.Exists(filePath))
                    File.Delete(filePath);

                return false;
            }
        }

        /// <summary>
        /// Rebuilds the table from the file. It throws if the file is missing, the header line is
        /// empty, or one of the seven fixed columns is absent. Row problems do not stop the import:
        /// the row's message is collected and the row skipped. The result is true only if no row
        /// message was recorded, paired with all messages joined by newlines.
        /// </summary>
        internal static Tuple<bool, string> ImportSentence(Gui.ViewModel viewModel, NY2StepTable stepTable, string filePath)
        {
            if (!File.Exists(filePath))
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0002, Path.GetFileName(filePath)));

            List<string> errorMsg = new List<string>();
            string errorMessage;
            using (StreamReader reader = new StreamReader(new FileStream(filePath, FileMode.Open, FileAccess.Read)))
            {
                string[] columnNames;
                string headerLine = reader.ReadLine();
                if (string.IsNullOrEmpty(headerLine))
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E010B, MessageFactory.GetMessage(ErrorCode.E010C)));
                columnNames = headerLine.Split(',');

                // Expected header names, in lowercase; each header cell is lowercased and trimmed
                // before comparison.
                Dictionary<ColumnType, string> columnHeaders = new Dictionary<ColumnType, string>();
                columnHeaders.Add(ColumnType.Step, "step");
                columnHeaders.Add(ColumnType.Sentence, "sentence");
                columnHeaders.Add(ColumnType.Order, "order");
                columnHeaders.Add(ColumnType.Section, "section");
                columnHeaders.Add(ColumnType.PlaySpeed, "play speed");
                columnHeaders.Add(ColumnType.Tempo, "tempo");
                columnHeaders.Add(ColumnType.EnvelopeLength, "env. length");
                columnHeaders.Add(ColumnType.O1, "o1");
                columnHeaders.Add(ColumnType.O2, "o2");
                columnHeaders.Add(ColumnType.O3, "o3");
                columnHeaders.Add(ColumnType.O4, "o4");
                columnHeaders.Add(ColumnType.O5, "o5");

                // Only these seven columns are required; a missing O1 to O5 column raises no
                // error.
                Dictionary<ColumnType, ErrorCode> errorCodes = new Dictionary<ColumnType, ErrorCode>
                {
                    { ColumnType.Step, ErrorCode.E010D },
                    { ColumnType.Sentence, ErrorCode.E010E },
                    { ColumnType.Order, ErrorCode.E010F },
                    { ColumnType.Section, ErrorCode.E0110 },
                    { ColumnType.PlaySpeed, ErrorCode.E0111 },
                    { ColumnType.Tempo, ErrorCode.E0112 },
                    { ColumnType.EnvelopeLength, ErrorCode.E0113 }
                };
                // Maps each found column to its cell position and the cell text of the row being
                // processed.
                Dictionary<ColumnType, Tuple<int, string>> columnsIndex = new Dictionary<ColumnType, Tuple<int, string>>();

                // Create Map
                int count = 0;
                // The first filter records each found column as a side effect. Its position is the
                // running count of columns found in this dictionary's order, not where the name
                // sits in the header. With the standard exported header of Step through Env.
                // Length plus O1, the positions come out 0 to 7. The second filter keeps only
                // missing required columns, so the first of them throws.
                foreach (KeyValuePair<ColumnType, string> header in columnHeaders.ToList().Where((KeyValuePair<ColumnType, string> header) => {
                    bool getIndex = true;
                    if (columnNames.Any(columnName => columnName.ToLower().Trim() == header.Value))
                    {
                        columnsIndex.Add(header.Key, new Tuple<int, string>(count, string.Empty));
                        getIndex = false;
                        count++;
                    }

                    return getIndex;
                }).Where((KeyValuePair<ColumnType, string> header) =>
                {
                    return errorCodes.ContainsKey(header.Key);
                }))
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E010B, MessageFactory.GetMessage(errorCodes[header.Key])));

                // The table counts as page 1 only if it is one of the project's sentence tables.
                // The flag picks between the page 1 and Page2 add and remove calls.
                bool isPage2 = !viewModel.QToneProject.Sentences.Items.ContainsValue(stepTable);
                if (!isPage2)
                {
                    // Steps are removed from the end until one remains, and that step's section is
                    // cleared. Each row below then fills the table again from this state.
                    while (stepTable.Count > 1)
                        viewModel.QToneProject.RemoveStep(stepTable.TableType, stepTable.Count - 1);
                    if (stepTable.Count >= 1)
                        stepTable[0].Section.Value = null;
                }
                else
                {
                    while (stepTable.Count > 1)
                        viewModel.QToneProject.RemoveStep_Page2(stepTable.TableType, stepTable.Count - 1);
                    if (stepTable.Count >= 1)
                        stepTable[0].Section.Value = null;
                }

                // Process Step
                int currentRow = 1;
                // Each data line is read into errorMessage and treated as the row text.
                while ((errorMessage = reader.ReadLine()) != null)
                {
                    // Rows are counted with the header as row 1, so the first data row is 2, and
                    // every message reports this number.
                    currentRow++;
                    // Every cell is reset to empty while its position is kept, so a short row
                    // cannot carry cells over from the previous row.
                    foreach (KeyValuePair<ColumnType, Tuple<int, string>> column in columnsIndex.Keys.ToDictionary(key => key, key => new Tuple<int, string>(columnsIndex[key].Item1, string.Empty)))
                        columnsIndex[column.Key] = column.Value;

                    string[] tokens;
                    tokens = errorMessage.Split(',');
                    
                    // The row is split on every comma with no quoting rule. Only columns whose
                    // position falls within the row's cell count get a value.
                    foreach (KeyValuePair<ColumnType, Tuple<int, string>> token in columnsIndex.Keys.Where((column) => { return columnsIndex[column].Item1 != -1 && tokens.Length > columnsIndex[column].Item1; })
                        .ToDictionary(column => column, column => new Tuple<int, string>(columnsIndex[column].Item1, tokens[columnsIndex[column].Item1])))
                        columnsIndex[token.Key] = token.Value;

                    // Check Step 
                    try
                    {
                        // Step cells must count up from 0. Row 2 needs 0, row 3 needs 1, and so
                        // on. A mismatch or a non-numeric cell records E0114 and skips the row.
                        if (int.Parse(columnsIndex[ColumnType.Step].Item2) != currentRow - 2)
                        {
                            errorMsg.Add(MessageFactory.GetMessage(ErrorCode.E0114, currentRow));
                            continue;
                        }
                    }
                    catch (Exception)
                    {
                        errorMsg.Add(MessageFactory.GetMessage(ErrorCode.E0114, currentRow));
                        continue;
                    }

                    // Step and Sentence
                    int currentSentence = int.Parse(columnsIndex[ColumnType.Sentence].Item2);
                    // A sentence number beyond the current count adds one step at index
                    // SentenceCount, within both the step and sentence limits. At most one
                    // sentence is added per row, so with two sentences, a row for sentence 5 still
                    // falls short and records E0115. A non-numeric Sentence or Order cell is not
                    // caught and ends the import with an exception.
                    if (stepTable.SentenceCount < currentSentence)
                    {
                        if (stepTable.Count + 1 <= stepTable.MaxStepCount && stepTable.SentenceCount + 1 <= stepTable.MaxSentenceCount)
                        {
                            if (!isPage2)
                                viewModel.QToneProject.AddStep(stepTable.TableType, stepTable.SentenceCount, null);
                            else
                                viewModel.QToneProject.AddStep_Page2(stepTable.TableType, stepTable.SentenceCount, null);
                        }
                    }

                    if (stepTable.SentenceCount < currentSentence)
                    {
                        errorMsg.Add(MessageFactory.GetMessage(ErrorCode.E0115, currentRow));
                        continue;
                    }

                    // Steps are appended to the sentence until it holds as many steps as the order
                    // number, or until the table reaches MaxStepCount. For example, a sentence
                    // with 1 step and order 3 gets two more steps.
                    int currentSerial = int.Parse(columnsIndex[ColumnType.Order].Item2);
                    while (stepTable.SentenceCollection[currentSentence - 1].Count < currentSerial && stepTable.Count + 1 <= stepTable.MaxStepCount)
                    {
                        if (!isPage2)
                            viewModel.QToneProject.AddStep(stepTable.TableType, currentSentence - 1, null);
                        else
                            viewModel.QToneProject.AddStep_Page2(stepTable.TableType, currentSentence - 1, null);
                    }

                    if (stepTable.SentenceCollection[currentSentence - 1].Count < currentSerial)
                    {
                        errorMsg.Add(MessageFactory.GetMessage(ErrorCode.E0116, currentRow));
                        continue;
                    }

                    // Order is one-based within its sentence, so order 3 selects the sentence's
                    // third step.
                    NY2Step step = stepTable.SentenceCollection[currentSentence - 1][currentSerial - 1];

                    // Section
                    foreach (NY2MidiSection section in viewModel.QToneProject.MidiSection.Items.OfType<NY2MidiSection>().Where(section => { return section.Label == columnsIndex[ColumnType.Section].Item2 && !string.IsNullOrEmpty(section.Path.Value); }))
                    {
                        // A MIDI section matches by label only if it has a path. The mute and
                        // voice loops below can overwrite it, so when labels repeat, the last
                        // match in the order MIDI, mute, voice is the one kept.
                        step.Section.Value = section;

                        try
                        {
                            bool isSet = false;
                            // The envelope cell must be an integer equal to one listed envelope
                            // value. A non-number or an unlisted value records E0118, but the
                            // section assignment above stays.
                            int envelopeLength = int.Parse(columnsIndex[ColumnType.EnvelopeLength].Item2);
                            foreach (KeyValuePair<EnvelopeLengthType, BaseOption<EnvelopeLengthType>> list in step.EnvelopeLength.List.Where(list => { return (int)list.Key == envelopeLength; }))
                            {
                                step.EnvelopeLength.Value = list.Key;
                                isSet = true;
                                break;
                            }

                            if (!isSet)
                                errorMsg.Add(MessageFactory.GetMessage(ErrorCode.E0118, currentRow));
                        }
                        catch (Exception)
                        {
                            errorMsg.Add(MessageFactory.GetMessage(ErrorCode.E0118, currentRow));
                        }
                    }

                    // A mute section matches by label only if its Mute value is not zero; the
                    // envelope cell is then read as for MIDI sections.
                    foreach (Quaneno.QTone.Core.NY2MuteSection section in viewModel.QToneProject.MuteSection.Items.OfType<Quaneno.QTone.Core.NY2MuteSection>().Where(section => { return section.Label == columnsIndex[ColumnType.Section].Item2 && section.Mute.Value != 0; }))
                    {
                        step.Section.Value = section;

                        try
                        {
                            bool isSet = false;
                            int envelopeLength = int.Parse(columnsIndex[ColumnType.EnvelopeLength].Item2);
                            foreach (KeyValuePair<EnvelopeLengthType, BaseOption<EnvelopeLengthType>> list in step.EnvelopeLength.List.Where(list => { return (int)list.Key == envelopeLength; }))
                            {
                                step.EnvelopeLength.Value = list.Key;
                                isSet = true;
                                break;
                            }

                            if (!isSet)
                                errorMsg.Add(MessageFactory.GetMessage(ErrorCode.E0118, currentRow));
                        }
                        catch (Exception)
                        {
                            errorMsg.Add(MessageFactory.GetMessage(ErrorCode.E0118, currentRow));
                        }
                    }

                    // A voice section matches by label if it has a path or a non-zero Mute value.
                    // It reads the Play Speed cell, which must equal an option's Text exactly;
                    // otherwise E0119 is recorded.
                    foreach (Quaneno.QTone.Core.NY2VoiceSection section in viewModel.QToneProject.VoiceSection.Items.OfType<Quaneno.QTone.Core.NY2VoiceSection>().Where(section => { return section.Label == columnsIndex[ColumnType.Section].Item2 && (!string.IsNullOrEmpty(section.Path.Value) || section.Mute.Value != 0); }))
                    {
                        step.Section.Value = section;

                        try
                        {
                            bool isSet = false;
                            foreach (KeyValuePair<PlaySpeed, BaseOption<PlaySpeed>> list in step.PlaySpeed.List.Where(list => { return list.Value.Text == columnsIndex[ColumnType.PlaySpeed].Item2; }))
                            {
                                step.PlaySpeed.Value = list.Key;
                                isSet = true;
                                break;
                            }

                            if (!isSet)
                                errorMsg.Add(MessageFactory.GetMessage(ErrorCode.E0119, currentRow));
                        }
                        catch (Exception)
                        {
                            errorMsg.Add(MessageFactory.GetMessage(ErrorCode.E0119, currentRow));
                        }
                    }

                    // If no section matched the label, the step keeps the section it already had,
                    // and no message is recorded. Output signals are read only for steps that end
                    // up with a section.
                    if (step.Section.Value != null)
                    {
                        // Output Signal
                        foreach (ColumnType column in new ColumnType[] { ColumnType.O1, ColumnType.O2, ColumnType.O3, ColumnType.O4, ColumnType.O5 })
                        {
                            // O columns absent from the header are skipped.
                            if (!columnsIndex.ContainsKey(column))
                                continue;

                            // Applies the same column visibility and pin checks as export, so only
                            // columns that export would write are read back.
                            if (!viewModel.SentenceColumn.ContainsKey(StepTableTypeToConvert(stepTable.TableType)) || !viewModel.SentenceColumn[StepTableTypeToConvert(stepTable.TableType)].ContainsKey(column) || viewModel.SentenceColumn[StepTableTypeToConvert(stepTable.TableType)][column].Visibility != System.Windows.Visibility.Visible)
                                continue;

                            PinType? pinType = viewModel.SentenceColumn[StepTableTypeToConvert(stepTable.TableType)][column].PinType;
                            if (pinType == null || !viewModel.QToneProject.Pins.ContainsKey((PinType)pinType) || !step.OutputSignal.ContainsKey((PinType)pinType))
                                continue;

                            NY2Pin pin = viewModel.QToneProject.Pins[(PinType)pinType] as NY2Pin;
                            if (pin == null || !(viewModel.SentenceColumn[StepTableTypeToConvert(stepTable.TableType)][column].BindingEnabledTarget ? pin.OutputSignalEnabled2 : pin.OutputSignalEnabled))
                                continue;

                            // The cell is compared exactly, without trimming or lowercasing, so "
                            // qled" or "QLED" falls through to the default case.
                            switch (columnsIndex[column].Item2)
                            {
                                case "qled":
                                    if (!step.OutputSignal[(PinType)pinType].List.ContainsKey(StepOutputSignalType.QLED))
                                        errorMsg.Add(MessageFactory.GetMessage(ErrorCode.E011A, currentRow, EnumEx.GetDescription(column)));
                                    else
                                        step.OutputSignal[(PinType)pinType].Value = StepOutputSignalType.QLED;
                                    break;
                                case "qio":
                                    if (!step.OutputSignal[(PinType)pinType].List.ContainsKey(StepOutputSignalType.QIO))
                                        errorMsg.Add(MessageFactory.GetMessage(ErrorCode.E011A, currentRow, EnumEx.GetDescription(column)));
                                    else
                                        step.OutputSignal[(PinType)pinType].Value = StepOutputSignalType.QIO;
                                    break;
                                case "optioned":
                                    bool isSet = false;
                                    // "optioned" takes the first listed option other than None,
                                    // QLED and QIO. If the list has none, an error is
                                    // reported.
                                    foreach (KeyValuePair<StepOutputSignalType, BaseOption<StepOutputSignalType>> list in step.OutputSignal[(PinType)pinType].List.Where(list => { return list.Key != StepOutputSignalType.None && list.Key != StepOutputSignalType.QLED && list.Key != StepOutputSignalType.QIO; }))
                                    {
                                        step.OutputSignal[(PinType)pinType].Value = list.Key;
                                        isSet = true;
                                        break;
                                    }

                                    if (!isSet)
                                        errorMsg.Add(MessageFactory.GetMessage(ErrorCode.E011A, currentRow, EnumEx.GetDescription(column)));
                                    break;
                                // Any token other than "qled", "qio" or "optioned" sets the signal
                                // to None. That includes "-" and an empty cell.
                                default:
                                    step.OutputSignal[(PinType)pinType].Value = StepOutputSignalType.None;
                                    break;
                            }

                            
                        }
                    }
                }
            }
            
            // Joins the messages with newlines and no leading newline; it is empty when there are
            // none.
            string completeMessage = errorMsg.Aggregate(string.Empty, (current, list) => { return current + (string.IsNullOrEmpty(current)? list : "\n" + list); });
            Tuple<bool, string> result = new Tuple<bool, string>(errorMsg.Count == 0, completeMessage);
            return result;
        }

        /// <summary>
        /// Maps a table type to the pin type that keys its column layout. MCU and any unlisted type
        /// both map to P15.
        /// </summary>
        private static PinType StepTableTypeToConvert(StepTableType stepTable)
        {
            switch (stepTable)
            {
                case StepTableType.MCU:
                    return PinType.P15;
                case StepTableType.MCURom:
                    return PinType.P20;
                case StepTableType.ROM:
                    return PinType.P16;
                default:
                    return PinType.P15;
            }
        }
        #endregion
        #region - Optimize-

        /// <summary>
        /// Reads a project from the path and tries each candidate factor on every named voice
        /// section that is not a virtual path, recording the ROM size each produces. The sizes go
        /// to RomSizeUtility.Combination. The result is false on cancellation, on any exception, or
        /// when there are no candidate factors; it is true once a combination has been assigned.
        /// </summary>
        internal static bool Optimize(string inputProjectPath, IProgressHandler handler, 
                                       ObservableCollection<NY2Section> sections, out Dictionary<string, VoiceEncodingFactor> optimumCombinations, 
                                       CancellationToken cancellationToken)
        {
            // Assigned first so that every false return leaves an empty dictionary.
            optimumCombinations = new Dictionary<string, VoiceEncodingFactor>();
            try
            {
                QToneProject project = QToneProjectManager.Read(inputProjectPath);
                foreach (Quaneno.QTone.Core.NY2VoiceSection section in project.VoiceSection.Items.OfType<Quaneno.QTone.Core.NY2VoiceSection>())
                {
                    if (string.IsNullOrEmpty(section.FileName))
                        continue;

                    // IsVirtualPath is copied from the first given section with the same file
                    // name, which decides which sections are re-encoded below.
                    foreach (Quaneno.QTone.Core.NY2VoiceSection sourceSection in sections.OfType<Quaneno.QTone.Core.NY2VoiceSection>())
                    {
                        if (section.FileName != sourceSection.FileName)
                            continue;

                        section.IsVirtualPath = sourceSection.IsVirtualPath;
                        break;
                    }
                }

                // The candidate factors are the keys of the first voice section's factor list,
                // even if that section has no file name.
                VoiceEncodingFactor[] factors = new VoiceEncodingFactor[0];
                foreach (Quaneno.QTone.Core.NY2VoiceSection section in project.VoiceSection.Items.OfType<Quaneno.QTone.Core.NY2VoiceSection>())
                {
                    factors = section.Factor.List.Keys.ToArray();
                    break;
                }

                if (factors.Length == 0 || cancellationToken.IsCancellationRequested)
                    return false;

                // Rules are run, then Wait is called on every voice and MIDI section, before sizes
                // are read.
                project.RunAllRule();

                if (cancellationToken.IsCancellationRequested)
                    return false;

                foreach (Quaneno.QTone.Core.NY2VoiceSection section in project.VoiceSection.Items.OfType<Quaneno.QTone.Core.NY2VoiceSection>())
                {
                    section.Wait();
                }

                if (cancellationToken.IsCancellationRequested)
                    return false;

                foreach (NY2MidiSection section in project.MidiSection.Items.OfType<NY2MidiSection>())
                {
                    section.Wait();
                }

                if (cancellationToken.IsCancellationRequested)
                    return false;

                // Subtracts the size of every named voice section from the chip's used ROM,
                // leaving the ROM used by everything else. For example, 1000 used with sections of
                // 300 and 200 gives 500. IsOTP chooses the OTP or EV figures throughout.
                int freeRomSize = project.VoiceSection.Items.OfType<Quaneno.QTone.Core.NY2VoiceSection>().Where(section => { return !string.IsNullOrEmpty(section.FileName); })
                    .Aggregate ( project.Chip.IsOTP? project.Chip.RomUsed_OTP:project.Chip.RomUsed_EV, 
                        (current, section) => { return current - (project.Chip.IsOTP ? section.RomSize_OTP : section.RomSize_EV); });
                // Seeds each file's size table with its current factor and size. A repeated file
                // name makes ToDictionary throw, which returns false.
                Dictionary<string, Dictionary<VoiceEncodingFactor, int>> oldRomSize = project.VoiceSection.Items.OfType<Quaneno.QTone.Core.NY2VoiceSection>().Where(section => { return !string.IsNullOrEmpty(section.FileName); })
                    .ToDictionary(section => section.FileName, section => new Dictionary<VoiceEncodingFactor, int> { { section.Factor.Value, project.Chip.IsOTP ? section.RomSize_OTP : section.RomSize_EV } });
                
                // Progress units are one per factor per re-encoded section, plus one final step.
                // For example, 3 factors and 4 sections give 13.
                var layout = new IncrementProgressHandler(handler, factors.Length * project.VoiceSection.Items.OfType<Quaneno.QTone.Core.NY2VoiceSection>().Count(section => { return !string.IsNullOrEmpty(section.FileName) && !section.IsVirtualPath; }) + 1);
                foreach (VoiceEncodingFactor factor in factors)
                {
                    if (cancellationToken.IsCancellationRequested)
                        return false;

                    // Tracks which files have reported progress in this pass, so that each file
                    // counts once per factor.
                    Dictionary<string, bool> finallyEncode = new Dictionary<string, bool>();
                    foreach (Quaneno.QTone.Core.NY2VoiceSection section in project.VoiceSection.Items.OfType<Quaneno.QTone.Core.NY2VoiceSection>())
                    {
                        if (!string.IsNullOrEmpty(section.FileName) && !section.IsVirtualPath)
                        {
                            section.Factor.Value = factor;
                            finallyEncode.Add(section.FileName, false);
                        }
                    }

                    if (cancellationToken.IsCancellationRequested)
                        return false;

                    project.RunAllRule();

                    if (cancellationToken.IsCancellationRequested)
                        return false;
                    
                    foreach (Quaneno.QTone.Core.NY2VoiceSection section in project.VoiceSection.Items.OfType<Quaneno.QTone.Core.NY2VoiceSection>())
                    {
                        // Polls until the section stops encoding and reports one progress unit the
                        // first time a tracked file is seen finished. The wait has no timeout and
                        // does not check the cancellation token.
                        SpinWait.SpinUntil(() =>
                        {
                            if (!section.IsEncodeing && !section.IsVirtualPath && finallyEncode.ContainsKey(section.FileName) && !finallyEncode[section.FileName])
                            {
                                finallyEncode[section.FileName] = true;
                                layout.ProgressChange(1);
                            }
                            return !section.IsEncodeing;
                        });
                    }

                    if (cancellationToken.IsCancellationRequested)
                        return false;

                    foreach (NY2MidiSection section in project.MidiSection.Items.OfType<NY2MidiSection>())
                    {
                        section.Wait();
                    }

                    if (cancellationToken.IsCancellationRequested)
                        return false;

                    foreach (Quaneno.QTone.Core.NY2VoiceSection section in project.VoiceSection.Items.OfType<Quaneno.QTone.Core.NY2VoiceSection>())
                    {
                        if (string.IsNullOrEmpty(section.FileName) || section.IsVirtualPath)
                            continue;
                        // A re-encoded file without an entry in the size table ends the search
                        // with false.
                        if (!oldRomSize.ContainsKey(section.FileName))
                            return false;

                        // Only the first size seen for a factor is kept, so the size recorded for
                        // the starting factor is not replaced.
                        if (!oldRomSize[section.FileName].ContainsKey(section.Factor.Value))
                            oldRomSize[section.FileName].Add(section.Factor.Value, project.Chip.IsOTP ? section.RomSize_OTP : section.RomSize_EV);
                    }
                }
                
                // Passes the chip's total ROM size, the ROM used outside the voice sections, the
                // per-file size table and the candidate factors.
                var romSizeCombination = RomSizeUtility.Combination(project.Chip.IsOTP ? project.Chip.RomSize_OTP : project.Chip.RomSize_EV, freeRomSize, oldRomSize, factors);
                // If Combination reports no result, every file is mapped to
                // VoiceEncodingFactor.Debug instead.
                optimumCombinations = romSizeCombination.Item1 ? romSizeCombination.Item2 : oldRomSize.ToDictionary(romSize => romSize.Key, romSize => VoiceEncodingFactor.Debug);
                // Reports the final progress unit counted in the total.
                layout.ProgressChange(1);
                return true;
            }
            catch
            {
                // Any exception during reading, encoding or combination gives false, with the
                // output still empty.
                return false;
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
