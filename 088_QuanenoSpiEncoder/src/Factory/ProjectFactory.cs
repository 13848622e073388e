using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Util;
using MessageFactory = Quaneno.SpiEncoder.Core.Factory.MessageFactory;

namespace Quaneno.SpiEncoder.Factory
{
    /// <summary>
    /// Project work of the window: undo snapshots of steps and sections, the save and rebuild
    /// checks, and the sentence and section files (comma-separated text whose first line names the
    /// columns).
    /// </summary>
    internal static class ProjectFactory
    {
        #region Snapshots

        /// <summary>
        /// One snapshot a step: the section label, the mute length of a mute step and the number of
        /// a mark step.
        /// </summary>
        internal static List<UndoStep> BackupSteps(IEnumerable<Step> steps)
        {
            return steps.Select(step => new UndoStep
            {
                SentenceNO = step.SentenceNO,
                Sentence = step.Section.Value?.Label ?? string.Empty,
                Mute = step.Section.Value is Voice_Section voice && voice.SectionType == SectionTypes.Mute ? voice.Mute.Value : 0,
                Number = step.Section.Value is MarkSection mark ? mark.Number.Value : 0
            }).ToList();
        }

        /// <summary>
        /// True when both snapshots hold the same steps in the same order.
        /// </summary>
        internal static bool CompareSteps(List<UndoStep> steps, List<UndoStep> otherSteps)
        {
            return CompareSections(steps, otherSteps);
        }

        /// <summary>
        /// True when both snapshots hold equal sections in the same order.
        /// </summary>
        internal static bool CompareSections<T>(IList<T> sections, IList<T> otherSections) where T : IComparable<T>
        {
            if (sections == null || otherSections == null)
                return ReferenceEquals(sections, otherSections);
            return sections.Count == otherSections.Count && !sections.Where((section, index) => section.CompareTo(otherSections[index]) != 0).Any();
        }

        /// <summary>
        /// Keeps the MIDI sections whose original index is listed, in the listed order, and removes
        /// the others. False, with nothing changed, when a listed index has no section.
        /// </summary>
        internal static bool ReplaceMidiSections(SpiEncoderProject project, List<int> originalIndexes)
        {
            var sections = originalIndexes.Select(index => project.MidiSection.Items.FirstOrDefault(section => section.OriginalIndex == index)).ToList();
            if (sections.Any(section => section == null))
                return false;

            for (var i = project.MidiSection.Items.Count - 1; i >= 0; i--)
            {
                if (!sections.Contains(project.MidiSection.Items[i]))
                    project.RemoveMidiSection(i);
            }
            for (var i = 0; i < sections.Count; i++)
                project.ModifyMidiSection(i, sections[i]);
            return true;
        }

        /// <summary>
        /// Binds each step again to the voice, MIDI or action section of its former label; steps
        /// of mute and mark sections, and labels no section has any more, stay as they are.
        /// </summary>
        internal static void ReplaceSteps(SpiEncoderProject project, List<Tuple<string, Step>> steps)
        {
            var sections = new List<ISection>();
            if (project.VoiceSection.Enabled)
                sections.AddRange(project.VoiceSection.Items);
            if (project.MidiSection.Enabled)
                sections.AddRange(project.MidiSection.Items);
            if (project.ActionSection.Enabled)
                sections.AddRange(project.ActionSection.Items);

            foreach (var step in steps.Where(step => project.Sentences.Items.Contains(step.Item2) && !string.IsNullOrEmpty(step.Item1)))
            {
                var section = sections.FirstOrDefault(item => item.Label == step.Item1);
                if (section != null && !ReferenceEquals(step.Item2.Section.Value, section))
                    step.Item2.Section.Value = section;
            }
        }

        #endregion

        #region Reading

        /// <summary>
        /// Reads a project file into the project through the helper of its chip series, which asks
        /// the user what to do about missing files. True when the helper repaired something while
        /// reading, so the project should be saved again.
        /// </summary>
        internal static bool ReadProject(SpiEncoderProject project, string filePath)
        {
            var document = Core.Factory.ProjectFactory.ReaderXml(filePath);
            var series = Core.Factory.ProjectFactory.GetChipSeries(filePath);
            project.Initialize();
            var helper = GetProjectHelper(series, project);
            helper.XmlDocumentToProject(document, true, false);
            return helper.OnlySave;
        }

        /// <summary>
        /// The window's project helper of the chip series; any series but NY6 and VALRATRA gets the
        /// NX1 one.
        /// </summary>
        private static Abstract_ProjectHelper GetProjectHelper(ChipSeries series, SpiEncoderProject project)
        {
            switch (series)
            {
                case ChipSeries.NY6: return new NY6_ProjectHelper(project);
                case ChipSeries.VALRATRA: return new VALRATRA_ProjectHelper(project);
                default: return new NX1_ProjectHelper(project);
            }
        }

        #endregion

        #region Save and build state

