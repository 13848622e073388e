/*
 * Turns a voice-encoder project into a script file and, when a bin export is asked for, a compiled
 * bin, doing the work on a background task. Build first runs the subclass check and the tool
 * checks. It collects the sections that sentences use into Sections, encodes them, and calls the
 * subclass's GenerateQc to write the script at qcPath. With a bin export, a continuation then runs
 * the QCode compiler on that script and passes product details to BinFileManager. Failures reach
 * the caller as exceptions after the tasks finish, and cancellation is reported ahead of
 * everything else; the remaining helpers turn option enums into text and numbers for the scripts.
 */
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.Audio.Core;
using Quaneno.Tools.Nyasm;
using Quaneno.Tools.QCode;
using Quaneno.Core;
using Quaneno.VoiceEncoder.Core.Collection;
using Quaneno.VoiceEncoder.Core.Factory;
using Quaneno.Bin;
using Quaneno.Tools;
using Quaneno.Util;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;

namespace Quaneno.VoiceEncoder.Core
{
    /// <summary>
    /// Base for chip-specific generators: a subclass supplies GenerateQc and may override the
    /// minimum tool versions, status types and string helpers, while Build drives the fixed
    /// sequence around them.
    /// </summary>
    internal abstract class AbstractBinFileGenerater : IBinFileGenerater
    {
        #region GenerateSomething

        /// <summary>
        /// Writes the script for the project to qcFilePath; it runs on the build task after
        /// encoding and after any old file at that path has been deleted, and its result decides
        /// whether the compile step runs.
        /// </summary>
        protected abstract BuildResult GenerateQc(VoiceEncoderProject project, string qcFilePath, ExportTypes exportTypes, Action<ErrorEventArgs> warningMessage);

        #endregion
        #region function

        /// <summary>
        /// Win32 INI reader: copies the value of Key under Section in FilePath into retval, at most
        /// size characters, or def when the key is absent, and returns the number of characters
        /// copied.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        public static extern int GetPrivateProfileString(string Section, string Key, string def, StringBuilder retval, int size, string FilePath);

        #endregion
        #region minimal version

        /// <summary>
        /// Lowest QCode compiler version VerifyTool accepts; virtual so a subclass can demand
        /// another minimum.
        /// </summary>
        protected virtual ProductVersion QCodeMinVersion
        {
            get { return new ProductVersion("3", "21", "0", "00"); }
        }

        protected virtual ProductVersion NYASMMinVersion
        {
            get { return new ProductVersion("2", "00", "0", "00"); }
        }

        /// <summary>
        /// 写文件状态
        /// </summary>
        protected virtual BuildStatusTypes GenerateFileStatusType { get { return BuildStatusTypes.GenerateQc; } }

        /// <summary>
        /// 编译文件状态
        /// </summary>
        protected virtual BuildStatusTypes BuildFileStatusType { get { return BuildStatusTypes.BuildQc; } }

        #endregion
        #region main

        /// <summary>
        /// Sections referenced by at least one sentence step; Build fills it before the build task
        /// starts, so GenerateQc can read it, and it is null until Build runs.
        /// </summary>
        protected IList<Section> Sections { get; private set; }

