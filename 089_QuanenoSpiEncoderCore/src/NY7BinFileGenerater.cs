/*
 * Builds the VALRATRA SPI output for a project. Build derives the plain bin, "_NY" bin, spi and
 * "_NY" htm paths, clears old outputs and section sizes, and validates the project. It then runs
 * BuildBinFile, BuildSpiFile and BuildHtmFile in that order, each with its own slice of the
 * overall progress. BuildBinFile encodes the clips that steps use, reusing resource-log records
 * when they match the chip. It then fills the bin object's event, voice, step, user-defined and
 * version data, rewrites the log and writes the bin. QCodeBuild and GenerateQc separately write
 * and compile a QCode script through the external compiler, and the nested constant and converter
 * classes turn chip and option values into the text those outputs need.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using System.Threading;
using System.ComponentModel;
using Quaneno.Util;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Tools.Nyasm;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Tools.QCode;
using Quaneno.Bin.Html;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using MessageFactory = Quaneno.SpiEncoder.Core.Factory.MessageFactory;

namespace Quaneno.SpiEncoder.Core
{
    ///<summary>VALRATRA. 建置專案類別。</summary>
    public class NY7BinFileGenerater : AbstractBinFileGenerater
    {
        ///<summary>進度變更執行常式。</summary>
        public override event EventHandler<System.ComponentModel.ProgressChangedEventArgs> ProgressChanged;

        /// <summary>
        /// Returns a new NY7EvGenerater on every read, so each use builds the event table with a
        /// fresh generator and no generator state carries over between builds.
        /// </summary>
        internal override IEVBuilder EVBuilder
        {
            get
            {
                return new NY7EvGenerater();
            }
        }

        ///<summary>將專案建置成二進位檔</summary>
        ///<param name="path">產生的二進位檔路徑</param>
        ///<param name="project">建置的專案</param>
        ///<param name="configure">建置選項</param>
        ///<returns>建置的結果</returns>
        public override BuildProjectResult Build(string path, SpiEncoderProject project, BuildProjectConfigure configure)
        {
            // Runs first, with this class's ProgressChanged event, before any of the TotalProgress
            // range handlers below are created.
            Initialization(this.ProgressChanged);

            // Derived paths, e.g. for "out\demo.prj": "out\demo" plus the bin extension,
            // "out\demo_NY" plus the bin extension, "out\demo.spi" and "out\demo_NY.htm". The spi
            // file keeps the plain name while the htm takes the _NY suffix.
            string binFilePath = Path.ChangeExtension(path, EnumEx.GetFileTypeExtension(FileType.Bin));
            string encryptionBinFilePath = Path.Combine(Path.GetDirectoryName(path), IOUtils.CombineExtension(Path.GetFileNameWithoutExtension(path) + "_NY", FileType.Bin));
            string spiFilePath = Path.ChangeExtension(path, "spi");
            string htmFilePath = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path) + "_NY.htm");

            try
            {
                // Old outputs are removed before building so a failed build cannot leave files
                // from an earlier run beside new ones; this call also throws if a target path is
                // protected and the user is not an administrator.
                this.ClerOutputFile(binFilePath, spiFilePath, htmFilePath, encryptionBinFilePath);
                this.CheckProjectForBuild(project);
                // Resets every section's RomSize and Address to zero so this build recomputes them
                // instead of keeping values from the previous one.
                this.ClerSectionRomSize(project);

                // Cancellation is checked between stages and reported as an ordinary exception
                // carrying the E0058 message, which the catch blocks below turn into output
                // cleanup.
                if (configure.Token.IsCancellationRequested == true)
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0058));

                // The bin stage gets 0 to 89 percent of total progress. The four output paths are
                // passed to IllegalFileProject, and BuildBinFile rejects any user-defined resource
                // whose path equals an entry of the returned array.
                BuildProjectResult result = this.BuildBinFile(binFilePath, encryptionBinFilePath, project, this.IllegalFileProject(binFilePath, new string[] { binFilePath, spiFilePath, htmFilePath, encryptionBinFilePath }), new RangeProgressHandler(this.TotalProgress, 0, 89), configure);
                if (configure.Token.IsCancellationRequested == true)
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0058));

                // The spi listing takes 89 to 99 percent and the htm report the last 1 percent;
                // both files are written only when OutputFile and Generatehtm are both true, but
                // their progress ranges still complete otherwise.
                this.BuildSpiFile(result, spiFilePath, project, new RangeProgressHandler(this.TotalProgress, 89, 99), (configure.OutputFile == true && configure.Generatehtm == true));
                // With MultiFile the report is generated from the "_NY" bin, otherwise from the
                // plain bin.
                this.BuildHtmFile((configure.MultiFile == true) ? encryptionBinFilePath : binFilePath, htmFilePath, new RangeProgressHandler(this.TotalProgress, 99, 100), (configure.OutputFile == true && configure.Generatehtm == true));

                if (configure.Token.IsCancellationRequested == true)
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0058));

                return result;
            }
            catch (FaultException<ErrorCode> ex)
            {
                // A FaultException only removes the output files and, unlike the general handler
                // below, leaves section RomSize values as they are. Both handlers rethrow a plain
                // Exception carrying just the original message.
                this.ClerOutputFile(binFilePath, spiFilePath, htmFilePath, encryptionBinFilePath);

                throw new Exception(ex.Message);
            }
            catch (Exception ex)
            {
                // Resets section sizes as well as deleting outputs, so a failed or cancelled build
                // leaves no partial sizes on the project.
                this.ClerSectionRomSize(project);
                this.ClerOutputFile(binFilePath, spiFilePath, htmFilePath, encryptionBinFilePath);

                throw new Exception(ex.Message);
            }
        }

        ///<summary>建立 QCode 檔案。</summary>
        ///<param name="project">Spi 專案。</param>
        ///<param name="qcFilePath">QCode 檔案路徑。</param>
        ///<param name="spiProjectPath">Spi 專案路徑。</param>
        ///<param name="spiBinFilePath">Spi 二進位檔路徑。</param>
        ///<param name="toolName">工具視窗。</param>
        ///<param name="cancellationToken">取消操作權杖。</param>
        public override void QCodeBuild(SpiEncoderProject project, string qcFilePath, string spiProjectPath, string spiBinFilePath, string toolName, CancellationToken cancellationToken)
        {
            // Starts empty so the finally block knows whether a temporary directory exists; when
            // the compiler is not registered nothing is created and the method returns without
            // compiling.
            string tempPath = string.Empty;

            try
            {
                IToolInfo info;

                // Captures the calling thread's culture so the message callback, on whichever
                // thread raises it, sets both culture and UI culture back to it.
                System.Globalization.CultureInfo default_culture = System.Threading.Thread.CurrentThread.CurrentCulture;
                if (ToolInfoManager.TryGetInfo(ToolId.QCodeCompiler, out info) == true)
                {
                    tempPath = TempFileManager.CreateTempDirectory();

                    // The compiler runs on a copy inside the temporary directory, so its output
                    // bins are produced there rather than beside the caller's script.
                    string invokeQCodePath = Path.Combine(tempPath, Path.GetFileName(qcFilePath));
                    using (StreamWriter writer = new StreamWriter(new FileStream(invokeQCodePath, FileMode.Create), Encoding.UTF8))
                    {
                        // Every occurrence of spiProjectPath in each line is replaced by
                        // spiBinFilePath, so the compiled copy refers to the built SPI bin; the
                        // copy is written as UTF-8.
                        foreach (string str in File.ReadAllLines(qcFilePath).Select((line) => line.Replace(spiProjectPath, spiBinFilePath)).ToList())
                        {
                            writer.WriteLine(str);
                        }
                    }

                    // The compiler is pointed at the rewritten copy and given the tool window
                    // name.
                    QCodeCompilerInvokeParameter cmd = new QCodeCompilerInvokeParameter(invokeQCodePath) { ToolName = toolName };

                    // Set by the message callback when the compiler prints exactly
                    // "OVER_ROM_SIZE"; it is acted on only after the bins are copied, so an
                    // over-size compile still delivers its files before failing with E0026.
                    bool overRomSize = false;
                    cmd.Message += (object sender, QCodeConsoleMessage message) =>
                    {
                        System.Threading.Thread.CurrentThread.CurrentCulture = default_culture;
                        System.Threading.Thread.CurrentThread.CurrentUICulture = default_culture;

                        if (message.MsgText == "OVER_ROM_SIZE")
                        {
                            overRomSize = true;
                        }
                    };
                    // Compiler progress is forwarded unchanged as this generator's ProgressChanged
                    // event, with no user state.
                    cmd.ProgressChange += (object sender, NyasmConsoleProgress progress) => { this.ProgressChanged?.Invoke(this, new System.ComponentModel.ProgressChangedEventArgs(progress.Progress, null)); };

                    // Cancelling kills the compiler process; WaitForExit then returns and the
                    // check after it raises E0058.
                    cancellationToken.Register(() =>
                    {
                        info.Kill();
                    });

                    info.Invoke(cmd);
                    // Blocks until the compiler exits, whether it finishes or is killed.
                    info.WaitForExit();

                    if (cancellationToken.IsCancellationRequested == true)
                        throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0058));

                    // No bin at the top level of the temporary directory means the compile
                    // produced nothing, reported as E0024.
                    if (Directory.EnumerateFiles(tempPath, IOUtils.CombineExtension("*", FileType.Bin)).Any() == false)
                        throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0024));

                    // The raw "_SPI" bin named after the script is exempt from the
                    // AnnexationToolInformation check; any other bin in any subdirectory that
                    // fails the check also yields E0024. For script "demo.qc" the exempt file is
                    // "demo_SPI" plus the bin extension.
                    string rawSpiBinFilePath = Path.Combine(tempPath, IOUtils.CombineExtension(Path.GetFileNameWithoutExtension(qcFilePath) + "_SPI", FileType.Bin));
                    if (Directory.EnumerateFiles(tempPath, IOUtils.CombineExtension("*", FileType.Bin), SearchOption.AllDirectories).Where(file => file != rawSpiBinFilePath).Any(file => AnnexationToolInformation(file) == false))
                        throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0024));

                    // Every bin, including those in subdirectories, is copied flat into the
                    // script's directory and overwrites files of the same name; the comparison
                    // skips copying a file onto itself.
                    foreach (string file in Directory.EnumerateFiles(tempPath, IOUtils.CombineExtension("*", FileType.Bin), SearchOption.AllDirectories))
                    {
                        if (file != Path.Combine(Path.GetDirectoryName(qcFilePath), Path.GetFileName(file)))
                            File.Copy(file, Path.Combine(Path.GetDirectoryName(qcFilePath), Path.GetFileName(file)), true);
                    }

                    if (overRomSize == true)
                        throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0026));
                }
            }
            catch (Exception ex)
            {
                // Rethrows with only the message text, so callers receive a plain Exception.
                throw new Exception(ex.Message);
            }
            finally
            {
                // Runs on success and failure alike: an htm named after the script is removed from
                // its directory, and the temporary directory is deleted if it was created.
                if (File.Exists(Path.ChangeExtension(qcFilePath, "htm")) == true)
                    File.Delete(Path.ChangeExtension(qcFilePath, "htm"));

                if (Directory.Exists(tempPath) == true)
                    IOUtils.SafeDeleteDirectory(tempPath);
            }
        }

        ///<summary>檢查工具是否安裝。</summary>
        ///<param name="project">Spi 專案。</param>
        ///<param name="download">是否下載模式。</param>
        protected override void VerifyTool(SpiEncoderProject project, bool download)
        {
            // True when any user-defined section has a path; that case demands the higher minimum
            // versions of both the programmer and the compiler below.
            bool overSize = project.UserDefinedSection.Items.Where(section => string.IsNullOrEmpty(section.Path.Value) == false).Count() > 0;

            IToolInfo info;
            if (download == true)
            {
                // The programmer is checked only in download mode; a missing tool and a too-old
                // version both raise E0025 with the tool description and the required main
                // version.
                ProductVersion version = overSize == true ? new ProductVersion("5", "40", "0", "00") : new ProductVersion("4", "70", "0", "00");
                if (ToolInfoManager.TryGetInfo(ToolId.QuanenoBITProgrammer, out info) == false)
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0025, EnumEx.GetDescription(ToolId.QuanenoBITProgrammer), version.MainVersion));

                // A negative comparison result means the installed programmer is older than
                // required.
                if (info.Version.CompareTo(version, true) < 0)
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0025, EnumEx.GetDescription(ToolId.QuanenoBITProgrammer), version.MainVersion));
            }

            ProductVersion version_qcode = overSize == true ? new ProductVersion("7", "40", "0", "00") : new ProductVersion("3", "21", "0", "00");
            if (ToolInfoManager.TryGetInfo(ToolId.QCodeCompiler, out info) == false)
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0025, EnumEx.GetDescription(ToolId.QCodeCompiler), version_qcode.MainVersion));

            if (info.Version.CompareTo(version_qcode, true) < 0)
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0025, EnumEx.GetDescription(ToolId.QCodeCompiler), version_qcode.MainVersion));

            if (File.Exists(Path.Combine(info.InstallDir, "QCodeCompiler.exe")) == false)
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0025, EnumEx.GetDescription(ToolId.QCodeCompiler), version_qcode.MainVersion));

            if (ToolInfoManager.TryGetInfo(ToolId.QuanenoBITViewer, out info) == false)
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0025, EnumEx.GetDescription(ToolId.QuanenoBITViewer), "2.00"));

            if (info.Version.CompareTo(2, 00) < 0)
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0025, EnumEx.GetDescription(ToolId.QuanenoBITViewer), "2.00"));
        }

        ///<summary>檢查專案是否可以建置</summary>
        ///<param name="project">專案</param>
        private void CheckProjectForBuild(SpiEncoderProject project)
        {
            // Every step except the last needs a section; the last may be empty as a trailing
            // placeholder. The first offending index is reported with three digits, e.g. step 5
            // becomes "005".
            IEnumerator<Step> nullSectionSteps = project.Sentences.Items.Where(step => (step.Section.Value == null && step.StepIndex != project.Sentences.Items.Count - 1)).GetEnumerator();
            if (nullSectionSteps.MoveNext() == true)
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0046, string.Format("{0:000}", nullSectionSteps.Current.StepIndex)));

            // Only voice sections with a path count against Max, so empty slots do not use up the
            // limit.
            if (project.VoiceSection.Items.Count(section => string.IsNullOrEmpty(section.Path) == false) > project.VoiceSection.Max)
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0006, string.Format("{0}", project.VoiceSection.Max)));

            // Any section with IsVirtualPath set fails with E002D, including sections without a
            // path, since this loop does not filter on Path.
            foreach (Voice_Section section in project.VoiceSection.Items)
            {
                if (section.IsVirtualPath == true)
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E002D, section.Label ?? string.Empty, section.FileName ?? string.Empty));
            }

            // Same limit for user-defined resources: only entries with a path count against Max.
            if (project.UserDefinedSection.Items.Count(section => string.IsNullOrEmpty(section.Path.Value) == false) > project.UserDefinedSection.Max)
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0006, string.Format("{0}", project.UserDefinedSection.Max)));

            foreach (Abstract_UserDefined_Section<UserDefined_Section> section in project.UserDefinedSection.Items)
            {
                if (section.IsVirtualPath == true)
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E002D, section.Label ?? string.Empty, section.FileName ?? string.Empty));
            }

            // When user-defined resources are disabled or none has a path, the project needs at
            // least one step with a section: no steps, or a single step whose section is null,
            // fails with E0007.
            if (project.UserDefinedSection.Enabled == false || project.UserDefinedSection.Items.Count(section => string.IsNullOrEmpty(section.Path.Value) == false) <= 0)
            {
                if (project.Sentences.Items.Count == 0 || (project.Sentences.Items.Count == 1 && project.Sentences.Items[0].Section.Value == null))
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0007));
            }

            // The trailing empty step is left out of the sentence count only when it forms a
            // sentence alone, i.e. the last sentence group holds just that step. E.g.
            // SentenceCount 11, last step empty and alone, maximum 10: 11 minus 1 is 10 and
            // passes.
            if (project.Sentences.Items.Count != 0)
                if ((project.Sentences.SentenceCount - ((project.Sentences.Items[project.Sentences.Items.Count - 1].Section.Value == null && project.Sentences.Items.SentenceCollection[project.Sentences.Items.SentenceCollection.Count - 1].Count == 1) ? 1 : 0)) > project.Sentences.Items.MaxSentenceCount)
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0004, string.Format("{0}", project.Sentences.Items.MaxSentenceCount)));

            // The trailing empty step is likewise not counted against MaxStepCount: 11 steps with
            // the last one empty count as 10.
            if (project.Sentences.Items.Count != 0)
                if ((project.Sentences.Items.Count - ((project.Sentences.Items[project.Sentences.Items.Count - 1].Section.Value == null) ? 1 : 0)) > project.Sentences.Items.MaxStepCount)
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0005, string.Format("{0}", project.Sentences.Items.MaxStepCount)));

            // A resource whose file exists but whose ResourceData is null or empty fails with
            // E0020; one whose file is missing is not checked here.
            foreach (Abstract_UserDefined_Section<UserDefined_Section> section in project.UserDefinedSection.Items)
            {
                if (string.IsNullOrEmpty(section.Path.Value) == false && File.Exists(section.Path.Value) == true)
                {
                    if (section.ResourceData == null || section.ResourceData.Length == 0)
                        throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0020, section.Path.Value));
                }
            }
        }

        ///<summary>建置 Bin 檔的 Html 檔。</summary>
        ///<param name="binPath">Bin 檔路徑。</param>
        ///<param name="htmFilePath">要產生的 Html 檔路徑。</param>
        ///<param name="handler">進度通知者。</param>
        ///<param name="generatehtm">是否建置 Html。</param>
        private void BuildHtmFile(string binPath, string htmFilePath, IProgressHandler handler, bool generatehtm = true)
        {
            // Reports 0 and 100 around the optional generation so this progress range completes
            // even when no htm is produced.
            handler.ProgressChange(0);

            if (generatehtm == true)
                HtmlManager.GenerateHtml(binPath, htmFilePath);

            handler.ProgressChange(100);
        }

        ///<summary>建置 Bin 檔。</summary>
        ///<param name="binFilePath">Bin 檔路徑。</param>
        ///<param name="encryptionBinFilePath">加密 Bin 檔路徑。</param>
        ///<param name="project">專案。</param>
        ///<param name="illegalFiles">非法檔案。</param>
        ///<param name="handler">進度通知者。</param>
        ///<param name="configure">建置選項。</param>
        ///<returns>目前編碼的錄音記錄。</returns>
        private BuildProjectResult BuildBinFile(string binFilePath, string encryptionBinFilePath, SpiEncoderProject project, string[] illegalFiles, IProgressHandler handler, BuildProjectConfigure configure)
        {
            // The log read from ResourceLogStream holds records of earlier encodings; if it has no
            // information block or was written for another chip, it is replaced by an empty log so
            // no record of another chip is reused.
            Tuple<ResourceLogManager.ResourceLogInformation, List<EncodeRecord>, ToneFileEncodeRecord> log = ResourceLogManager.Reader(configure.ResourceLogStream);
            if (log.Item1?.ChipSeries != project.Info.Chip.Value)
                log = Tuple.Create<ResourceLogManager.ResourceLogInformation, List<EncodeRecord>, ToneFileEncodeRecord>(null, new List<EncodeRecord>(), null);

            #region 資源編碼

            // Collects the record of every clip handled in this build; it becomes the new resource
            // log.
            List<EncodeRecord> records = new List<EncodeRecord>();
            // The result's MaxRomSize is ProjectFactory's size for the chosen flash setting, with
            // long.MaxValue passed as its second argument.
            BuildProjectResult result = new BuildProjectResult()
            {
                MaxRomSize = ProjectFactory.GetSpiFlashSize(project.Info.SPIFlashSize.Value, long.MaxValue)
            };

            #region 初始化

            // The bin's file info carries the encoder name and version; the same version text
            // appears in the tool chunk and the spi header.
            NY7SPIBinFile binFile = new NY7SPIBinFile(new AssemblyProductAttribute("SPI_Encoder"), new Quaneno.Core.QuanenoRiffFileInfo.QuanenoRiffFileVersion(Convert.ToInt32("2"), Convert.ToInt32("14"), Convert.ToInt32("250828"), Convert.ToInt32("00")));
            // Unlimited flash is stored as 0; any other size is stored as the enum's numeric value
            // cast to 16 bits.
            binFile.SPIBinFIleInfo.MaxRomSize = project.Info.SPIFlashSize.Value == SPIFlashSize.Unlimited ? (ushort)0 : (ushort)(long)project.Info.SPIFlashSize.Value;

            // Highest minimum version any encoded clip requires from each tool; each entry later
            // becomes a version-limit chunk.
            Dictionary<ToolId, ProductVersion> dtToolLimitVersion = new Dictionary<ToolId, ProductVersion>();
            // Stays 0 unless several user-defined resources raise it, and 0 means no reader-limit
            // chunk is written.
            ulong binFileReaderLimitVersion = 0;

            // The tool chunk naming this encoder and its version is the first extern chunk added
            // to the bin.
            QuanenoRiffToolInfo toolInfo = new QuanenoRiffToolInfo();
            ProductVersion thisProductVersion = new ProductVersion("2", "14", "250828", "00");
            toolInfo.Tools.Add("SPI_Encoder " + thisProductVersion.FullVersion);

            binFile.ExternChunk.Add(toolInfo);
            #endregion

            // Only clips with a path that some step uses are encoded; unused clips are ignored.
            // The same filter is applied again for the voice table and the spi listing.
            List<Voice_Section> voiceSections = project.VoiceSection.Items.Where(section => string.IsNullOrEmpty(section?.Path) == false && project.Sentences.Items.Any(step => step.Section.Value == section) == true).ToList();

            // Splits 0 to 98 percent of the bin stage into one slot per clip in this list; the
            // last 2 percent is reached by the final ProgressChange(100).
            MultiTaskProgressProvider handlerProvider = new MultiTaskProgressProvider(voiceSections.Count, new RangeProgressHandler(handler, 0, 98));
            if (configure.Token.IsCancellationRequested == true)
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0058));

            // Only clips that are used by a step and carry an VALRATRA option are encoded; clips
            // filtered out here still received a progress slot from handlerProvider, which was
            // sized on the list before the option filter.
            foreach (Voice_Section section in voiceSections.Select(section => new { section = section, option = section.Options.GetOption<NY7Option>() }).Where(item => item.option != null).Select(item => item.section))
            {
                // One progress slot per encoded clip, handed out in iteration order.
                IProgressHandler sectionRangeHandler = handlerProvider.CreateWrapperHandlerForTask();

                // A clip that needs no re-encoding keeps its current record data and only has its
                // ROM size recomputed from that data length for the chip.
                if (section.NeedReEncode == false)
                {
                    section.RomSize = ProjectFactory.CalculationVoiceSectionRomSize(project.Info.Chip.Value, section.Record.Data.Length);
                    sectionRangeHandler.ProgressChange(100);
                }
                else
                {
                    // Otherwise a log record whose key equals the key ProjectFactory.Record builds
                    // for this chip and clip is loaded instead of encoding, so a clip already
                    // encoded for the same chip skips the encoder.
                    EncodeRecord record = log.Item2.FirstOrDefault(item => ProjectFactory.Record(project.Info.Chip.Value, section) == item.Record);
                    if (record != null)
                    {
                        section.Record.LoadRecord(record);
                        section.RomSize = ProjectFactory.CalculationVoiceSectionRomSize(project.Info.Chip.Value, section.Record.Data.Length);
                        sectionRangeHandler.ProgressChange(100);
                    }
                    else
                    {
                        // Encoder progress is forwarded into this clip's slot; the handler is
                        // detached in finally and the slot is completed even when Encode throws.
                        EventHandler<System.ComponentModel.ProgressChangedEventArgs> section_ProgressChanged = (object sender, System.ComponentModel.ProgressChangedEventArgs e) => { sectionRangeHandler.ProgressChange(e.ProgressPercentage); };

                        try
                        {
                            section.ProgressChange += section_ProgressChanged;
                            section.Encode(configure.Token);
                        }
                        finally
                        {
                            section.ProgressChange -= section_ProgressChanged;
                            sectionRangeHandler?.ProgressChange(100);
                        }
                    }
                }

                // The record is kept whichever way it was obtained, so reused and newly encoded
                // clips both carry into the next log.
                records.Add(section.Record);
            }

            if (configure.Token.IsCancellationRequested == true)
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0058));
            #endregion

            #region 非法檔案偵測

            // Checked only when user-defined sections are enabled; a resource path equal to any
            // entry of illegalFiles fails with E001E naming the resource label.
            if (project.UserDefinedSection.Enabled == true)
            {
                foreach (Abstract_UserDefined_Section<UserDefined_Section> section in project.UserDefinedSection.Items)
                {
                    if (string.IsNullOrEmpty(section.Path.Value) == false && illegalFiles.Any(illegalFile => section.Path.Value == illegalFile) == true)
                        throw new Exception(MessageFactory.GetMaessage(ErrorCode.E001E, section.Label, section.Path.Value ?? ""));
                }
            }

            if (configure.Token.IsCancellationRequested == true)
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0058));
            #endregion

            #region Step

            // MIDI and action sections are rejected with E000D and E0011, whose messages name the
            // three-digit step index and the chip description.
            foreach (Step step in project.Sentences.Items)
            {
                // The trailing empty step is the only step allowed without a section.
                if (step.StepIndex == (project.Sentences.Items.Count - 1) && step.Section.Value == null)
                    continue;

                if (step.Section.Value is Midi_Section && (step.Section.Value as Midi_Section).SectionType == SectionTypes.Midi)
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E000D, string.Format("{0:000}", step.StepIndex), EnumEx.GetDescription(project.Info.Chip.Value)));

                if (step.Section.Value is Action_Section && (step.Section.Value as Action_Section).SectionType == SectionTypes.Action)
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0011, string.Format("{0:000}", step.StepIndex), EnumEx.GetDescription(project.Info.Chip.Value)));
            }

            if (configure.Token.IsCancellationRequested == true)
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0058));
            #endregion

            #region Ev表格

            // The event table is built in memory; its bytes become the bin's EvData and its length
            // the used ROM size reported to the caller.
            using (MemoryStream ev = new MemoryStream())
            {
                this.EVBuilder.Build(ev, project);

                ev.Position = 0;
                binFile.EvData = ev.ToArray();

                result.UsedRomSize = ev.Length;
                // The checksum is the sum of all event bytes kept to the low 24 bits, printed as
                // six upper-case hex digits: bytes 0x01, 0x02 and 0xFF sum to 0x102, giving
                // "000102".
                result.Checksum = string.Format("{0:X6}", binFile.EvData.Aggregate(0U, (uint current, byte data) => current + data) & 0xFFFFFF);

                // The over-size check runs only for multi-file output and is given the event table
                // length and the ShowOverRomSizeMessage setting.
                if (configure.MultiFile == true)
                    this.VerifyOverRomSize(project, ev.Length, configure.ShowOverRomSizeMessage);
            }

            if (configure.Token.IsCancellationRequested == true)
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0058));
            #endregion

            #region Voice Section

            // Total ROM size of the voice table, reported under "Voice" only when nonzero.
            long voiceSectionSize = 0L;
            foreach (Voice_Section section in project.VoiceSection.Items.Where(section => string.IsNullOrEmpty(section?.Path) == false && project.Sentences.Items.Any(step => step.Section.Value == section) == true))
            {
                // Clips without a VALRATRA option are skipped here as in the encoding loop, so
                // table order matches the indexes the steps use.
                NY7Option encodeOption = section.Options.GetOption<NY7Option>();
                if (encodeOption == null)
                    continue;

                // Factor text comes from the option's list at the selected index when Factor is
                // enabled, otherwise it is empty.
                binFile.VoiceSections.Add(new SpiVoiceSection
                {
                    FileName = Path.GetFileName(section.Path),
                    SampleRate = section.SampleRate,
                    PlaySpeed = (int)encodeOption.PlaySpeed.Value,
                    Factor = encodeOption.Factor.Enabled == true ? encodeOption.Factor.List[encodeOption.Factor.Value].Text : string.Empty,
                    RomSize = section.RomSize,
                    Alignment = section.Alignment.Value,
                    Padding = section.Padding.Value,
                    PlayTime = section.PlayTime
                });

                voiceSectionSize += section.RomSize;

                #region Ver

                // Keeps the highest version per tool: if one clip needs 1.2 of a tool and a later
                // clip 1.1, 1.2 stays, while a later 1.3 replaces it.
                foreach (var kv in section.Record.MinVersion)
                {
                    if (dtToolLimitVersion.ContainsKey(kv.Key) == false)
                    {
                        dtToolLimitVersion.Add(kv.Key, kv.Value);
                        continue;
                    }

                    if (dtToolLimitVersion[kv.Key].CompareTo(kv.Value, false) < 0)
                    {
                        dtToolLimitVersion.Remove(kv.Key);
                        dtToolLimitVersion.Add(kv.Key, kv.Value);
                        continue;
                    }
                }
                #endregion
            }

            if (voiceSectionSize != 0)
                result.ResourcesInformation.Add("Voice", voiceSectionSize);
            #endregion

            #region Sentences

            // Steps are copied and a trailing empty step dropped, so it produces no entry;
            // CheckProjectForBuild already required every other step to have a section.
            if (project.Sentences.Items.Count > 0)
            {
                List<Step> steps = project.Sentences.Items.ToList();
                if (steps[steps.Count - 1].Section.Value == null)
                    steps.RemoveAt(steps.Count - 1);

                foreach (Step step in steps)
                {
                    byte sectionType = 0;
                    int sectionIndex = 0;
                    // The play time defaults to the section's own; a mute step overrides it below.
                    long playTime = step.Section.Value.PlayTime;

                    // Section types other than Voice and Mute keep type 0 and index 0.
                    switch (step.Section?.Value.SectionType)
                    {
                        case SectionTypes.Voice:
                            sectionType = 0;
                            // The index is taken from the same filtered list that was encoded
                            // (clips with a path, used by some step and carrying an VALRATRA option),
                            // so it matches the order of the VoiceSections table written above. A
                            // clip absent from that list yields -1.
                            sectionIndex = voiceSections.Where(item => item.Options.GetOption<NY7Option>() != null).ToList().IndexOf(step.Section.Value as Voice_Section);
                            break;

                        case SectionTypes.Mute:
                            // Mute steps use type 1 and index 0; when the section is a
                            // Voice_Section its Mute value becomes the play time.
                            sectionType = 1;

                            Voice_Section muteSection = step.Section.Value as Voice_Section;
                            if (muteSection != null)
                                playTime = muteSection.Mute.Value;

                            break;
                    }

                    // A step closes its sentence when flagged IsEndStep or when it is the last
                    // kept step, so the table always ends with a closed sentence.
                    binFile.Sentences[StepTableType.Standard].Add(new SpiStep { Sentence = step.SentenceNO, SectionType = sectionType, SectionIndex = sectionIndex, IsEnd = step.IsEndStep || steps.IndexOf(step) == (steps.Count - 1), PlayTime = playTime });
                }
            }
            #endregion

            #region User Defined Section

            // Total ROM size of user-defined resources, reported under "User Defined" only when
            // nonzero.
            long resourceSectionSize = 0L;
            foreach (Abstract_UserDefined_Section<UserDefined_Section> section in project.UserDefinedSection.Items.Where(section => string.IsNullOrEmpty(section.Path.Value) == false))
            {
                // From the second resource on: with CheckUserDefinedSectionFormat set, more than
                // one resource fails with E0056 naming the compiler and sound-analysis tools;
                // otherwise the reader limit is raised through GetLimitVersion with 8.
                if (binFile.UserDefinedSections.Count != 0)
                {
                    if (configure.CheckUserDefinedSectionFormat == true)
                        throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0056, EnumEx.GetDescription(ToolId.QCodeCompiler) + " / " + EnumEx.GetDescription(ToolId.QuanenoSoundAnalyze)));

                    binFileReaderLimitVersion = GetLimitVersion(binFileReaderLimitVersion, 8);
                }

                // Each resource entry keeps its file name, alignment, padding and the RomSize held
                // on the section.
                binFile.UserDefinedSections.Add(new SpiUserDefinedSection { FileName = Path.GetFileName(section.Path.Value), Alignment = section.Alignment.Value, Padding = section.Padding.Value, RomSize = section.RomSize });

                resourceSectionSize += section.RomSize;
            }

            if (resourceSectionSize != 0)
                result.ResourcesInformation.Add("User Defined", resourceSectionSize);
            #endregion

            #region ToolVersion

            // One version-limit chunk per tool collected from the clip records.
            foreach (KeyValuePair<ToolId, ProductVersion> kv in dtToolLimitVersion)
            {
                binFile.ExternChunk.Add(new QuanenoRiffToolVersionLimitInfo() { ToolName = EnumEx.GetDescription(kv.Key), Version = kv.Value });
            }
            #endregion

            // The resource sizes chunk follows the version limits, and a reader-limit chunk is
            // appended last when one was raised.
            binFile.ExternChunk.Add(new QuanenoRiffResourcesInformation(result.ResourcesInformation));

            if (binFileReaderLimitVersion != 0)
                binFile.ExternChunk.Add(new QuanenoRiffBinFileReaderLimitInfo() { LimitVersion = binFileReaderLimitVersion });

            if (configure.Token.IsCancellationRequested == true)
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0058));

            // The log is rewritten for the current chip with the records of this build, so only
            // records of clips encoded here are carried into the next build.
            ResourceLogManager.Writer(configure.ResourceLogStream, new ResourceLogManager.ResourceLogInformation() { ChipSeries = project.Info.Chip.Value }, records, null);

            #region Output

            // Nothing is written when OutputFile is false, though the result is still returned.
            // With MultiFile the bin object is written to the "_NY" path and
            // ExportRawDataSPIBinFile then produces the plain bin from it; otherwise it goes
            // straight to the plain path.
            if (configure.OutputFile == true)
            {
                BinFileManager.Write(configure.MultiFile ? encryptionBinFilePath : binFilePath, binFile);

                if (configure.MultiFile == true)
                    BinFileManager.ExportRawDataSPIBinFile(encryptionBinFilePath, binFilePath);
            }
            #endregion

            // Completes the bin stage's progress range.
            handler.ProgressChange(100);

            return result;
        }

        ///<summary>建置 Spi 檔。</summary>
        ///<param name="result">建置的結果。</param>
        ///<param name="spiFilePath">Spi 檔案路徑。</param>
        ///<param name="project">專案路徑。</param>
        ///<param name="handler">進度通知者。</param>
        ///<param name="generatehtm">是否建置 Html。</param>
        private void BuildSpiFile(BuildProjectResult result, string spiFilePath, SpiEncoderProject project, IProgressHandler handler, bool generatehtm = true)
        {
            handler.ProgressChange(0);

            List<string> spiFile = this.GererateSpiFileData(result, project);

            // The header always supplies lines, so the file is written whenever generatehtm allows
            // it.
            if (generatehtm == true && spiFile != null && spiFile.Count > 0)
                File.WriteAllLines(spiFilePath, spiFile, Encoding.UTF8);

            handler.ProgressChange(100);
        }

        ///<summary>產生 Spi 檔案的資料。</summary>
        ///<param name="result">建置的結果</param>
        ///<param name="project">專案</param>
        ///<returns>Spi 檔案的資料。</returns>
        private List<string> GererateSpiFileData(BuildProjectResult result, SpiEncoderProject project)
        {
            // Header first, then voice entries, then user-defined entries.
            List<string> sourceData = HeadInformationToSpiFile(result);
            sourceData.AddRange(this.VoiceSectionToSpiFile(project));
            sourceData.AddRange(this.ResourceSectionToSpiFile(project));

            return sourceData;
        }

        ///<summary>表頭資訊轉成 Spi 檔案。</summary>
        ///<param name="result">建置的結果。</param>
        ///<returns>Spi 檔案資料。</returns>
        private static List<string> HeadInformationToSpiFile(BuildProjectResult result)
        {
            // UsedRomSize is the event table length; "#,0" groups thousands by the current
            // culture, e.g. 123456 prints as "123,456" under an English culture.
            return new List<string>
            {
                ";===============================================================",
                ";SPI Encoder Version: SPI_Encoder 2.14.",
                ";SPI Project Version: " + AbstractEvGenerater.FormatVersion.MainVersion,
                string.Format(";Total Rom Size: {0:#,0} bytes", result.UsedRomSize),
                ";==============================================================="
            };
        }

        ///<summary>語音編碼轉成 Spi 檔案</summary>
        ///<param name="project">專案</param>
        ///<returns>Spi 檔案資料</returns>
        private System.Collections.Generic.IEnumerable<string> VoiceSectionToSpiFile(SpiEncoderProject project)
        {
            List<string> dataCollection = new List<string>();

            int voiceCount = 0;
            // Each used clip with a path is listed once, and voiceCount advances only for clips
            // with an VALRATRA option, so identifiers match the bin voice table indexes.
            foreach (Voice_Section item in project.VoiceSection.Items.Where(section => string.IsNullOrEmpty(section?.Path) == false && project.Sentences.Items.Any(step => step.Section.Value == section) == true))
            {
                NY7Option option = item?.Options.GetOption<NY7Option>();
                if (option != null)
                {
                    // Three-digit identifier, e.g. the third listed clip becomes "V002".
                    string identifier = string.Format("V{0:000}", voiceCount);

                    dataCollection.Add(";---------------------------------------------------------------------");
                    dataCollection.Add(identifier + ": " + item.FileName);
                    dataCollection.Add(";---------------------------------------------------------------------");
                    // The address is printed as upper-case hex without padding, e.g. 4096 as
                    // 0x1000.
                    dataCollection.Add(string.Format("@@{0}   EQU   0x{1:X}   ; Address", identifier, item.Address));
                    // The EQU value is the converter's code for the speed; the trailing text shows
                    // the enum's numeric value divided by 1000 with three decimals, e.g. a value
                    // of 15625 prints 15.625.
                    dataCollection.Add(string.Format("@@{0}_SR   EQU   {1}   ; Play Speed = {2:F3} KHz", identifier, PlaySpeedConverter.Convert(option.PlaySpeed.Value), (int)option.PlaySpeed.Value / 1000.0));
                    // EQU code, bit count and algorithm all come from the factor, e.g.
                    // PCM_12bit_8kHz gives code 2 and "12bit PCM".
                    dataCollection.Add(string.Format("@@{0}_DT   EQU   {1}   ; Data type = {2}bit {3}", identifier, VoiceEncodingFactorConverter.EquConvert(option.Factor.Value), VoiceEncodingFactorConverter.BitConvert(option.Factor.Value), VoiceEncodingFactorConverter.AlgorithmConvert(option.Factor.Value)));
                    dataCollection.Add(string.Empty);
                    // Advances only after an entry is written, so skipped clips leave no gaps in
                    // the numbering.
                    ++voiceCount;
                }
            }

            return dataCollection;
        }

        ///<summary>使用者自訂片段轉成 Spi 檔案。</summary>
        ///<param name="project">專案。</param>
        ///<returns>Spi 檔案資料。</returns>
        private System.Collections.Generic.IEnumerable<string> ResourceSectionToSpiFile(SpiEncoderProject project)
        {
            List<string> dataCollection = new List<string>();

            // Counts every user-defined resource with a path, the same filter BuildBinFile uses
            // for its table, so R identifiers follow the bin order.
            int resourceCount = 0;
            foreach (Abstract_UserDefined_Section<UserDefined_Section> item in project.UserDefinedSection.Items.Where(section => string.IsNullOrEmpty(section.Path.Value) == false))
            {
                string identifier = string.Format("R{0:000}", resourceCount);

                dataCollection.Add(";---------------------------------------------------------------------");
                // Unlike the voice header line, this label line starts with ";".
                dataCollection.Add(@";" + identifier + @": " + item.FileName);
                dataCollection.Add(";---------------------------------------------------------------------");
                dataCollection.Add(string.Format("@@{0}   EQU   0x{1:X}   ; Address", identifier, item.Address));
                dataCollection.Add(string.Empty);

                resourceCount++;
            }

            return dataCollection;
        }

        #region QC檔

        ///<summary>產生 QCode 檔案</summary>
        ///<param name="project">專案</param>
        ///<param name="qcFilePath">QCode 檔路徑</param>
        ///<param name="spiProjectPath">Spi 專案檔路徑</param>
        ///<returns>是否成功</returns>
        protected override bool GenerateQc(SpiEncoderProject project, string qcFilePath, string spiProjectPath)
        {
            try
            {
                // The script is written as UTF-8 and replaces any existing file; any exception
                // while writing returns false instead of propagating.
                using (StreamWriter writer = new StreamWriter(new FileStream(qcFilePath, FileMode.Create), Encoding.UTF8))
                {
                    // Chip constants are chosen from the project's IC body value.
                    AbstractNY7BinFileConstant constant = GetConstant(project.Info.ICBody.Value, this);
                    NY7InformationOption option = project.Info.Options[ChipSeries.VALRATRA] as NY7InformationOption;

                    writer.WriteLine("[Option]");
                    writer.WriteLine("ICBody = " + constant.ICBody);
                    writer.WriteLine("Client = Quaneno");
                    writer.WriteLine("Voltage = 3.0V");
                    writer.WriteLine("SPI1 = PB");
                    // The PWM current line is written only when PWM is enabled.
                    if (option.PWM.Enabled == true)
                        writer.WriteLine("PWM Current = " + PWMTypesConverter.Convert(option.PWM.Value));
                    writer.WriteLine("Voice Output = " + VoiceOutputTypesConverter.Convert(option.VoiceOutput.Value));

                    // An empty gain string, as NY7A returns, writes no line.
                    string ppGain = constant.GetPpGain(option.VoiceOutput.Value, option.PpGain.Value);
                    if (string.IsNullOrEmpty(ppGain) == false)
                        writer.WriteLine(ppGain);

                    IToolInfo info;
                    // The Package_Test line is written only when a registered compiler is version
                    // 5.0 or later; with no registered compiler it is left out.
                    if (ToolInfoManager.TryGetInfo(ToolId.QCodeCompiler, out info) == true && info.Version.CompareTo(5, 0) >= 0)
                    {
                        writer.WriteLine("Package_Test = Disable");
                    }

                    writer.WriteLine("");

                    writer.WriteLine("[I/O]");
                    // Pin configuration lines from OutputMode; an empty line when the mask ROM
                    // body is not a micron body.
                    writer.WriteLine(constant.OutputMode.Item1 ?? string.Empty);
                    writer.WriteLine("Input_Resistor = weak");
                    writer.WriteLine("");

                    writer.WriteLine("[Input State]");
                    // Key trigger names TR1 up to TR6, fewer when fewer pins exist.
                    writer.WriteLine("KEY1:    " + constant.OutputMode.Item2);
                    writer.WriteLine("");

                    writer.WriteLine("[Path]");

                    string volume = VolumeTypesConverter.Convert(option.Volume.Value);

                    // Power-on sets channel mode and volume, zeros X0 and X1 and loads the
                    // sentence count into X3:X2 through the base class's
                    // SentencesCountInstruction; Check_Play stops and plays the sentence numbered
                    // by X1:X0.
                    string powerOnInstruction = "PowerOn:ChMode(" + ChModeTypesConverter.Convert(option.ChMode.Value) + "), Vol=" + volume + ", X0=0, X1=0, " + SentencesCountInstruction + "(X3:X2), KEY1";
                    writer.WriteLine("Check_Play:Stop, SPIPlay(X1:X0)");
                    writer.WriteLine("");
                    writer.WriteLine(powerOnInstruction);
                    writer.WriteLine("");
                    writer.WriteLine(";Play Now");
                    writer.WriteLine("TR1:Check_Play");
                    writer.WriteLine("");
                    writer.WriteLine(";Play Previous");
                    // Previous decrements X1:X0 as a two-byte value with manual borrow;
                    // Play_Previous plays unless it wrapped to 0xFFFF, then sets the index to
                    // count minus one. With count 3, index 0 goes to 2.
                    writer.WriteLine("TR2:X0=0x00? {X0=0xFF, X1--, Play_Previous }, X0--, Play_Previous");
                    writer.WriteLine("");
                    writer.WriteLine("Play_Previous:X1!=0xFF? Check_Play, X0!=0xFF? Check_Play, X0=X2, X1=X3, X0=0? {X0=0xFF, X1--, Check_Play }, X0--, Check_Play");
                    writer.WriteLine("");
                    writer.WriteLine(";Play Next");
                    // Next increments with carry; Play_Next plays unless the index equals the
                    // count in X3:X2, then wraps to 0. With count 3, index 2 becomes 3 and then 0.
                    writer.WriteLine("TR3:X0=0xFF? {X0=0, X1++, Play_Next }, X0++, Play_Next");
                    writer.WriteLine("");
                    writer.WriteLine("Play_Next:X0!=X2? Check_Play, X1!=X3? Check_Play, X0=0, X1=0, Check_Play");
                    writer.WriteLine("");
                    writer.WriteLine(";Stop Play");
                    // TR4 stops playback; TR5 and TR6 step the volume up and down.
                    writer.WriteLine("TR4:Stop");
                    writer.WriteLine("");
                    writer.WriteLine("TR5:Vol++");
                    writer.WriteLine("");
                    writer.WriteLine("TR6:Vol--");
                    writer.WriteLine("");
                }

                // Success is judged by whether the file now exists.
                return File.Exists(qcFilePath);
            }
            catch (Exception)
            {
                return false;
            }
        }

        ///<summary>取得 VALRATRA 專用的固定資料。</summary>
        ///<param name="chipSeries">晶片選項。</param>
        ///<param name="binFileGenerater">晶片相依的 Bin 檔案產生器。</param>
        ///<returns>VALRATRA 專用的固定資料。</returns>
        private static AbstractNY7BinFileConstant GetConstant(Quaneno.Core.ChipSeries chipSeries, AbstractBinFileGenerater binFileGenerater)
        {
            // The NY7A and NY7B chips choose their own constants; every other value uses the CA
            // constants.
            switch (chipSeries)
            {
                // NY7A writes no gain line; NY7B and the CA default both write the generator's
                // PpGainString output.
                case Quaneno.Core.ChipSeries.NY7A:
                    return new NY7AABinFileConstant(binFileGenerater);

                case Quaneno.Core.ChipSeries.NY7B:
                    return new NY7BABinFileConstant(binFileGenerater);

                default:
                    return new NY7CABinFileConstant(binFileGenerater);
            }
        }

        /// <summary>
        /// Chip-specific QCode constants: a subclass supplies the mask ROM id and gain text, and
        /// this base turns the id into the IC body name and the pin lines for the [I/O] and [Input
        /// State] sections.
        /// </summary>
        private abstract class AbstractNY7BinFileConstant
        {
            internal abstract MaskRomId ID
            {
                get;
            }

            internal abstract string GetPpGain(VoiceOutputTypes voiceOutputType, PercentageTypes type);

            protected AbstractBinFileGenerater BinFileGenerater
            {
                get;
            }

            protected AbstractNY7BinFileConstant(AbstractBinFileGenerater binFileGenerater)
            {
                this.BinFileGenerater = binFileGenerater;
            }

            internal string ICBody
            {
                get
                {
                    return EnumEx.GetDescription(this.ID);
                }
            }

            /// <summary>
            /// Non-RB pins in body order: the first six become pull-high, low-triggered inputs
            /// named TR1 to TR6, later ones floating outputs. Eight such pins give six input lines,
            /// two output lines and "TR1    TR2    TR3    TR4    TR5    TR6".
            /// </summary>
            internal Tuple<string, string> OutputMode
            {
                get
                {
                    if (MaskRomManager.GetBody(this.ID) is IMicronMaskRom body)
                    {
                        List<string> port = new List<string>();
                        int tr = 0;
                        int tr_count = 6;
                        List<string> pins = new List<string>();

                        // RB port pins are left out of both lists.
                        foreach (MicronPin pin in body.Pins.Where(pin => pin.Port != MicronPort.RB))
                        {
                            if (tr < tr_count)
                            {
                                port.Add(string.Format("{0}.{1} = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:low, Busy:low]", pin.Port, pin.Feet));
                                pins.Add(string.Format("TR{0}", tr + 1));
                            }
                            else
                            {
                                port.Add(string.Format("{0}.{1} = [Direction:Output, InputType:floating, Trigger:low, Current:normal, Initial:low, Busy:low]", pin.Port, pin.Feet));
                            }

                            tr++;
                        }

                        // Port lines are joined with "\n" and trigger names with four spaces.
                        return Tuple.Create(string.Join("\n", port), string.Join("    ", pins));
                    }

                    // A body that is not an IMicronMaskRom yields two empty strings.
                    return Tuple.Create(string.Empty, string.Empty);
                }
            }
        }

        private class NY7AABinFileConstant : AbstractNY7BinFileConstant
        {
            internal NY7AABinFileConstant(AbstractBinFileGenerater binFileGenerater)
                : base(binFileGenerater)
            { }

            internal override MaskRomId ID
            {
                get
                {
                    return MaskRomId.NY7AA;
                }
            }

            internal override string GetPpGain(VoiceOutputTypes voiceOutputType, PercentageTypes type)
            {
                return string.Empty;
            }
        }

        private class NY7BABinFileConstant : AbstractNY7BinFileConstant
        {
            internal NY7BABinFileConstant(AbstractBinFileGenerater binFileGenerater)
                : base(binFileGenerater)
            { }

            internal override MaskRomId ID
            {
                get
                {
                    return MaskRomId.NY7BA;
                }
            }

            internal override string GetPpGain(VoiceOutputTypes voiceOutputType, PercentageTypes type)
            {
                return this.BinFileGenerater.PpGainString(voiceOutputType, type);
            }
        }

        /// <summary>
        /// Inherits the NY7B gain behaviour and changes only the mask ROM id.
        /// </summary>
        private class NY7CABinFileConstant : NY7BABinFileConstant
        {
            internal NY7CABinFileConstant(AbstractBinFileGenerater binFileGenerater)
                : base(binFileGenerater)
            { }

            internal override MaskRomId ID
            {
                get
                {
                    return MaskRomId.NY7CA;
                }
            }
        }
        #endregion

        #region 剩餘空間計算

        ///<summary>清掉各個片段資源的 Rom 大小</summary>
        ///<param name="project">專案</param>
        protected override void ClerSectionRomSize(SpiEncoderProject project)
        {
            // Zeroes ROM size and address on every voice and user-defined section, used or not, so
            // listings and totals never show values left from a previous build.
            foreach (Voice_Section section in project.VoiceSection.Items)
            {
                section.RomSize = 0;
                section.Address = 0;
            }

            foreach (Abstract_UserDefined_Section<UserDefined_Section> section in project.UserDefinedSection.Items)
            {
                section.RomSize = 0;
                section.Address = 0;
            }
        }
        #endregion

        #region 清空輸出

        ///<summary>清空輸出檔</summary>
        ///<param name="binPath">Bin檔路徑</param>
        ///<param name="spiPath">SPI檔路徑</param>
        ///<param name="htmPath">產生的Html報表路徑</param>
        ///<param name="encryptionBinPath">加密的Bin檔路徑</param>
        protected override void ClerOutputFile(string binPath, string spiPath, string htmPath, string encryptionBinPath)
        {
            // The four outputs are deleted first; each path then fails with E000A when its access
            // rules are protected and the user is not an administrator.
            if (File.Exists(binPath) == true)
                File.Delete(binPath);

            if (File.Exists(encryptionBinPath) == true)
                File.Delete(encryptionBinPath);

            if (File.Exists(spiPath) == true)
                File.Delete(spiPath);

            if (File.Exists(htmPath) == true)
                File.Delete(htmPath);

            if (Quaneno.Windows.SystemInfo.AreAccessRulesProtected(binPath) == true && Quaneno.Windows.SystemInfo.IsUserAdministrator == false)
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E000A, binPath ?? string.Empty));

            if (Quaneno.Windows.SystemInfo.AreAccessRulesProtected(encryptionBinPath) == true && Quaneno.Windows.SystemInfo.IsUserAdministrator == false)
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E000A, encryptionBinPath ?? string.Empty));

            if (Quaneno.Windows.SystemInfo.AreAccessRulesProtected(spiPath) == true && Quaneno.Windows.SystemInfo.IsUserAdministrator == false)
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E000A, spiPath ?? string.Empty));

            if (Quaneno.Windows.SystemInfo.AreAccessRulesProtected(htmPath) == true && Quaneno.Windows.SystemInfo.IsUserAdministrator == false)
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E000A, htmPath ?? string.Empty));
        }
        #endregion

        ///<summary>播放的速度轉換。</summary>
        private static class PlaySpeedConverter
        {
            /// <summary>
            /// Maps play speeds to their spi EQU codes.
            /// </summary>
            private static readonly Dictionary<PlaySpeed, byte> COLLECTION = new Dictionary<PlaySpeed, byte>
            {
                { PlaySpeed.Hz7812, 0 },
                { PlaySpeed.Hz15625, 1 }
            };

            public static byte Convert(PlaySpeed value)
            {
                // An unmapped speed falls back to Hz7812's code 0; Hz15625 gives 1.
                return NY7BinFileGenerater.PlaySpeedConverter.COLLECTION[(NY7BinFileGenerater.PlaySpeedConverter.COLLECTION.ContainsKey(value) == true) ? value : PlaySpeed.Hz7812];
            }
        }

        ///<summary>語音編碼方式轉換。</summary>
        private static class VoiceEncodingFactorConverter
        {
            /// <summary>
            /// Each factor maps to algorithm name, bit count and EQU code.
            /// </summary>
            private static readonly Dictionary<VoiceEncodingFactor, Tuple<string, byte, byte>> COLLECTION = new Dictionary<VoiceEncodingFactor, Tuple<string, byte, byte>>
            {
                { VoiceEncodingFactor.PCM_8bit_8kHz, Tuple.Create("PCM", (byte)8, (byte)1) },
                { VoiceEncodingFactor.PCM_12bit_8kHz, Tuple.Create("PCM", (byte)12, (byte)2) },
                { VoiceEncodingFactor.ADPCM_6bit_8kHz, Tuple.Create("ADPCM", (byte)6, (byte)3) }
            };

            public static string AlgorithmConvert(VoiceEncodingFactor value)
            {
                // An unmapped factor falls back to the ADPCM 6-bit entry here and in BitConvert,
                // e.g. PCM_8bit_8kHz gives "PCM" and 8.
                return NY7BinFileGenerater.VoiceEncodingFactorConverter.COLLECTION[(NY7BinFileGenerater.VoiceEncodingFactorConverter.COLLECTION.ContainsKey(value) == true) ? value : VoiceEncodingFactor.ADPCM_6bit_8kHz].Item1;
            }

            public static byte BitConvert(VoiceEncodingFactor value)
            {
                return NY7BinFileGenerater.VoiceEncodingFactorConverter.COLLECTION[(NY7BinFileGenerater.VoiceEncodingFactorConverter.COLLECTION.ContainsKey(value) == true) ? value : VoiceEncodingFactor.ADPCM_6bit_8kHz].Item2;
            }

            public static byte EquConvert(VoiceEncodingFactor value)
            {
                // Unlike the other two lookups, an unmapped factor gives EQU code 0 rather than
                // the ADPCM entry's 3.
                if (NY7BinFileGenerater.VoiceEncodingFactorConverter.COLLECTION.ContainsKey(value) == false)
                    return 0;

                return NY7BinFileGenerater.VoiceEncodingFactorConverter.COLLECTION[value].Item3;
            }
        }
    }
}
