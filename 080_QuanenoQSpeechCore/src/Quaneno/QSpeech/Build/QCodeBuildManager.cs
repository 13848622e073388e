/*
 * Runs one firmware build from a compiled project path: it checks that the required compiler tools
 * are installed and new enough, then, for IxbeZo chips only, encodes each voice section into a
 * file next to the project. It then runs the external compiler, optionally swaps extra chunks into
 * the resulting .bin, and checks ROM usage against limits. Finally it writes product name and
 * version information into the .bin. Every stage reports through one relay handler whose range is
 * split between encoding and compiling. Cancellation is checked between stages and raised as an
 * E0059 exception.
 */
using Quaneno.Audio.Encode;
using Quaneno.Bin;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Tools;
using Quaneno.Tools.Nyasm;
using Quaneno.Tools.QCode;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Version = Quaneno.Core.Version;
using ChipSeries = Quaneno.QSpeech.Core.ChipSeries;

namespace Quaneno.QSpeech.Build
{
    /// <summary>
    /// Drives one firmware build: checks tool versions, encodes IxbeZo voice sections, runs the
    /// external compiler, checks ROM usage, then stamps product information into the .bin.
    /// </summary>
    public class QCodeBuildManager
    {
        /// <summary>
        /// Receives every progress report of the build, from 0 at the start of Build to 100 in its
        /// finally block, with this manager as the sender.
        /// </summary>
        public EventHandler<ProgressChangedEventArgs> ProgressChanged;
        
        /// <summary>
        /// Forwards each progress value and state to ProgressChanged. Build wraps it in range
        /// handlers so that each phase maps its own 0–100 onto a slice of the total.
        /// </summary>
        protected RelayProgressHandler TotalProgress { get; }

        public QCodeBuildManager()
        {
            // The lambda reads ProgressChanged on every report, so subscribers added after
            // construction still receive events.
            TotalProgress = new RelayProgressHandler(
                (progress, state) =>
                {
                    ProgressChanged?.Invoke(
                        this,
                        new ProgressChangedEventArgs(progress, state));
                });
        }