        public void Build(VoiceEncoderProject project, string qcPath, CancellationTokenSource cancellationTokenSource, RelayProgressHandler handler, Action<ErrorEventArgs> warningMessage, ExportTypes exportTypes = ExportTypes.WithoutBinFile, bool download = false)
        {
            // The subclass hook runs first, so it can reject the project before any tool check or
            // file work.
            VerifyEdit(project);

            // Must be set before the progress properties are read, because their bands depend on
            // it.
            this.ExportTypes = exportTypes;

            if (exportTypes != ExportTypes.WithoutBinFile)
            {
                // Tool versions are checked only when the export goes beyond the script; a
                // script-only export skips them.
                VerifyTool(project, download);
            }

            Sections = SearchDownloadStep(project);

            var algorithm = ProjectFactory.GetEncodeGenerater(project.Info.Chip.Value);

            // Captured on the calling thread and copied onto the worker threads, so messages built
            // there use the caller's culture.
            CultureInfo parentThreadCulture = Thread.CurrentThread.CurrentCulture;

            BuildResult buildResult = null;

            var buildTask = new Task(() =>
            {
                Thread.CurrentThread.CurrentCulture = parentThreadCulture;
                Thread.CurrentThread.CurrentUICulture = parentThreadCulture;

                // Encoding reports into 0 to EncodeMaxProgressPercentage of the overall bar: 0–50
                // with a bin export, 0–83 without.
                algorithm.Encode(project, Sections.Cast<IGuiVoiceSection>().ToList(), cancellationTokenSource.Token, new RangeProgressHandler(handler, 0, EncodeMaxProgressPercentage));

                if (cancellationTokenSource.Token.IsCancellationRequested)
                {
                    buildResult = new BuildResult(MessageFactory.GetMaessage(ErrorCode.E0016));
                }

                // Script writing takes the next band: 50–60 with a bin export, 83–100 without,
                // leaving 60–100 for the compile step.
                var generateQc = new RangeProgressHandler(handler, EncodeMaxProgressPercentage, GenerateQcMaxProgressPercentage);

                generateQc.ProgressChange(0, OptionFactory.GetOptionText(project.Info.Chip.Value, GenerateFileStatusType));

                // The old script must be removable first; a false return skips GenerateQc and
                // stores the GenerateDefaultMessage text, which Build later throws.
                if (OptionFactory.SecurityDeleteFilePath(qcPath))
                {
                    buildResult = GenerateQc(project, qcPath, exportTypes, warningMessage);

                    generateQc.ProgressChange(100, OptionFactory.GetOptionText(project.Info.Chip.Value, GenerateFileStatusType));
                }
                else
                {
                    buildResult = new BuildResult(GenerateDefaultMessage(exportTypes)) { };

                    return;
                }
            }, cancellationTokenSource.Token);

            // For any export type other than WithBinFile, the task waited on is the build task
            // itself; with WithBinFile, the wait targets the compile continuation, so Build
            // returns only after the compile step ends.
            Task continueTask = buildTask;
            if (exportTypes == ExportTypes.WithBinFile)
            {
                // With OnlyOnRanToCompletion, a faulted or cancelled build task cancels this
                // continuation instead of running it, and waiting on it then throws.
                continueTask = buildTask.ContinueWith((task) =>
                {
                    // A failed script result stops the chain before the compiler runs; its message
                    // is thrown after the wait.
                    if (buildResult != null && !buildResult.Success)
                    {
                        return;
                    }

                    Thread.CurrentThread.CurrentCulture = parentThreadCulture;
                    Thread.CurrentThread.CurrentUICulture = parentThreadCulture;

                    // The compile result replaces the script result, so only the compile outcome
                    // is checked afterwards.
                    buildResult = QCodeBuildAction(project, qcPath, warningMessage, cancellationTokenSource.Token, new RangeProgressHandler(handler, GenerateQcMaxProgressPercentage, BuildQcMaxProgressPercentage));
                }, cancellationTokenSource.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
            }

            // The task was created unstarted, so nothing runs until this call, after the
            // continuation is attached.
            buildTask.Start();

            try
            {
                // Wait throws an AggregateException when a task is cancelled or faults. That
                // exception is swallowed, and the outcome is read from the token, the task faults
                // and buildResult below instead.
                continueTask.Wait();
            }
            catch { }

            // Cancellation is checked before faults and results, so a cancelled run reports E0016
            // even if a task also faulted.
            if (cancellationTokenSource.Token.IsCancellationRequested)
            {
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0016));
            }

            // When the build task faults, the continuation is only cancelled and holds no
            // exception, so the build task's fault is read first.
            var fault = buildTask.Exception ?? continueTask.Exception;
            if (fault != null)
            {
                // GetBaseException unwraps the AggregateException to the innermost error, whose
                // message becomes the thrown message.
                throw new Exception(fault.GetBaseException().Message, fault.GetBaseException());
            }

            // Reached only when no task faulted; a failed script or compile result becomes an
            // exception carrying its message.
            if (buildResult != null && !buildResult.Success)
            {
                throw new Exception(buildResult.Message);
            }
        }
        #endregion
        #region Section
        /// <summary>
        /// 判断Section那占用大小是否为空
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public virtual bool VerifySection(VoiceEncoderProject project)
        {
            // All returns true for an empty list, so a project whose sentences use no section
            // passes, while a single used section with RomSize 0 makes it fail.
            return SearchDownloadStep(project).All(section => section.RomSize != 0);
        }