        /// <summary>
        /// True when the open project has to be saved first: it has never been saved, it was
        /// repaired while being read, or it now differs from the project as it was opened or last
        /// saved.
        /// </summary>
        internal static bool IsSave(ViewModel viewModel)
        {
            var status = viewModel.ProjectStatus;
            if (!status.HaveProject)
                return false;
            if (viewModel.OnlySave || status.SaveNewProject || string.IsNullOrEmpty(status.ProjectPath) || status.TempProjectStream == null)
                return true;
            return !IsSameProject(viewModel.Project, status.TempProjectStream);
        }

        /// <summary>
        /// True when the project differs from the one the last build was made of.
        /// </summary>
        internal static bool IsReBuild(ViewModel viewModel)
        {
            var stream = viewModel.ProjectStatus.BuildProjectStream;
            return stream == null || !IsSameProject(viewModel.Project, stream);
        }

        /// <summary>
        /// The project as the writer puts it in its file.
        /// </summary>
        internal static MemoryStream GetProjectStream(SpiEncoderProject project)
        {
            var stream = new MemoryStream();
            project.WriterXmlDocument(stream);
            stream.Position = 0;
            return stream;
        }

        private static bool IsSameProject(SpiEncoderProject project, MemoryStream stream)
        {
            using (var current = GetProjectStream(project))
            {
                return current.ToArray().SequenceEqual(stream.ToArray());
            }
        }

        #endregion

        #region Sentence file

        private static readonly ColumnType[] SENTENCE_COLUMNS = { ColumnType.Step, ColumnType.Sentence, ColumnType.Section, ColumnType.PlayTime, ColumnType.Mark };

        /// <summary>
        /// Writes one line a step: its index, its sentence (from 1), its section label, the length
        /// of a mute step and the number of a mark step. A failed export leaves no file.
        /// </summary>
        internal static bool ExportSentence(ViewModel viewModel, Option_Sentence sentences, string filePath)
        {
            try
            {
                using (var writer = new StreamWriter(filePath, false, Encoding.UTF8))
                {
                    writer.WriteLine(string.Join(",", SENTENCE_COLUMNS.Select(column => column.ToString())));
                    foreach (var step in sentences.Items)
                    {
                        var section = step.Section.Value;
                        writer.WriteLine(string.Join(",",
                            step.StepIndex,
                            step.SentenceNO + 1,
                            section?.Label ?? string.Empty,
                            section is Voice_Section voice && voice.SectionType == SectionTypes.Mute ? voice.Mute.Value.ToString() : string.Empty,
                            section is MarkSection mark ? mark.Number.Value.ToString() : string.Empty));
                    }
                }
                return true;
            }
            catch (Exception)
            {
                if (File.Exists(filePath))
                    File.Delete(filePath);
                return false;
            }
        }

        /// <summary>
        /// Replaces the steps by those of a sentence file. Rows whose section is not in the project
        /// or whose numbers cannot be read are skipped; Item2 then lists their line numbers.
        /// </summary>
        internal static Tuple<bool, string> ImportSentence(ViewModel viewModel, Option_Sentence sentences, string filePath)
        {
            var project = viewModel.Project;
            var rows = ReadRows(filePath, SENTENCE_COLUMNS);
            var sections = new List<ISection>();
            if (project.VoiceSection.Enabled)
                sections.AddRange(project.VoiceSection.Items);
            if (project.MidiSection.Enabled)
                sections.AddRange(project.MidiSection.Items);
            if (project.ActionSection.Enabled)
                sections.AddRange(project.ActionSection.Items);

            var messages = new List<string>();
            var steps = new List<Tuple<int, ISection>>();
            // Sentence numbers of the file only group the rows: each new number opens the next
            // sentence, so gaps in the numbering are closed up.
            var lastSentenceNo = 0;
            var sentenceCount = 0;
            foreach (var row in rows)
            {
                ISection section = null;
                var valid = int.TryParse(row.Item2[ColumnType.Sentence], out var sentenceNo) && sentenceNo >= 1;
                if (valid && int.TryParse(row.Item2[ColumnType.PlayTime], out var mute))
                    section = project.GenerateMuteSection(mute);
                else if (valid && int.TryParse(row.Item2[ColumnType.Mark], out var number))
                    section = project.GenerateMarkSection(number);
                else if (valid && !string.IsNullOrEmpty(row.Item2[ColumnType.Section]))
                    section = sections.FirstOrDefault(item => item.Label == row.Item2[ColumnType.Section]);

                if (!valid || (section == null && !string.IsNullOrEmpty(row.Item2[ColumnType.Section])) || steps.Count + 1 > sentences.Items.MaxStepCount)
                {
                    messages.Add(row.Item1.ToString());
                    continue;
                }
                if (steps.Count == 0 || sentenceNo != lastSentenceNo)
                    sentenceCount++;
                lastSentenceNo = sentenceNo;
                steps.Add(Tuple.Create(sentenceCount - 1, section));
            }

            while (sentences.Items.Count > 0)
                project.RemoveStep(sentences.Items.Count - 1);
            foreach (var step in steps)
                project.AddStep(step.Item1, step.Item2);

            return Tuple.Create(messages.Count == 0, string.Join(", ", messages));
        }