        /// <summary>
        /// Fails by throwing an Exception with a message code. It may leave buildResult null on
        /// failure. The .bin and .rom outputs are found by changing the extension of qcPath, and
        /// encoded voice files are written to the folder qcPath is in. A maxProgramSize below 1
        /// means the program ROM is only bounded by the tool's own figures.
        /// </summary>
        public void Build(
            string qcPath,
            QSpeechProject project,
            string toolName,
            int maxProgramSize,
            out BuildResult buildResult,
            List<IExternalRiffSerializable> externChunks = null,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            TotalProgress.ProgressChange(0);
            // A null QSE minimum marks the IxbeZo path: it skips the QSE check and later selects
            // the QSE3 (QCode) build, while other series use the Factory (nyasm) build.
            Version NY5_BUILD_MIN_VERSION = project.Chip.ICSeries == ChipSeries.IxbeZo
                    ? null
                    : new Version(3, 11, 0, 0);
            // The IxbeZo series needs a newer QCode tool than the other series; the chip checks
            // below can raise this minimum further.
            Version QCODE_BUILD_MIN_VERSION = project.Chip.ICSeries == ChipSeries.IxbeZo
                    ? new Version(2, 31, 0, 0)
                    : new Version(2, 16, 0, 0);
            // The three chip lists share no members, so at most one override applies; chips in
            // none of them keep the series default.
            if (new[] { ICBody.NY5Q026A, ICBody.NY5Q046A, ICBody.NY5Q080A, ICBody.NY5Q160A }.Any(body => body == project.Chip.Value))
            {
                QCODE_BUILD_MIN_VERSION = new Version(2, 33, 0, 0);
            }
            if (new[] { ICBody.NY5Q061A, ICBody.NY5Q093A, ICBody.NY5Q173A }.Any(body => body == project.Chip.Value))
            {
                QCODE_BUILD_MIN_VERSION = new Version(2, 35, 0, 0);
            }
            if (new[] { ICBody.NY5Q019A, ICBody.NY5Q039A, ICBody.NY5Q079A, ICBody.NY5Q159A }.Any(body => body == project.Chip.Value))
            {
                QCODE_BUILD_MIN_VERSION = new Version(2, 50, 0, 0);
            }

            // Set first so the out parameter is assigned even when an early exception is thrown.
            buildResult = null;
            // The finally block reports 100% whether the build succeeds, fails or is cancelled.
            try
            {
                // An empty tool name fails with E0031, the same code used for later build
                // failures.
                if (string.IsNullOrEmpty(toolName))
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0031));
                }
                //コンパイラオプションのバージョンチェック
                IToolInfo toolInfo = null;
                // Both branches above give a non-null minimum, so the QCode tool lookup always
                // runs and fills toolInfo.
                if (QCODE_BUILD_MIN_VERSION != null)
                {
                    bool hs = true;
                    if (!ToolInfoManager.TryGetInfo(ToolId.QCode, out toolInfo))
                    {
                        hs = false;
                    }
                    else
                    {
                        //バージョンだけでは判定できないため特定IC関連ファイルが存在するかチェックするように変更
                        string icFilePath = Path.Combine(toolInfo.InstallDir, "support-ic.db");
                        // When the tool ships support-ic.db, support depends only on whether that
                        // file lists the chip's mask id, compared by description text. The version
                        // minimum is applied only when the file is absent.
                        if (File.Exists(icFilePath))
                        {
                            NyasmSupportIcFile snfile = new NyasmSupportIcFile();
                            // The whole file is read into memory before parsing. A failed Load
                            // counts as the chip not being supported.
                            bool bok = snfile.Load(new BinaryReader(new MemoryStream(File.ReadAllBytes(icFilePath))));
                            if (!bok || snfile.SupportSituation.All(situation => situation.MaskId.GetDescription() != project.Chip.Value.GetDescription()))
                            {
                                hs = false;
                            }
                        }
                        else if (toolInfo.Version.CompareTo(QCODE_BUILD_MIN_VERSION.Major, QCODE_BUILD_MIN_VERSION.Minor) < 0)
                        {
                            hs = false;
                        }
                    }
                    if (!hs)
                    {
                        // The minimum is shown as major and two-digit minor, so 2 and 50 give
                        // "2.50".
                        throw new Exception(MessageFactory.GetMessage(ErrorCode.E0028, ToolId.QCode.GetDescription(), string.Format("{0:D}.{1:D2}", QCODE_BUILD_MIN_VERSION.Major, QCODE_BUILD_MIN_VERSION.Minor)));
                    }
                }
                //音声呼び出しコマンドのバージョンチェック
                if (NY5_BUILD_MIN_VERSION != null)
                {
                    // On success this replaces toolInfo with the QSE tool, so for non-IxbeZo chips
                    // the compiler invoked later is the QSE tool rather than the QCode tool found
                    // above.
                    if (!ToolInfoManager.TryGetInfo(ToolId.QSE, out toolInfo) || toolInfo.Version.CompareTo(NY5_BUILD_MIN_VERSION.Major, NY5_BUILD_MIN_VERSION.Minor) < 0)
                    {
                        throw new Exception(MessageFactory.GetMessage(ErrorCode.E0028, ToolId.QSE.GetDescription(), string.Format("{0:D}.{1:D2}", NY5_BUILD_MIN_VERSION.Major, NY5_BUILD_MIN_VERSION.Minor)));
                    }
                }