        /// <summary>
        /// hook for job
        /// </summary>
        /// <param name="project"></param>
        protected virtual void VerifyEdit(VoiceEncoderProject project)
        {
        }
        #endregion
        #region QCodeBuild
        /// <summary>
        /// Compiles the script into a bin beside qcPath; when a handler is given it receives 100 on
        /// the way out, whether the step succeeds or fails.
        /// </summary>
        protected virtual BuildResult QCodeBuildAction(VoiceEncoderProject project, string qcPath, Action<ErrorEventArgs> warningMessage, CancellationToken cancellationToken, IProgressHandler handler)
        {
            try
            {
                if (handler != null)
                {
                    handler.ProgressChange(0, OptionFactory.GetOptionText(project.Info.Chip.Value, BuildFileStatusType));
                }

                // For example, out\song.qc becomes out\song with the bin extension.
                var file = Path.ChangeExtension(qcPath, EnumEx.GetFileTypeExtension(FileType.bin));

                if (OptionFactory.OnlyPackBinFile(project))
                {
                    // When only the packed bin is wanted, the output is out\song_Pack with the bin
                    // extension instead.
                    file = Path.Combine(Path.GetDirectoryName(qcPath), Path.GetFileNameWithoutExtension(qcPath) + "_Pack." + EnumEx.GetFileTypeExtension(FileType.bin));
                }

                // The old bin is deleted before compiling so that a file left from an earlier run
                // cannot satisfy the existence check below; with GlobalAssemblyInfo the tool name
                // passed is "Voice_Encoder 4.17".
                var result = OptionFactory.SecurityDeleteFilePath(file)
                                 ? QCodeBuild(project, qcPath, string.Format("{0} {1}", GlobalAssemblyInfo.Product, GlobalAssemblyInfo.MainVersion), warningMessage, cancellationToken, handler)
                                 : new BuildResult(MessageFactory.GetMaessage(ErrorCode.E000E));

                if (!result.Success)
                {
                    return result;
                }

                // A missing bin and a failed annex step both give E000E; the annex step is skipped
                // when the file does not exist.
                if (!File.Exists(file) || !AnnexationToolInformation(file))
                {
                    return new BuildResult(MessageFactory.GetMaessage(ErrorCode.E000E));
                }

                return File.Exists(file) ? result : new BuildResult(MessageFactory.GetMaessage(ErrorCode.E000E));
            }
            finally
            {
                if (handler != null)
                {
                    handler.ProgressChange(100, OptionFactory.GetOptionText(project.Info.Chip.Value, BuildFileStatusType));
                }
            }
        }

        /// <summary>
        /// 增补Bin工工具相关信息，供调试用
        /// </summary>
        /// <param name="binFilePath"></param>
        /// <returns></returns>
        private static bool AnnexationToolInformation(string binFilePath)
        {
            // GetEntryAssembly returns null when the process was started from unmanaged code, so
            // the calling assembly is used then.
            var actionAssembly = System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetCallingAssembly();

            var productName = (QuanenoProductNameAttribute)Attribute.GetCustomAttribute(actionAssembly, typeof(QuanenoProductNameAttribute));
            var version = (QuanenoProductVersionAttribute)Attribute.GetCustomAttribute(actionAssembly, typeof(QuanenoProductVersionAttribute));

            // Without both attributes the bin is left untouched and the step counts as a success.
            if (productName != null && version != null)
            {
                var tmpBinFile = TempFileManager.RequestTempFilePath(EnumEx.GetFileTypeExtension(FileType.bin));

                // The bin is moved to a temporary path so that the original path can receive
                // BinFileManager's output, labelled with the product name and build version.
                File.Move(binFilePath, tmpBinFile);

                return BinFileManager.AnnexationToolInformation(tmpBinFile, binFilePath, string.Format("{0} {1}", productName.ProductName, version.Version.BuildVersion));
            }

            return true;
        }

        /// <summary>
        /// Set by Build; the progress bands below read it.
        /// </summary>
        protected ExportTypes ExportTypes { get; private set; }

