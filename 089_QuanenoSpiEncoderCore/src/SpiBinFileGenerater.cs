/*
 * Build runs one SPI build from start to finish. It deletes old outputs, checks the project, and
 * zeroes section sizes and addresses. BuildBinFile then encodes or reuses voices, builds the event
 * table, lists the sections and sentence steps, and writes the image; afterwards Build may write
 * the .spi address listing and the HTML report. The family subclasses supply the image, the voice
 * filter, the voice entries and the demo lines that GenerateQc writes. Sizes and addresses live on
 * the project's section objects, so a failed build clears them again. QCodeBuild compiles the demo
 * in a temporary folder and copies the resulting bin files beside it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.Tools;
using Quaneno.Tools.Nyasm;
using Quaneno.Tools.QCode;
using Quaneno.Util;
using MessageFactory = Quaneno.SpiEncoder.Core.Factory.MessageFactory;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// Build steps the NY6 and NX1 generators share: the voices of the family are encoded (or taken
    /// from the resource log), the event table lays out every section of the project, and the SPI
    /// image records the voice, MIDI, action and user-defined sections and the sentences.
    /// </summary>
    internal abstract class SpiBinFileGenerater : AbstractBinFileGenerater
    {
        /// <summary>
        /// Raised from QCodeBuild with the compiler's progress. Build also hands it to
        /// Initialization.
        /// </summary>
        public override event EventHandler<System.ComponentModel.ProgressChangedEventArgs> ProgressChanged;

        /// <summary>
        /// An empty image of the family.
        /// </summary>
        protected abstract SPIBaseBinFile CreateBinFile();

        /// <summary>
        /// Whether the voice carries the option of this family; only such voices are encoded.
        /// </summary>
        protected abstract bool HasFamilyOption(Voice_Section section);

        /// <summary>
        /// The voice entry of the image, with the family's encoding details.
        /// </summary>
        protected abstract SpiVoiceSection CreateVoiceSection(Voice_Section section);

        /// <summary>
        /// The [Option] lines of the demo program: IC body, clock and output settings.
        /// </summary>
        protected abstract IEnumerable<string> DemoOptionLines(SpiEncoderProject project);

        /// <summary>
        /// The sentence position and key lines of the demo program.
        /// </summary>
        protected abstract string DemoPowerOnInstruction(SpiEncoderProject project);

        ///<summary>將專案建置成二進位檔</summary>
        public override BuildProjectResult Build(string path, SpiEncoderProject project, BuildProjectConfigure configure)
        {
            Initialization(this.ProgressChanged);

            // For a path out/demo.prj, the outputs are out/demo and out/demo_NY, both with the bin
            // extension, plus out/demo.spi and out/demo_NY.htm.
            string binFilePath = Path.ChangeExtension(path, EnumEx.GetFileTypeExtension(FileType.Bin));
            string encryptionBinFilePath = Path.Combine(Path.GetDirectoryName(path), IOUtils.CombineExtension(Path.GetFileNameWithoutExtension(path) + "_NY", FileType.Bin));
            string spiFilePath = Path.ChangeExtension(path, "spi");
            string htmFilePath = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path) + "_NY.htm");

            try
            {
                // Old outputs are deleted before the checks run, so a build that fails its checks
                // leaves none behind from an earlier build.
                this.ClerOutputFile(binFilePath, spiFilePath, htmFilePath, encryptionBinFilePath);
                this.CheckProjectForBuild(project);
                // Zeroing first means every size and address the build reports comes from this
                // run.
                this.ClerSectionRomSize(project);

                // Cancellation becomes an exception carrying the E0058 message, and the catch
                // below then clears sizes and outputs as for any other failure.
                if (configure.Token.IsCancellationRequested)
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0058));

                // BuildBinFile fills 0 to 89 of the total progress. The list of this build's own
                // output paths lets it refuse a user-defined file that is one of them.
                BuildProjectResult result = this.BuildBinFile(binFilePath, encryptionBinFilePath, project, this.IllegalFileProject(binFilePath, binFilePath, spiFilePath, htmFilePath, encryptionBinFilePath), new RangeProgressHandler(this.TotalProgress, 0, 89), configure);
                if (configure.Token.IsCancellationRequested)
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0058));

                // The .spi listing and the HTML report are written only when both OutputFile and
                // Generatehtm are set. Progress moves to 99 and 100 either way.
                var output = configure.OutputFile && configure.Generatehtm;
                if (output)
                    File.WriteAllLines(spiFilePath, this.GenerateSpiFileData(result, project), Encoding.UTF8);
                this.TotalProgress.ProgressChange(99);
                if (output)
                    HtmlManager.GenerateHtml(configure.MultiFile ? encryptionBinFilePath : binFilePath, htmFilePath);
                this.TotalProgress.ProgressChange(100);

                // A cancel that arrives after the files were written still fails the build, and
                // the catch deletes those files.
                if (configure.Token.IsCancellationRequested)
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0058));

                result.Success = true;
                return result;
            }
            catch (Exception ex)
            {
                // Partial outputs and sizes of an incomplete build are not kept.
                this.ClerSectionRomSize(project);
                this.ClerOutputFile(binFilePath, spiFilePath, htmFilePath, encryptionBinFilePath);

                // The new exception keeps only the message text, so the type and stack of the
                // failure do not reach the caller.
                throw new Exception(ex.Message);
            }
        }

        ///<summary>檢查專案是否可以建置</summary>
        protected virtual void CheckProjectForBuild(SpiEncoderProject project)
        {
            // Every step except the placeholder last one must point at a section.
            var nullSectionStep = project.Sentences.Items.FirstOrDefault(step => step.Section.Value == null && step.StepIndex != project.Sentences.Items.Count - 1);
            // The index is written with three digits, so step 7 is reported as 007.
            if (nullSectionStep != null)
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0046, string.Format("{0:000}", nullSectionStep.StepIndex)));

            // Only voices with a path count toward the maximum.
            if (project.VoiceSection.Items.Count(section => !string.IsNullOrEmpty(section.Path)) > project.VoiceSection.Max)
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0006, string.Format("{0}", project.VoiceSection.Max)));

            // The loop throws on the first virtual voice it meets, so any voice with a virtual
            // path fails the build, whether a step uses it or not.
            foreach (Voice_Section section in project.VoiceSection.Items.Where(section => section.IsVirtualPath))
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E002D, section.Label ?? string.Empty, section.FileName ?? string.Empty));

            if (project.UserDefinedSection.Items.Count(section => !string.IsNullOrEmpty(section.Path.Value)) > project.UserDefinedSection.Max)
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0006, string.Format("{0}", project.UserDefinedSection.Max)));

            foreach (Abstract_UserDefined_Section<UserDefined_Section> section in project.UserDefinedSection.Items.Where(section => section.IsVirtualPath))
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E002D, section.Label ?? string.Empty, section.FileName ?? string.Empty));

            // Without user-defined data a project needs at least one real step.
            if (!project.UserDefinedSection.Enabled || project.UserDefinedSection.Items.Count(section => !string.IsNullOrEmpty(section.Path.Value)) <= 0)
            {
                // Example: a project whose only step is the empty placeholder has nothing to play.
                // It fails here unless user-defined sections are enabled and at least one has a
                // path.
                if (project.Sentences.Items.Count == 0 || (project.Sentences.Items.Count == 1 && project.Sentences.Items[0].Section.Value == null))
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0007));
            }

            if (project.Sentences.Items.Count != 0)
            {
                var lastIsPlaceholder = project.Sentences.Items[project.Sentences.Items.Count - 1].Section.Value == null;
                // The placeholder is left out of the sentence count only when it forms a sentence
                // of its own. Example: five sentences whose last one holds just the placeholder
                // are checked as four against MaxSentenceCount.
                if (project.Sentences.SentenceCount - ((lastIsPlaceholder && project.Sentences.Items.SentenceCollection[project.Sentences.Items.SentenceCollection.Count - 1].Count == 1) ? 1 : 0) > project.Sentences.Items.MaxSentenceCount)
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0004, string.Format("{0}", project.Sentences.Items.MaxSentenceCount)));
                // In the same way, a trailing placeholder step is not counted against
                // MaxStepCount.
                if (project.Sentences.Items.Count - (lastIsPlaceholder ? 1 : 0) > project.Sentences.Items.MaxStepCount)
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0005, string.Format("{0}", project.Sentences.Items.MaxStepCount)));
            }

            foreach (Abstract_UserDefined_Section<UserDefined_Section> section in project.UserDefinedSection.Items)
            {
                // A user-defined file that exists but left no resource data fails with E0020. A
                // path to a file that does not exist is not caught here.
                if (!string.IsNullOrEmpty(section.Path.Value) && File.Exists(section.Path.Value) && (section.ResourceData == null || section.ResourceData.Length == 0))
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0020, section.Path.Value));
            }
        }

        /// <summary>
        /// Voices with a file that some step plays, in project order; the step table indexes this
        /// list.
        /// </summary>
        private static List<Voice_Section> UsedVoiceSections(SpiEncoderProject project)
            => project.VoiceSection.Items.Where(section => !string.IsNullOrEmpty(section?.Path) && project.Sentences.Items.Any(step => step.Section.Value == section)).ToList();

        ///<summary>建置 Bin 檔。</summary>
        private BuildProjectResult BuildBinFile(string binFilePath, string encryptionBinFilePath, SpiEncoderProject project, string[] illegalFiles, IProgressHandler handler, BuildProjectConfigure configure)
        {
            // Item1 holds the log's information and Item2 its encode records. A log without
            // information has a null Item1, whose missing chip never equals the project's, so such
            // a log is also replaced by an empty one.
            var log = ResourceLogManager.Reader(configure.ResourceLogStream);
            // A log of another chip is not matched against.
            if (log.Item1?.ChipSeries != project.Info.Chip.Value)
                log = Tuple.Create<ResourceLogManager.ResourceLogInformation, List<EncodeRecord>, ToneFileEncodeRecord>(null, new List<EncodeRecord>(), null);

            var records = new List<EncodeRecord>();
            var result = new BuildProjectResult { MaxRomSize = ProjectFactory.GetSpiFlashSize(project.Info.SPIFlashSize.Value, long.MaxValue) };

            SPIBaseBinFile binFile = this.CreateBinFile();
            // Unlimited flash is stored as 0. Any other size is stored as its enum value cut down
            // to 16 bits.
            binFile.SPIBinFIleInfo.MaxRomSize = project.Info.SPIFlashSize.Value == SPIFlashSize.Unlimited ? (ushort)0 : (ushort)(long)project.Info.SPIFlashSize.Value;

            // Collects, per tool, the highest minimum version that any encoded voice asks for;
            // these become limit chunks at the end.
            var toolLimitVersion = new Dictionary<ToolId, ProductVersion>();
            var toolInfo = new QuanenoRiffToolInfo();
            toolInfo.Tools.Add("SPI_Encoder " + new ProductVersion("2", "14", "250828", "00").FullVersion);
            binFile.ExternChunk.Add(toolInfo);

            #region Voice encoding

            List<Voice_Section> voiceSections = UsedVoiceSections(project);
            // Math.Max keeps at least one task when no voice is used. The voice work shares 0 to
            // 98 of this method's own range.
            var handlerProvider = new MultiTaskProgressProvider(Math.Max(voiceSections.Count, 1), new RangeProgressHandler(handler, 0, 98));
            foreach (Voice_Section section in voiceSections.Where(this.HasFamilyOption))
            {
                if (configure.Token.IsCancellationRequested)
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0058));

                IProgressHandler sectionRangeHandler = handlerProvider.CreateWrapperHandlerForTask();
                // A voice gets its data in one of three ways. If it needs no re-encoding, it keeps
                // its record and only has its size recalculated. If it does, it is matched against
                // the log by ProjectFactory.Record for this chip and loads that record. Only when
                // there is no match is it encoded again.
                EncodeRecord record = section.NeedReEncode ? log.Item2.FirstOrDefault(item => ProjectFactory.Record(project.Info.Chip.Value, section) == item.Record) : null;
                if (!section.NeedReEncode)
                {
                    section.RomSize = ProjectFactory.CalculationVoiceSectionRomSize(project.Info.Chip.Value, section.Record.Data.Length);
                }
                else if (record != null)
                {
                    section.Record.LoadRecord(record);
                    section.RomSize = ProjectFactory.CalculationVoiceSectionRomSize(project.Info.Chip.Value, section.Record.Data.Length);
                }
                else
                {
                    EventHandler<System.ComponentModel.ProgressChangedEventArgs> sectionProgressChanged = (sender, e) => sectionRangeHandler.ProgressChange(e.ProgressPercentage);
                    try
                    {
                        // The progress handler is attached only for this encoding and removed in
                        // finally. An encoding that throws or is cancelled therefore does not
                        // leave the section reporting into this build's progress.
                        section.ProgressChange += sectionProgressChanged;
                        section.Encode(configure.Token);
                    }
                    finally
                    {
                        section.ProgressChange -= sectionProgressChanged;
                    }
                }
                sectionRangeHandler.ProgressChange(100);
                // Reused and newly encoded records are collected alike, so the records passed to
                // the log writer include every family voice of this build.
                records.Add(section.Record);
            }

            #endregion

            // A user-defined file must not be one of this build's own outputs.
            if (project.UserDefinedSection.Enabled)
            {
                foreach (Abstract_UserDefined_Section<UserDefined_Section> section in project.UserDefinedSection.Items)
                {
                    if (!string.IsNullOrEmpty(section.Path.Value) && illegalFiles.Contains(section.Path.Value))
                        throw new Exception(MessageFactory.GetMaessage(ErrorCode.E001E, section.Label, section.Path.Value ?? ""));
                }
            }

            #region Ev表格

            using (var ev = new MemoryStream())
            {
                this.EVBuilder.Build(ev, project);
                binFile.EvData = ev.ToArray();
                // UsedRomSize is the length of the event table alone.
                result.UsedRomSize = ev.Length;
                // The checksum is the sum of all event-table bytes kept to 24 bits and written as
                // six hex digits. Example: bytes FF, 01 and 10 sum to 0x110 and give 000110.
                result.Checksum = string.Format("{0:X6}", binFile.EvData.Aggregate(0U, (current, data) => current + data) & 0xFFFFFF);
                // The size limit is checked here only for multi-file builds.
                if (configure.MultiFile)
                    this.VerifyOverRomSize(project, ev.Length, configure.ShowOverRomSizeMessage);
            }

            if (configure.Token.IsCancellationRequested)
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0058));

            #endregion

            #region Sections

            long voiceSectionSize = 0L;
            foreach (Voice_Section section in voiceSections.Where(this.HasFamilyOption))
            {
                binFile.VoiceSections.Add(this.CreateVoiceSection(section));
                voiceSectionSize += section.RomSize;
                // Example: if one voice needs a tool at 1.2 and another at 1.5, the entry ends at
                // 1.5. A voice with no MinVersion adds nothing.
                foreach (var kv in section.Record.MinVersion ?? new Dictionary<ToolId, ProductVersion>())
                {
                    if (!toolLimitVersion.ContainsKey(kv.Key) || toolLimitVersion[kv.Key].CompareTo(kv.Value, false) < 0)
                        toolLimitVersion[kv.Key] = kv.Value;
                }
            }
            // A kind whose total size is zero gets no entry in ResourcesInformation.
            if (voiceSectionSize != 0)
                result.ResourcesInformation.Add("Voice", voiceSectionSize);

            // A MIDI section enters the image only if it has a path and at least one step plays
            // it. Its size is the record's data length, or 0 when there is no data.
            var midiSections = project.MidiSection.Items.Where(section => !string.IsNullOrEmpty(section.Path) && project.Sentences.Items.Any(step => step.Section.Value == section)).ToList();
            long midiSectionSize = 0L;
            foreach (Midi_Section section in midiSections)
            {
                section.RomSize = section.Record.Data?.Length ?? 0;
                binFile.MidiSections.Add(new SpiMidiSection { FileName = section.FileName, RomSize = section.RomSize, Alignment = section.Alignment.Value, PlayTime = section.PlayTime });
                midiSectionSize += section.RomSize;
            }
            if (midiSectionSize != 0)
                result.ResourcesInformation.Add("MIDI", midiSectionSize);

            // Action sections also need an ActionLabel.
            var actionSections = project.ActionSection.Items.Where(section => !string.IsNullOrEmpty(section.Path) && !string.IsNullOrEmpty(section.ActionLabel) && project.Sentences.Items.Any(step => step.Section.Value == section)).ToList();
            long actionSectionSize = 0L;
            foreach (Action_Section section in actionSections)
            {
                section.RomSize = section.Record.Data?.Length ?? 0;
                binFile.ActionSections.Add(new SpiActionSection { FileName = section.FileName, Name = section.ActionName, Label = section.ActionLabel, RomSize = section.RomSize, Alignment = section.Alignment.Value, Padding = section.Padding.Value, PlayTime = section.PlayTime });
                actionSectionSize += section.RomSize;
            }
            if (actionSectionSize != 0)
                result.ResourcesInformation.Add("Action", actionSectionSize);

            long resourceSectionSize = 0L;
            // Every user-defined section with a path goes into the image, whether or not a step
            // uses it, with the RomSize it already holds.
            foreach (Abstract_UserDefined_Section<UserDefined_Section> section in project.UserDefinedSection.Items.Where(section => !string.IsNullOrEmpty(section.Path.Value)))
            {
                binFile.UserDefinedSections.Add(new SpiUserDefinedSection { FileName = Path.GetFileName(section.Path.Value), Alignment = section.Alignment.Value, Padding = section.Padding.Value, RomSize = section.RomSize });
                resourceSectionSize += section.RomSize;
            }
            if (resourceSectionSize != 0)
                result.ResourcesInformation.Add("User Defined", resourceSectionSize);

            #endregion

            #region Sentences

            var steps = project.Sentences.Items.ToList();
            // The trailing placeholder has no section and is dropped before the steps are written.
            if (steps.Count > 0 && steps[steps.Count - 1].Section.Value == null)
                steps.RemoveAt(steps.Count - 1);
            foreach (Step step in steps)
            {
                byte sectionType = 0;
                int sectionIndex = 0;
                long playTime = step.Section.Value.PlayTime;
                // Type codes are 0 voice, 1 mute, 2 mark, 3 MIDI and 4 action, and any other type
                // keeps 0 and 0. Voice, MIDI and action indexes are positions in the lists built
                // above, and IndexOf gives -1 for a section missing from its list.
                switch (step.Section.Value.SectionType)
                {
                    case SectionTypes.Voice:
                        sectionType = 0;
                        sectionIndex = voiceSections.IndexOf(step.Section.Value as Voice_Section);
                        break;
                    case SectionTypes.Mute:
                        sectionType = 1;
                        // For a mute step on a voice section, the play time is the Mute value
                        // instead of the section's play time.
                        if (step.Section.Value is Voice_Section muteSection)
                            playTime = muteSection.Mute.Value;
                        break;
                    case SectionTypes.Mark:
                        sectionType = 2;
                        // A mark step stores the mark number, or 0 when the section is not a
                        // MarkSection.
                        sectionIndex = (step.Section.Value as MarkSection)?.Number.Value ?? 0;
                        break;
                    case SectionTypes.Midi:
                        sectionType = 3;
                        sectionIndex = midiSections.IndexOf(step.Section.Value as Midi_Section);
                        break;
                    case SectionTypes.Action:
                        sectionType = 4;
                        sectionIndex = actionSections.IndexOf(step.Section.Value as Action_Section);
                        break;
                }
                // A step ends its sentence when it is flagged as an end step, and the last step
                // always ends one.
                binFile.Sentences[StepTableType.Standard].Add(new SpiStep { Sentence = step.SentenceNO, SectionType = sectionType, SectionIndex = sectionIndex, IsEnd = step.IsEndStep || steps.IndexOf(step) == steps.Count - 1, PlayTime = playTime });
            }

            #endregion

            // These chunks are added after the sections: one limit per tool, then the resource
            // totals.
            foreach (KeyValuePair<ToolId, ProductVersion> kv in toolLimitVersion)
                binFile.ExternChunk.Add(new QuanenoRiffToolVersionLimitInfo { ToolName = EnumEx.GetDescription(kv.Key), Version = kv.Value });
            binFile.ExternChunk.Add(new QuanenoRiffResourcesInformation(result.ResourcesInformation));

            // The log keeps this build's encodings for the next build of the same chip.
            ResourceLogManager.Writer(configure.ResourceLogStream, new ResourceLogManager.ResourceLogInformation { ChipSeries = project.Info.Chip.Value }, records, null);

            if (configure.OutputFile)
            {
                // In multi-file mode, the image goes to the _NY path and is then exported as raw
                // data to the plain bin path. Otherwise only the plain bin path is written.
                BinFileManager.Write(configure.MultiFile ? encryptionBinFilePath : binFilePath, binFile);
                if (configure.MultiFile)
                    BinFileManager.ExportRawDataSPIBinFile(encryptionBinFilePath, binFilePath);
            }

            handler.ProgressChange(100);
            return result;
        }

        ///<summary>產生 Spi 檔案的資料：每個使用到的語音、MIDI、動作與資源的位址。</summary>
        private List<string> GenerateSpiFileData(BuildProjectResult result, SpiEncoderProject project)
        {
            // The total in the header is UsedRomSize, which is the event table's length.
            var lines = new List<string>
            {
                ";===============================================================",
                ";SPI Encoder Version: SPI_Encoder 2.14.",
                ";SPI Project Version: " + AbstractEvGenerater.FormatVersion.MainVersion,
                string.Format(";Total Rom Size: {0:#,0} bytes", result.UsedRomSize),
                ";==============================================================="
            };
            // Each entry is a banner plus an EQU line. Example: identifier V001 at address 0x1A00
            // gives @@V001   EQU   0x1A00   ; Address.
            void Add(string identifier, string fileName, long address)
            {
                lines.Add(";---------------------------------------------------------------------");
                lines.Add(";" + identifier + ": " + fileName);
                lines.Add(";---------------------------------------------------------------------");
                lines.Add(string.Format("@@{0}   EQU   0x{1:X}   ; Address", identifier, address));
                lines.Add(string.Empty);
            }
            // The listing uses each section's Address as it stands when this runs.
            foreach (Voice_Section section in UsedVoiceSections(project))
                Add(section.Label, section.FileName, section.Address);
            // Unlike the image, MIDI and action entries here only need a step that uses them, not
            // a path.
            foreach (Midi_Section section in project.MidiSection.Items.Where(section => project.Sentences.Items.Any(step => step.Section.Value == section)))
                Add(section.Label, section.FileName, section.Address);
            foreach (Action_Section section in project.ActionSection.Items.Where(section => project.Sentences.Items.Any(step => step.Section.Value == section)))
                Add(section.Label, section.FileName, section.Address);
            int resourceCount = 0;
            // User-defined entries are named R000, R001 and on in collection order, counting only
            // sections with a path.
            foreach (Abstract_UserDefined_Section<UserDefined_Section> section in project.UserDefinedSection.Items.Where(section => !string.IsNullOrEmpty(section.Path.Value)))
                Add(string.Format("R{0:000}", resourceCount++), section.FileName, section.Address);
            return lines;
        }

        #region QC檔

        ///<summary>檢查工具是否安裝。</summary>
        protected override void VerifyTool(SpiEncoderProject project, bool download)
        {
            IToolInfo info;
            var version = new ProductVersion("4", "70", "0", "00");
            // The programmer is required only when downloading. The QCode compiler is always
            // required, and its executable must exist in the install folder.
            if (download && (!ToolInfoManager.TryGetInfo(ToolId.QuanenoBITProgrammer, out info) || info.Version.CompareTo(version, true) < 0))
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0025, EnumEx.GetDescription(ToolId.QuanenoBITProgrammer), version.MainVersion));

            var versionQCode = new ProductVersion("3", "21", "0", "00");
            if (!ToolInfoManager.TryGetInfo(ToolId.QCodeCompiler, out info) || info.Version.CompareTo(versionQCode, true) < 0 || !File.Exists(Path.Combine(info.InstallDir, "QCodeCompiler.exe")))
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0025, EnumEx.GetDescription(ToolId.QCodeCompiler), versionQCode.MainVersion));
        }

        ///<summary>產生 QCode 示範程式：依序播放每個句子，按鍵切換上一句與下一句。</summary>
        protected override bool GenerateQc(SpiEncoderProject project, string qcFilePath, string spiProjectPath)
        {
            try
            {
                // FileMode.Create replaces any existing demo file.
                using (var writer = new StreamWriter(new FileStream(qcFilePath, FileMode.Create), Encoding.UTF8))
                {
                    writer.WriteLine("[Option]");
                    foreach (var line in this.DemoOptionLines(project))
                        writer.WriteLine(line);
                    writer.WriteLine("Client = Quaneno");
                    writer.WriteLine("");
                    writer.WriteLine("[Path]");
                    // The demo keeps the current sentence in X1:X0 and the sentence count in
                    // X3:X2. Check_Play stops playback and plays the SPI entry at X1:X0.
                    writer.WriteLine("Check_Play:Stop, SPIPlay(X1:X0)");
                    writer.WriteLine("");
                    writer.WriteLine(this.DemoPowerOnInstruction(project));
                    writer.WriteLine("");
                    writer.WriteLine(";Play Now");
                    writer.WriteLine("TR1:Check_Play");
                    writer.WriteLine("");
                    writer.WriteLine(";Play Previous");
                    // TR2 steps X1:X0 back with a borrow. If it passes below 0 to 0xFFFF,
                    // Play_Previous reloads the count and steps back once more, so at sentence 0
                    // of 5 it lands on 4.
                    writer.WriteLine("TR2:X0=0x00? {X0=0xFF, X1--, Play_Previous }, X0--, Play_Previous");
                    writer.WriteLine("");
                    writer.WriteLine("Play_Previous:X1!=0xFF? Check_Play, X0!=0xFF? Check_Play, X0=X2, X1=X3, X0=0? {X0=0xFF, X1--, Check_Play }, X0--, Check_Play");
                    writer.WriteLine("");
                    writer.WriteLine(";Play Next");
                    // TR3 steps forward with a carry, and Play_Next wraps to 0 when the pointer
                    // reaches the count, so after sentence 4 of 5 it plays 0.
                    writer.WriteLine("TR3:X0=0xFF? {X0=0, X1++, Play_Next }, X0++, Play_Next");
                    writer.WriteLine("");
                    writer.WriteLine("Play_Next:X0!=X2? Check_Play, X1!=X3? Check_Play, X0=0, X1=0, Check_Play");
                    writer.WriteLine("");
                    writer.WriteLine(";Stop Play");
                    writer.WriteLine("TR4:Stop");
                    writer.WriteLine("");
                    writer.WriteLine("TR5:Vol++");
                    writer.WriteLine("");
                    writer.WriteLine("TR6:Vol--");
                }
                // The result is whether the file exists afterwards, and any exception while
                // writing returns false.
                return File.Exists(qcFilePath);
            }
            catch (Exception)
            {
                return false;
            }
        }

        ///<summary>以 QCode 編譯器編譯示範程式，專案路徑換成 Bin 檔路徑。</summary>
        public override void QCodeBuild(SpiEncoderProject project, string qcFilePath, string spiProjectPath, string spiBinFilePath, string toolName, CancellationToken cancellationToken)
        {
            string tempPath = string.Empty;
            try
            {
                IToolInfo info;
                // Without an installed compiler nothing is done.
                if (!ToolInfoManager.TryGetInfo(ToolId.QCodeCompiler, out info))
                    return;

                tempPath = TempFileManager.CreateTempDirectory();
                string invokeQCodePath = Path.Combine(tempPath, Path.GetFileName(qcFilePath));
                // The compiler runs on a copy in a temporary folder in which every occurrence of
                // the project path is replaced by the bin path.
                File.WriteAllLines(invokeQCodePath, File.ReadAllLines(qcFilePath).Select(line => line.Replace(spiProjectPath, spiBinFilePath)), Encoding.UTF8);

                var cmd = new QCodeCompilerInvokeParameter(invokeQCodePath) { ToolName = toolName };
                bool overRomSize = false;
                // An OVER_ROM_SIZE message is only remembered here; its error is raised after the
                // outputs have been copied.
                cmd.Message += (object sender, QCodeConsoleMessage message) => { if (message.MsgText == "OVER_ROM_SIZE") overRomSize = true; };
                cmd.ProgressChange += (object sender, NyasmConsoleProgress progress) => this.ProgressChanged?.Invoke(this, new System.ComponentModel.ProgressChangedEventArgs(progress.Progress, null));
                // Cancelling kills the compiler process, and the check after WaitForExit turns
                // that into E0058.
                cancellationToken.Register(() => info.Kill());

                info.Invoke(cmd);
                info.WaitForExit();

                if (cancellationToken.IsCancellationRequested)
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0058));
                // No bin file at the top of the temporary folder means the compile failed.
                if (!Directory.EnumerateFiles(tempPath, IOUtils.CombineExtension("*", FileType.Bin)).Any())
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0024));

                string rawSpiBinFilePath = Path.Combine(tempPath, IOUtils.CombineExtension(Path.GetFileNameWithoutExtension(qcFilePath) + "_SPI", FileType.Bin));
                // Every bin file except the raw _SPI image must pass AnnexationToolInformation.
                if (Directory.EnumerateFiles(tempPath, IOUtils.CombineExtension("*", FileType.Bin), SearchOption.AllDirectories).Where(file => file != rawSpiBinFilePath).Any(file => !AnnexationToolInformation(file)))
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0024));

                foreach (string file in Directory.EnumerateFiles(tempPath, IOUtils.CombineExtension("*", FileType.Bin), SearchOption.AllDirectories))
                {
                    // Outputs are copied beside the demo file, replacing older ones.
                    if (file != Path.Combine(Path.GetDirectoryName(qcFilePath), Path.GetFileName(file)))
                        File.Copy(file, Path.Combine(Path.GetDirectoryName(qcFilePath), Path.GetFileName(file)), true);
                }

                if (overRomSize)
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0026));
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                // Runs whether or not compiling succeeded: any .htm beside the demo file and the
                // temporary folder are removed.
                if (File.Exists(Path.ChangeExtension(qcFilePath, "htm")))
                    File.Delete(Path.ChangeExtension(qcFilePath, "htm"));
                if (!string.IsNullOrEmpty(tempPath) && Directory.Exists(tempPath))
                    IOUtils.SafeDeleteDirectory(tempPath);
            }
        }

        #endregion

        ///<summary>清掉各個片段資源的 Rom 大小與位址</summary>
        protected override void ClerSectionRomSize(SpiEncoderProject project)
        {
            foreach (Voice_Section section in project.VoiceSection.Items)
            {
                // Voice and user-defined sections lose their size and address. MIDI and action
                // sections lose only the address, because BuildBinFile sets their size from the
                // record data.
                section.RomSize = 0;
                section.Address = 0;
            }
            foreach (Midi_Section section in project.MidiSection.Items)
                section.Address = 0;
            foreach (Action_Section section in project.ActionSection.Items)
                section.Address = 0;
            foreach (Abstract_UserDefined_Section<UserDefined_Section> section in project.UserDefinedSection.Items)
            {
                section.RomSize = 0;
                section.Address = 0;
            }
        }

        ///<summary>清空輸出檔</summary>
        protected override void ClerOutputFile(string binPath, string spiPath, string htmPath, string encryptionBinPath)
        {
            // Deleting comes first. The loop below then checks each path and throws E000A for a
            // protected path when the user is not an administrator.
            foreach (var path in new[] { binPath, encryptionBinPath, spiPath, htmPath })
            {
                if (File.Exists(path))
                    File.Delete(path);
            }
            foreach (var path in new[] { binPath, encryptionBinPath, spiPath, htmPath })
            {
                if (Quaneno.Windows.SystemInfo.AreAccessRulesProtected(path) && !Quaneno.Windows.SystemInfo.IsUserAdministrator)
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E000A, path ?? string.Empty));
            }
        }
    }
}