                if (project.Chip.ICSeries == ChipSeries.IxbeZo)
                {
                    // IxbeZo encoding fills 1–60% of the total, shared evenly across sections;
                    // compilation then covers the rest up to 99%.
                    MultiTaskProgressProvider progresses = new MultiTaskProgressProvider(
                            project.VoiceSection.Items.Count,
                            new RangeProgressHandler(TotalProgress, 1, 60));

                    //リソースを使用する出力信号を調べる
                    Dictionary<NY3Section, List<byte>> qioSourceMap = new Dictionary<NY3Section, List<byte>>();
                    {
                        // A pin's position in this list, 0 to 19, is the source index recorded for
                        // it; PIN17, for example, becomes index 4.
                        List<PinType> PIN_INDEX_COLLECTION = new List<PinType>()
                        {
                            PinType.PIN09,PinType.PIN10, PinType.PIN11, PinType.PIN12
                            , PinType.PIN17, PinType.PIN18, PinType.PIN19, PinType.PIN20
                            , PinType.PIN25, PinType.PIN26, PinType.PIN27, PinType.PIN28
                            , PinType.PIN33, PinType.PIN34, PinType.PIN35, PinType.PIN36
                            , PinType.PIN37, PinType.PIN38, PinType.PIN39, PinType.PIN40
                        };
                        // Builds, for each voice section, the list of source indexes from steps in
                        // enabled sentences on both pages whose enabled output signal on one of
                        // the listed pins has a value that project.QIO_SIGNAL() contains.
                        foreach (var stepTables in new[] { project.Sentences.Items, project.Sentences_Page2.Items })
                        {
                            foreach (var step in stepTables.Where(steps => steps.Value.Enabled))
                            {
                                foreach (NY3Step stepTable in step.Value)
                                {
                                    // A missing section, or one that is not a voice section,
                                    // compares unequal to Voice and is skipped.
                                    if (stepTable.Section?.Value?.SectionType != SectionType.Voice)
                                    {
                                        continue;
                                    }
                                    foreach (var outputSignal in stepTable.OutputSignal.Where(outputSignal => outputSignal.Value.Enabled && project.QIO_SIGNAL().Any(qio => qio == outputSignal.Value.Value && PIN_INDEX_COLLECTION.Contains(outputSignal.Key))))
                                    {
                                        // A section gets an entry only when at least one matching
                                        // signal exists, so every list in the map holds at least
                                        // one index.
                                        if (!qioSourceMap.ContainsKey(stepTable.Section.Value))
                                        {
                                            qioSourceMap.Add(stepTable.Section.Value, new List<byte>());
                                        }
                                        // Each index is stored once per section, however many
                                        // steps or sentences use that pin.
                                        if (!qioSourceMap[stepTable.Section.Value].Contains((byte)PIN_INDEX_COLLECTION.IndexOf(outputSignal.Key)))
                                        {
                                            qioSourceMap[stepTable.Section.Value].Add((byte)PIN_INDEX_COLLECTION.IndexOf(outputSignal.Key));
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Sections are encoded one after another, each reporting into its own equal
                    // slice of the encoding range.
                    foreach (NY3Section section in project.VoiceSection.Items)
                    {
                        IProgressHandler wrapper = progresses.CreateWrapperHandlerForTask();
                        // The output file is named L_SPH_ followed by the section index, with the
                        // NY5_Pdt extension, so section 3 writes L_SPH_3 in qcPath's folder.
                        OutputStreamProvider provider = new OutputStreamProvider(Path.Combine(Path.GetDirectoryName(qcPath), IOUtils.CombineExtension(string.Format("L_SPH_{0}", section.Index), FileType.NY5_Pdt)));

                        bool useQioPin = qioSourceMap.ContainsKey(section);
                        bool qioFlash = qioSourceMap.ContainsKey(section);
                        List<int> disableQioSourceIndexList = new List<int>();
                        List<int> enableQioSourceIndexList = new List<int>();
                        // With recorded indexes [1, 3], the disable list becomes [0, 1, 2, 3]
                        // (every index up to the highest) and the enable list becomes [0, 2] (the
                        // indexes in that range that were not recorded).
                        if (useQioPin)
                        {
                            for (int i = 0; i <= qioSourceMap[section].DefaultIfEmpty().Max(); i++)
                            {
                                disableQioSourceIndexList.Add(i);
                            }
                            for (byte sourceIndex = 0; sourceIndex <= qioSourceMap[section].DefaultIfEmpty().Max(); sourceIndex++)
                            {
                                if (!qioSourceMap[section].Contains(sourceIndex))
                                {
                                    enableQioSourceIndexList.Add(sourceIndex);
                                }
                            }
                            disableQioSourceIndexList.Sort();
                            enableQioSourceIndexList.Sort();
                        }

                        //音声データの読み込み
                        var rawAudio = EncodeFactory.AudioSourceSearch(section.Path.Value);
                        // When the audio source search returns null, the encoder is configured
                        // from the section's path string instead; every other setting is the same
                        // in both branches.
                        AbstractIxbeZoEncodingConfigure configure = rawAudio != null
                            ? new IxbeZoEncodingConfigure(
                                rawAudio,
                                section.Factor.Value,
                                false,
                                false,
                                NoiseFilterEqOptimizerType.Sensinst,
                                true,
                                provider,
                                cancellationToken,
                                new Audio.Encode.QioConfigure(useQioPin, disableQioSourceIndexList, enableQioSourceIndexList, qioFlash))
                            : new IxbeZoEncodingConfigure(
                                section.Path.Value,
                                section.Factor.Value,
                                false,
                                false,
                                NoiseFilterEqOptimizerType.Sensinst,
                                true,
                                provider,
                                cancellationToken,
                                new Audio.Encode.QioConfigure(useQioPin, disableQioSourceIndexList, enableQioSourceIndexList, qioFlash));
                        // Percentages from the encoder go to this section's wrapper, which scales
                        // them into the shared encoding range.
                        configure.ProgressChange += (sender, e) =>
                        {
                            wrapper.ProgressChange(e.ProgressPercentage);
                        };

                        // The as cast yields null for any other result type, which is handled like
                        // a failed encode.
                        Audio.Encode.EncodingResult result = VoiceEncodeManager.Encode(configure)
                            as Audio.Encode.EncodingResult;
                        // A failed encode leaves the section unchanged and does not stop the loop;
                        // only cancellation ends it early.
                        if (result != null && result.Code == Audio.Encode.EncodingResultCode.Success)
                        {
                            // The section's data is replaced by two zero-filled arrays of
                            // result.SizeInWord bytes each, keeping its source data, audio type
                            // and sample rate, so the ROM size recalculation that follows sees the
                            // encoded length.
                            section.ModifySectionData(
                                section.SourceData,
                                new byte[result.SizeInWord],
                                new byte[result.SizeInWord],
                                section.AudionType,
                                section.SampleRate,
                                0);
                            project.CalculateVoiceRomSize(section);
                        }
                        // Checked after each section, so cancellation takes effect between encodes
                        // rather than mid-loop.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new Exception(MessageFactory.GetMessage(ErrorCode.E0059));
                        }
                    }
                }

                // Non-IxbeZo builds have no encoding phase, so the compiler's progress covers
                // 1–99%.
                RangeProgressHandler rangeProgressHandler = new RangeProgressHandler(
                    TotalProgress,
                    project.Chip.ICSeries == ChipSeries.IxbeZo ? 60 : 1,
                    99);
                // Kills whatever tool toolInfo refers to when cancellation is requested. If the
                // token is already cancelled, .NET runs this callback at once, before the tool is
                // started.
                cancellationToken.Register(() =>
                {
                    toolInfo?.Kill();
                });
                // Exactly one of these becomes non-null, and that choice later decides where the
                // ROM sizes are read from.
                QCodeCompilerInvokeParameter qcodeParam = null;
                NyasmInvokeParameter nyasmParam = null;
                // IxbeZo chips, whose QSE minimum is null, take this nyasm invocation on the QCode
                // tool found above. All other series reach the else branch with the QSE tool.
                if (NY5_BUILD_MIN_VERSION == null)
                {
                    //Factory世代のビルド方法
                    nyasmParam = new NyasmInvokeParameter(
                        qcPath,
                        project.Info.Client.Value,
                        "Q-Speech 4.31")
                    {
                        ShowDialog = false,
                        GenerateHtml = false
                    };
                    // Compiler progress is mapped into the range chosen above: 60–99 for IxbeZo,
                    // otherwise 1–99.
                    nyasmParam.ProgressChange += (sender, progress) =>
                    {
                        rangeProgressHandler?.ProgressChange(progress.Progress, progress.UserState);
                    };

                    toolInfo.Invoke(nyasmParam);
                }
                else
                {
                    //QSE3世代以降のビルド方法
                    qcodeParam = new QCodeCompilerInvokeParameter(
                        qcPath)
                    {
                        ToolName = toolName
                    };
                    qcodeParam.ProgressChange += (sender, progress) =>
                    {
                        rangeProgressHandler.ProgressChange(progress.Progress, progress.UserState);
                    };

                    toolInfo.Invoke(qcodeParam);
                }
                // Blocks until the external tool exits, so the output files checked below are
                // complete.
                toolInfo.WaitForExit();
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0059));
                }

                // The compiler's .bin is expected at qcPath with its extension changed.
                string binFilePath = Path.ChangeExtension(qcPath, FileType.Bin.GetFileTypeExtension());
                // Chunks are swapped in only when the .bin exists, at least one chunk was passed
                // and the .bin reads successfully; otherwise the file is left as the compiler
                // wrote it.
                if (File.Exists(binFilePath) && externChunks != null && externChunks.Count > 0 && BinFileManager.Read(binFilePath).IsReadOk)
                {
                    string tempBinFilePath = TempFileManager.RequestTempFilePath(FileType.Bin.GetFileTypeExtension());
                    // The compiler output is moved aside so that ExternalChunkChange can write the
                    // new file at the original path from the temporary copy.
                    File.Move(binFilePath, tempBinFilePath);
                    BinFileManager.ExternalChunkChange(tempBinFilePath, binFilePath, externChunks);
                    try
                    {
                        // Failing to delete the temporary copy does not fail the build; an
                        // exception from ExternalChunkChange itself does propagate.
                        if (File.Exists(tempBinFilePath))
                        {
                            File.Delete(tempBinFilePath);
                        }
                    }
                    catch
                    {
                        //気にしない
                    }
                }

                if (cancellationToken.IsCancellationRequested)
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0059));
                }

                //ビルド結果の取得
                if (qcodeParam != null && qcodeParam.ProgramRomSizeInWord != -1)
                {
                    GetUsedROMSize(qcodeParam, maxProgramSize, out buildResult);
                }
                if (nyasmParam != null)
                {
                    // The nyasm build reports sizes in a .rom text file beside qcPath.
                    GetUsedROMSize(Path.ChangeExtension(qcPath, "rom"), maxProgramSize, out buildResult);
                }
                if (buildResult == null)
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0031));
                }

                if (cancellationToken.IsCancellationRequested)
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0059));
                }
                // Checked because the compiler may have produced sizes without producing a .bin.
                if (!File.Exists(binFilePath))
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0031));
                }

                if (cancellationToken.IsCancellationRequested)
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0059));
                }

                //付属情報変換
                if (!AnnexationToolInformation(binFilePath))
                {
                    // A false return from the stamping step is reported as a general build
                    // failure.
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0031));
                }

                if (cancellationToken.IsCancellationRequested)
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0059));
                }

                // Stamping moves the .bin away and writes a new one, so its presence is checked
                // again.
                if (!File.Exists(binFilePath))
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0031));
                }

                if (cancellationToken.IsCancellationRequested)
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0059));
                }
            }
            finally
            {
                // Runs even after an exception, so listeners always see the build end at 100.
                TotalProgress.ProgressChange(100);
            }
        }

        /// <summary>
        /// Writes the product name and build version of the running application into the .bin. It
        /// returns true without touching the file when either attribute is missing.
        /// </summary>
        private static bool AnnexationToolInformation(string binFilePath)
        {
            // GetEntryAssembly can return null when the process was not started from a managed
            // executable, so the calling assembly is used then.
            var entryAssembly = System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetCallingAssembly();
            QuanenoProductNameAttribute productNameAttr = (QuanenoProductNameAttribute)Attribute.GetCustomAttribute(entryAssembly, typeof(QuanenoProductNameAttribute));
            QuanenoProductVersionAttribute productVersionAttr = (QuanenoProductVersionAttribute)Attribute.GetCustomAttribute(entryAssembly, typeof(QuanenoProductVersionAttribute));
            if (productNameAttr != null && productVersionAttr != null)
            {
                string tempDirPath = TempFileManager.CreateTempDirectory();
                try
                {
                    string binTempPath = TempFileManager.RequestDirectoryTempFilePath(tempDirPath, FileType.Bin.GetFileTypeExtension());
                    // The original is moved into a private temporary folder, and the stamped copy
                    // is written back to binFilePath from it.
                    File.Move(binFilePath, binTempPath);
                    // The name and version are joined with one space into a single string.
                    return BinFileManager.AnnexationToolInformation(
                            binTempPath,
                            binFilePath,
                            new[] { productNameAttr.ProductName + " " + productVersionAttr.Version.BuildVersion });
                }
                finally
                {
                    // The temporary folder and the moved original are removed whether stamping
                    // succeeds or throws. If stamping fails before writing, no .bin remains at
                    // binFilePath, which Build reports as E0031.
                    IOUtils.SafeDeleteDirectory(tempDirPath);
                }
            }
            return true;
        }

        /// <summary>
        /// Takes sizes in words from the QCode invoke parameter and throws E0060 or E0061 when a
        /// limit is exceeded. Because result is assigned before the checks and out aliases the
        /// caller's variable, Build's buildResult already holds these sizes when either exception
        /// is thrown.
        /// </summary>
        private static void GetUsedROMSize(
            QCodeCompilerInvokeParameter config,
            int maxProgramSize,
            out BuildResult result)
        {
            result = new BuildResult()
            {
                UsedProgramROMSize = config.ProgramRomSizeInWord,
                UsedROMSize = (config.ProgramRomSizeInWord + config.DataRomSizeInWord),
                UsedDataROMSize = config.DataRomSizeInWord
            };

            int maxRomSize = config.MaxRomSizeInWord;
            // With no program limit given, the limit equals the used program size, so the program
            // check below cannot fail.
            if (maxProgramSize < 1)
            {
                maxProgramSize = config.ProgramRomSizeInWord;
            }

            // Sizes are shown in hex with an H suffix, and usage as a percentage to two places: a
            // used size of 0x5000 against 0x4000 gives "4000H", "5000H" and "125.00".
            if (result.UsedROMSize > maxRomSize)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0060, string.Format("{0:X}H", maxRomSize), string.Format("{0:X}H", result.UsedROMSize), string.Format("{0:0.00}", Math.Round((double)result.UsedROMSize / (double)maxRomSize * 100, 2))));
            }
            if (result.UsedProgramROMSize > maxProgramSize)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0061, string.Format("{0:X}H", maxProgramSize), string.Format("{0:X}H", result.UsedProgramROMSize), string.Format("{0:0.00}", Math.Round((double)result.UsedProgramROMSize / (double)maxProgramSize * 100, 2))));
            }
        }

        /// <summary>
        /// Reads sizes from the text .rom file written by the nyasm build. Any failure while
        /// reading or parsing, including a missing file, is rethrown as E0031.
        /// </summary>
        private static void GetUsedROMSize(
            string nyasmRomFile,
            int maxProgramSize,
            out BuildResult result)
        {
            // Stays 0 when the file has no MaxData line under [ROM], so any nonzero total then
            // fails the limit check.
            int maxRomSize = 0;
            try
            {
                if (!File.Exists(nyasmRomFile))
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0031));
                }

                string[] resultFile = File.ReadAllLines(nyasmRomFile);
                // Slot 0 holds the ROM maximum, slot 1 the [PROM] total and slot 2 the [DROM]
                // total.
                int[] usedROM = new int[3];

                // Lines before any section header count as the [ROM] block.
                int block = 0;

                foreach (var line in resultFile)
                {
                    // Header lines switch the current block; they match neither pattern below.
                    if (line == "[ROM]") { block = 0; }
                    if (line == "[PROM]") { block = 1; }
                    if (line == "[DROM]") { block = 2; }

                    // Only upper-case hex digits after 0x match. A later match in the same block
                    // overwrites an earlier one.
                    Regex reg = new Regex(@"^Total=(0x[\dA-F]+)$");
                    Match matcher = reg.Match(line);

                    if ((block == 1 || block == 2) && matcher.Success)
                    {
                        int value;
                        // Values that fail to parse leave the slot unchanged.
                        if (StringUtils.TryParseInteger(matcher.Groups[1].Value, out value, 1024))
                        {
                            usedROM[block] = value;
                        }
                    }

                    reg = new Regex(@"^MaxData=(0x[\dA-F]+)$");
                    matcher = reg.Match(line);

                    // MaxData is taken only from the [ROM] block.
                    if (block == 0 && matcher.Success)
                    {
                        int value;
                        if (StringUtils.TryParseInteger(matcher.Groups[1].Value, out value, 1024))
                        {
                            usedROM[block] = value;
                        }
                    }
                }

                // A file with none of the three values counts as unreadable.
                if (usedROM.All(romSize => romSize == 0))
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0031));
                }

                // The [DROM] total is taken as the whole ROM usage, and data usage is that total
                // minus the [PROM] total; values read as 0x1000 and 0x3000 give 0x2000 of data.
                result = new BuildResult()
                {
                    UsedProgramROMSize = usedROM[1],
                    UsedROMSize = usedROM[2],
                    UsedDataROMSize = usedROM[2] - usedROM[1]
                };

                maxRomSize = usedROM[0];
                // With no program limit given, the program check below cannot fail.
                if (maxProgramSize < 1)
                {
                    maxProgramSize = usedROM[1];
                }
            }
            catch
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0031));
            }

            // These checks sit outside the try, so their E0060 and E0061 messages reach the caller
            // unchanged rather than being replaced by E0031.
            if (result.UsedROMSize > maxRomSize)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0060, string.Format("{0:X}H", maxRomSize), string.Format("{0:X}H", result.UsedROMSize), string.Format("{0:0.00}", Math.Round((double)result.UsedROMSize / (double)maxRomSize * 100, 2))));
            }
            if (result.UsedProgramROMSize > maxProgramSize)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0061, string.Format("{0:X}H", maxProgramSize), string.Format("{0:X}H", result.UsedProgramROMSize), string.Format("{0:0.00}", Math.Round((double)result.UsedProgramROMSize / (double)maxProgramSize * 100, 2))));
            }
        }

        /// <summary>
        /// Gives the encoder a stream for one fixed output path chosen at construction.
        /// </summary>
        internal class OutputStreamProvider : IOutputStreamProvider
        {
            private readonly string _filePath;

            public OutputStreamProvider(string filePath)
            {
                _filePath = filePath;
            }

            /// <summary>
            /// The fileName argument is not used; every call opens the same path. The caller owns
            /// the returned stream and must dispose it.
            /// </summary>
            public Stream Open(string fileName)
            {
                // The folder is created first so that opening cannot fail on a missing directory.
                if (!Directory.Exists(Path.GetDirectoryName(_filePath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
                }

                Stream stream;
                // FileMode.Create truncates an existing file. An IOException, such as the file
                // being held open elsewhere, is retried up to 100 times.
                for (var i = 0; i < 100; i++)
                {
                    try
                    {
                        stream = new FileStream(
                            _filePath,
                            FileMode.Create,
                            FileAccess.ReadWrite);
                        return stream;
                    }
                    catch (IOException)
                    {
                        // A 100 ms pause between attempts makes the retries wait about ten seconds
                        // in all.
                        Thread.Sleep(100);
                        continue;
                    }
                }

                // A last attempt outside the loop lets its exception reach the caller instead of
                // being swallowed.
                return new FileStream(
                            _filePath,
                            FileMode.Create,
                            FileAccess.ReadWrite);
            }
        }
    }
}