        /// <summary>
        /// Runs the QCode compiler on qcPath and blocks until it exits; any exception, or a
        /// compiler that ToolInfoManager does not know, gives E000E.
        /// </summary>
        protected virtual BuildResult QCodeBuild(VoiceEncoderProject project, string qcPath, string toolName, Action<ErrorEventArgs> warningMessage, CancellationToken cancellationToken, IProgressHandler handler)
        {
            try
            {
                IToolInfo variable;
                // Kept until the compiler reports OVER_ROM_SIZE, when the message handler replaces
                // it with an E0007 result.
                BuildResult buildResult = new BuildResult("");
                CultureInfo parentThreadCulture = Thread.CurrentThread.CurrentCulture;
                if (ToolInfoManager.TryGetInfo(ToolId.QCodeCompiler, out variable))
                {
                    var invokeParameter = new QCodeCompilerInvokeParameter(qcPath)
                    {
                        ToolName = toolName
                    };

                    EventHandler<NyasmConsoleProgress> progressEvent = (sender, e) =>
                        {
                            if (handler != null)
                            {
                                // Scaled to 99% of the band, so with integer progress a report of
                                // 100 becomes 99 and the 100 sent from QCodeBuildAction's finally
                                // block marks the end.
                                handler.ProgressChange(e.Progress * 99 / 100, OptionFactory.GetOptionText(project.Info.Chip.Value, BuildFileStatusType));
                            }
                        };
                    EventHandler<QCodeConsoleMessage> message = (sender, e) =>
                        {
                            // Applies the culture of the thread that started QCodeBuild before the
                            // localized message is built.
                            Thread.CurrentThread.CurrentCulture = parentThreadCulture;
                            Thread.CurrentThread.CurrentUICulture = parentThreadCulture;

                            if (e.MsgText == "OVER_ROM_SIZE")
                            {
                                buildResult = new BuildResult(MessageFactory.GetMaessage(ErrorCode.E0007));

                                if (handler != null)
                                {
                                    handler.ProgressChange(100, OptionFactory.GetOptionText(project.Info.Chip.Value, BuildFileStatusType));
                                }
                            }
                        };

                    invokeParameter.Message += message;
                    invokeParameter.ProgressChange += progressEvent;
                    
                    // Cancelling the token calls Kill on the compiler tool; the check after
                    // WaitForExit then reports E0016.
                    cancellationToken.Register(() =>
                    {
                        variable.Kill();
                    });

                    variable.Invoke(invokeParameter);

                    variable.WaitForExit();

                    invokeParameter.Message -= message;
                    invokeParameter.ProgressChange -= progressEvent;

                    // Cancellation outranks any OVER_ROM_SIZE result.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return new BuildResult(MessageFactory.GetMaessage(ErrorCode.E0016));
                    }

                    return buildResult;
                }

                return new BuildResult(MessageFactory.GetMaessage(ErrorCode.E000E));
            }
            catch
            {
                return new BuildResult(MessageFactory.GetMaessage(ErrorCode.E000E));
            }
            finally
            {
                // The .htm beside the script is removed whether the build succeeded, failed or
                // threw: out\song.qc gives out\song.htm.
                OptionFactory.SecurityDeleteFilePath(Path.ChangeExtension(qcPath, "htm"));
            }
        }

        protected virtual void VerifyTool(VoiceEncoderProject project, bool download = false)
        {
            IToolInfo toolInfo = null;

            if (download)
            {
                if (!ToolInfoManager.TryGetInfo(ToolId.Quaneno00TMP, out toolInfo))
                {
                    // Throws when the tool is missing, so toolInfo is set whenever the version
                    // check below runs.
                    ShowToolUpdateMessage(new Tuple<ToolId, ProductVersion>(ToolId.Quaneno00TMP, new ProductVersion("4", "70", "0", "00")));
                }

                // Compares against 4.70; an older version throws with the same message.
                if (toolInfo.Version.CompareTo(4, 70) < 0)
                {
                    ShowToolUpdateMessage(new Tuple<ToolId, ProductVersion>(ToolId.Quaneno00TMP, new ProductVersion("4", "70", "0", "00")));
                }
            }

            ShowToolUpdateMessage(new Tuple<ToolId, ProductVersion>(ToolId.QCodeCompiler, QCodeMinVersion));

            if (new[] { ToolId.QCodeCompiler, ToolId.QCode }.All(id => !ToolInfoManager.TryGetInfo(id, out toolInfo)) && !File.Exists(Path.Combine(toolInfo.InstallDir, "QCodeCompiler.exe")))
            {
                ShowToolUpdateMessage();
            }

            ShowToolUpdateMessage(new Tuple<ToolId, ProductVersion>(ToolId.NYASM, NYASMMinVersion));
        }

        protected void ShowToolUpdateMessage(params Tuple<ToolId, ProductVersion>[] minToolVersion)
        {
            if (!minToolVersion.Any() || minToolVersion.All(tuple => !ToolInfoManager.TryGetInfo(tuple.Item1, out var info) || info.Version.CompareTo(tuple.Item2, true) < 0))
            {
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0002, minToolVersion.Any() ? minToolVersion[0].Item1.GetDescription() : ToolId.QCodeCompiler.GetDescription(),
                    minToolVersion.Any() ? minToolVersion[0].Item2.MainVersion : QCodeMinVersion.MainVersion));
            }
        }

        /// <summary>
        /// 出現什麼溢位錯誤
        /// </summary>
        protected virtual ushort[] OverRomSizeMsgCode
        {
            get { return new ushort[] { 143, 145 }; }
        }
        #endregion
        #region EnumString
        /// <summary>
        /// Repeat count as script text; any value not listed gives "1".
        /// </summary>
        protected static string TimeString(TimeTypes type)
        {
            switch (type)
            {
                case TimeTypes.x1Time:
                    return "1";
                case TimeTypes.x2Times:
                    return "2";
                case TimeTypes.x3Times:
                    return "3";
                case TimeTypes.x4Times:
                    return "4";
                case TimeTypes.x5Times:
                    return "5";
                case TimeTypes.x6Times:
                    return "6";
                case TimeTypes.x7Times:
                    return "7";
                case TimeTypes.x8Times:
                    return "8";
                case TimeTypes.x9Times:
                    return "9";
                case TimeTypes.x10Times:
                    return "10";
                case TimeTypes.x11Times:
                    return "11";
                case TimeTypes.x12Times:
                    return "12";
                case TimeTypes.x13Times:
                    return "13";
                case TimeTypes.x14Times:
                    return "14";
                case TimeTypes.x15Times:
                    return "15";
                default:
                    return "1";
            }
        }

        /// <summary>
        /// Compression ratio as script text; PCM stays "PCM" and an unlisted value gives an empty
        /// string.
        /// </summary>
        protected virtual string FactorString(VoiceEncodingFactor type)
        {
            switch (type)
            {
                case VoiceEncodingFactor.PCM:
                    return "PCM";
                case VoiceEncodingFactor.Ratio12:
                    return "12";
                case VoiceEncodingFactor.Ratio11:
                    return "11";
                case VoiceEncodingFactor.Ratio10:
                    return "10";
                case VoiceEncodingFactor.Ratio9:
                    return "9";
                case VoiceEncodingFactor.Ratio8:
                    return "8";
                case VoiceEncodingFactor.Ratio7:
                    return "7";
                case VoiceEncodingFactor.Ratio6:
                    return "6";
                case VoiceEncodingFactor.Ratio5:
                    return "5";
                case VoiceEncodingFactor.Ratio4:
                    return "4";
                case VoiceEncodingFactor.Ratio3:
                    return "3";
                case VoiceEncodingFactor.Ratio2:
                    return "2";
                case VoiceEncodingFactor.Ratio1:
                    return "1";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gain text exists only for Push_Pull output; any other output type, or an unlisted
        /// percentage, gives an empty string.
        /// </summary>
        protected internal virtual string PpGainString(VoiceOutputTypes voiceOutputType, PercentageTypes type)
        {
            if (voiceOutputType == VoiceOutputTypes.Push_Pull)
            {
                switch (type)
                {
                    case PercentageTypes.Percentage50:
                        return "Gain = 50%";
                    case PercentageTypes.Percentage66:
                        return "Gain = 66%";
                    case PercentageTypes.Percentage83:
                        return "Gain = 83%";
                    case PercentageTypes.Percentage100:
                        return "Gain = 100%";
                    default:
                        return string.Empty;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// A fractional delay in seconds, with three decimals and a decimal point
        /// whatever the current culture: 1.5 gives " delay(1.500s)".
        /// </summary>
        protected static string FractionalDelay(double seconds)
        {
            return string.Format(CultureInfo.InvariantCulture, " delay({0:F3}s)", seconds);
        }
        #endregion
        #region NYPreset_EnumString

        /// <summary>
        /// Numeric counterpart of TimeString, with the same default of 1.
        /// </summary>
        protected static int TimeInteger(TimeTypes type)
        {
            switch (type)
            {
                case TimeTypes.x1Time:
                    return 1;
                case TimeTypes.x2Times:
                    return 2;
                case TimeTypes.x3Times:
                    return 3;
                case TimeTypes.x4Times:
                    return 4;
                case TimeTypes.x5Times:
                    return 5;
                case TimeTypes.x6Times:
                    return 6;
                case TimeTypes.x7Times:
                    return 7;
                case TimeTypes.x8Times:
                    return 8;
                case TimeTypes.x9Times:
                    return 9;
                case TimeTypes.x10Times:
                    return 10;
                case TimeTypes.x11Times:
                    return 11;
                case TimeTypes.x12Times:
                    return 12;
                case TimeTypes.x13Times:
                    return 13;
                case TimeTypes.x14Times:
                    return 14;
                case TimeTypes.x15Times:
                    return 15;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Keeps, in project.VoiceSection order, each section that at least one step of any
        /// sentence points to; a step whose Section.Value is null passes null to Equals, and a
        /// project with no sentences yields an empty list.
        /// </summary>
        protected IList<Section> SearchDownloadStep(VoiceEncoderProject project)
        {
            var sections = new List<Section>();

            foreach (var section in project.VoiceSection)
            {
                var hasContent = false;

                foreach (var sentence in project.Sentences)
                {
                    if (sentence.Any(step => section.Equals(step.Section.Value?.Itme)))
                    {
                        hasContent = true;
                    }

                    // Stops scanning sentences after the first match, since one reference is
                    // enough to keep the section.
                    if (hasContent)
                    {
                        break;
                    }
                }

                if (hasContent)
                {
                    sections.Add(new Section(section));
                }
            }

            return sections;
        }

        /// <summary>
        /// Bands of the overall bar: with a bin export, encode 0–50, script 50–60 and compile
        /// 60–100; without one, encode 0–83 and script 83–100.
        /// </summary>
        protected int EncodeMaxProgressPercentage { get { return ExportTypes != ExportTypes.WithoutBinFile ? 50 : 83; } }

        protected int GenerateQcMaxProgressPercentage { get { return ExportTypes != ExportTypes.WithoutBinFile ? 60 : 100; } }

        protected int BuildQcMaxProgressPercentage { get { return 100; } }

        protected int BuildAssemblyMaxProgressPercentage { get { return 100; } }

        /// <summary>
        /// Volume01 to Volume15 map to "1" to "15"; anything else gives an empty string.
        /// </summary>
        protected virtual string VolumeString(VolumeTypes type)
        {
            var description = new Dictionary<VolumeTypes, string>
                {
                {VolumeTypes.Volume01, "1"},
                {VolumeTypes.Volume02, "2"},
                {VolumeTypes.Volume03, "3"},
                {VolumeTypes.Volume04, "4"},
                {VolumeTypes.Volume05, "5"},
                {VolumeTypes.Volume06, "6"},
                {VolumeTypes.Volume07, "7"},
                {VolumeTypes.Volume08, "8"},
                {VolumeTypes.Volume09, "9"},
                {VolumeTypes.Volume10, "10"},
                {VolumeTypes.Volume11, "11"},
                {VolumeTypes.Volume12, "12"},
                {VolumeTypes.Volume13, "13"},
                {VolumeTypes.Volume14, "14"},
                {VolumeTypes.Volume15, "15"}
            };

            if (!description.ContainsKey(type))
            {
                return string.Empty;
            }

            return description[type];
        }

        protected virtual string VoiceOutputString(VoiceOutputTypes type)
        {
            var description = new Dictionary<VoiceOutputTypes, string>
                {
                    {VoiceOutputTypes.Push_Pull, "Push-Pull"},
                    {VoiceOutputTypes.PWM_DAC, "PWM+DAC"},
                    {VoiceOutputTypes.DAC, "DAC"},
                    {VoiceOutputTypes.PWM, "PWM"}
                };

            // Unlisted output types fall back to the DAC text.
            return description[description.ContainsKey(type) ? type : VoiceOutputTypes.DAC];
        }

        protected string HighClockFrequencyString(OscillatorClockType type)
        {
            var description = new Dictionary<OscillatorClockType, string>
                {
                    {OscillatorClockType.M48, "48MHz"},
                    {OscillatorClockType.M40, "40MHz"},
                    {OscillatorClockType.M32, "32MHz"},
                    {OscillatorClockType.M24, "24MHz"},
                    {OscillatorClockType.M16, "16MHz"},
                    {OscillatorClockType.M12, "12MHz"}
                };
            // Unlisted clocks fall back to "32MHz".
            return description[description.ContainsKey(type) ? type : OscillatorClockType.M32];
        }

        protected string SpeakerString(SpeakerType type)
        {
            var description = new Dictionary<SpeakerType, string>
                {
                    {SpeakerType.Ohm4, "4ohm"},
                    {SpeakerType.Ohm8, "8ohm"},
                    {SpeakerType.Ohm16, "16ohm"}
                };
            // Unlisted speaker types fall back to "8ohm".
            return description[description.ContainsKey(type) ? type : SpeakerType.Ohm8];
        }

        /// <summary>
        /// Only M32, M24, M16 and M12 are listed, so M48, M40 and any other value give 32000.
        /// </summary>
        protected int HighClockFrequencyInteger(OscillatorClockType type)
        {
            var description = new Dictionary<OscillatorClockType, int>
                {
                    {OscillatorClockType.M32, 32000},
                    {OscillatorClockType.M24, 24000},
                    {OscillatorClockType.M16, 16000},
                    {OscillatorClockType.M12, 12000}
                };
            return description[description.ContainsKey(type) ? type : OscillatorClockType.M32];
        }

        /// <summary>
        /// <paramref name="oldQCode"/> 如果是false 是取用新的QCode語法
        /// </summary>
        /// <param name="type"></param>
        /// <param name="oldQCode"></param>
        /// <returns></returns>
        protected string LVRString(OscillatorClockType type, bool oldQCode)
        {
            // Voltage text per clock for the old or the new syntax; an unlisted clock uses the M32
            // entry, so M48 gives "3.0V" with oldQCode and "2.8V" without.
            var description = new Dictionary<OscillatorClockType, string>();
            if (oldQCode)
            {
                description.Add(OscillatorClockType.M32, "3.0V");
                description.Add(OscillatorClockType.M24, "2.7V");
                description.Add(OscillatorClockType.M16, "2.2V");
                description.Add(OscillatorClockType.M12, "2.2V");
            }
            else
            {
                description.Add(OscillatorClockType.M32, "2.8V");
                description.Add(OscillatorClockType.M24, "2.4V");
                description.Add(OscillatorClockType.M16, "2.0V");
                description.Add(OscillatorClockType.M12, "1.8V");
            }
            return description[description.ContainsKey(type) ? type : OscillatorClockType.M32];
        }

        protected virtual string ChannelModeString(ChModeTypes type)
        {
            var description = new Dictionary<ChModeTypes, string>
                {
                    {ChModeTypes.ChMode2, "2"},
                    {ChModeTypes.ChMode4, "4"},
                    {ChModeTypes.ChMode6, "6"},
                    {ChModeTypes.ChMode8, "8"}
                };

            // Unlisted modes fall back to "2".
            return description[description.ContainsKey(type) ? type : ChModeTypes.ChMode2];
        }

        protected virtual string PWMString(PWMTypes type)
        {
            var description = new Dictionary<PWMTypes, string>
                {
                    {PWMTypes.Normal, "Normal"},
                    {PWMTypes.Large, "Large"},
                    {PWMTypes.Ultra, "Ultra"}
                };

            // Unlisted PWM types fall back to "Normal".
            return description[description.ContainsKey(type) ? type : PWMTypes.Normal];
        }

        protected virtual string InterpolationString(InterpolationType type)
        {
            var description = new Dictionary<InterpolationType, string>
                {
                    {InterpolationType.Four, "4"},
                    {InterpolationType.Eight, "8"},
                    {InterpolationType.Sixteen, "16"},
                    {InterpolationType.ThirtyTwo, "32"}
                };

            // Unlisted interpolation types fall back to "4".
            return description[description.ContainsKey(type) ? type : InterpolationType.Four];
        }

        protected string GenerateDefaultMessage(ExportTypes exportTypes)
        {
            // Used when the old script file cannot be deleted. Without a bin export it reports
            // E0012 (generate file failed), otherwise E0007.
            return MessageFactory.GetMaessage(exportTypes == ExportTypes.WithoutBinFile ? ErrorCode.E0012 : ErrorCode.E0007);
        }
        #endregion
    }
}