        #endregion

        #region Section file

        private static readonly ColumnType[] SECTION_COLUMNS = { ColumnType.Label, ColumnType.FileName, ColumnType.Name };

        /// <summary>
        /// Writes one line a section: its label, its file and, for an action section, the action
        /// it plays. A failed export leaves no file.
        /// </summary>
        internal static bool ExportSection<T>(ViewModel viewModel, DataGrid dataGrid, Option_Abstract_Section<T> sections, string filePath) where T : AbstractSection<T>
        {
            try
            {
                using (var writer = new StreamWriter(filePath, false, Encoding.UTF8))
                {
                    writer.WriteLine(string.Join(",", SECTION_COLUMNS.Select(column => column.ToString())));
                    foreach (var section in sections.Items)
                        writer.WriteLine(string.Join(",", section.Label, section.Path ?? string.Empty, (section as Action_Section)?.ActionLabel ?? string.Empty));
                }
                return true;
            }
            catch (Exception)
            {
                if (File.Exists(filePath))
                    File.Delete(filePath);
                return false;
            }
        }

        /// <summary>
        /// Replaces the voice sections by the files of a section file, added as the Add command
        /// adds them; the steps keep the labels they had.
        /// </summary>
        internal static Tuple<bool, string> ImportVoiceSection(ViewModel viewModel, DataGrid dataGrid, Option_Sentence sentences, string filePath)
        {
            var project = viewModel.Project;
            var rows = ReadRows(filePath, SECTION_COLUMNS);
            var steps = sentences.Items.Select(step => Tuple.Create(step.Section.Value?.Label ?? string.Empty, step)).ToList();

            while (project.VoiceSection.Items.Count > 0)
                project.RemoveVoiceSection(project.VoiceSection.Items.Count - 1);

            var messages = new List<SpiEncoderMessage>();
            viewModel.GetVoiceSection_AddCommand?.AddVoices(rows.Select(row => row.Item2[ColumnType.FileName]).ToArray(), -1,
                new NullProgressHandler(), new CancellationTokenSource(), Window.GetWindow(dataGrid) ?? Application.Current.MainWindow, messages);
            ReplaceSteps(project, steps);

            return Tuple.Create(messages.Count == 0, string.Join(Environment.NewLine, messages.SelectMany(message => message.Messages.Value)));
        }

        /// <summary>
        /// Replaces the action sections by those of a section file, the actions of one file added
        /// together in the order of the file; the steps keep the labels they had. Item2 lists the
        /// line numbers of the rows whose file could not be added.
        /// </summary>
        internal static Tuple<bool, string> ImportActionSection(ViewModel viewModel, DataGrid dataGrid, Option_Sentence sentences, string filePath)
        {
            var project = viewModel.Project;
            var rows = ReadRows(filePath, SECTION_COLUMNS);
            var steps = sentences.Items.Select(step => Tuple.Create(step.Section.Value?.Label ?? string.Empty, step)).ToList();

            while (project.ActionSection.Items.Count > 0)
                project.RemoveActionSection(project.ActionSection.Items.Count - 1);

            var messages = new List<string>();
            foreach (var file in rows.GroupBy(row => row.Item2[ColumnType.FileName]))
            {
                try
                {
                    project.AddActionSection(file.Key, -1, file.Select(row => row.Item2[ColumnType.Name]).ToList());
                }
                catch (Exception)
                {
                    messages.AddRange(file.Select(row => row.Item1.ToString()));
                }
            }
            ReplaceSteps(project, steps);

            return Tuple.Create(messages.Count == 0, string.Join(", ", messages));
        }

        #endregion

        /// <summary>
        /// The rows of a comma-separated file with the line number of each, by column. The first
        /// line must name every column asked for.
        /// </summary>
        private static List<Tuple<int, Dictionary<ColumnType, string>>> ReadRows(string filePath, ColumnType[] columns)
        {
            var lines = File.ReadAllLines(filePath);
            var header = lines.Length == 0 ? new string[0] : lines[0].Split(',').Select(name => name.Trim()).ToArray();
            var indexes = columns.ToDictionary(column => column, column => Array.FindIndex(header, name => string.Equals(name, column.ToString(), StringComparison.OrdinalIgnoreCase)));
            if (indexes.Values.Any(index => index < 0))
                throw new Exception(MessageFactory.GetMaessage(Core.Collection.ErrorCode.E000E, Path.GetFileName(filePath)));

            var rows = new List<Tuple<int, Dictionary<ColumnType, string>>>();
            for (var i = 1; i < lines.Length; i++)
            {
                if (string.IsNullOrWhiteSpace(lines[i]))
                    continue;
                var fields = lines[i].Split(',');
                rows.Add(Tuple.Create(i + 1, columns.ToDictionary(column => column, column => indexes[column] < fields.Length ? fields[indexes[column]].Trim() : string.Empty)));
            }
            return rows;
        }
    }
}
