/*
 * Provides the shared base for generators that turn an SpiEncoderProject into a Qcode file and
 * binary output. Derived classes implement building, tool checks and cleanup. This base supplies
 * the demo Qcode entry point, progress relaying, ROM-size and tool-version checks, record strings
 * built from project data, an in-memory output sink, and static tables that map option enums to
 * the text used in generated files. GenerateDemoQc calls the derived VerifyTool and GenerateQc in
 * that order. Initialization must run before TotalProgress is read, because the property stays
 * null until then.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Quaneno.Bin;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.Tools;
using Quaneno.Util;
using Quaneno.Bin.Core.Options;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// Derived classes supply the abstract build, Qcode generation, tool verification and cleanup
    /// steps, and the protected members here are helpers they share.
    /// </summary>
    public abstract class AbstractBinFileGenerater : IBinFileGenerate
    {
        internal abstract IEVBuilder EVBuilder { get; }

        public abstract BuildProjectResult Build(String path, SpiEncoderProject project, BuildProjectConfigure configure);

        public abstract void QCodeBuild(SpiEncoderProject project, String qcFilePath, String spiProjectPath, String spiBinFilePath, String toolName, CancellationToken cancellationToken);

        protected abstract bool GenerateQc(SpiEncoderProject project, String qcFilePath, String spiProjectPath);

        public abstract event EventHandler<System.ComponentModel.ProgressChangedEventArgs> ProgressChanged;

        protected abstract void VerifyTool(SpiEncoderProject project, Boolean download);

        protected abstract void ClerSectionRomSize(SpiEncoderProject project);

        protected abstract void ClerOutputFile(String binPath, String spiPath, String htmPath, String encryptionBinPath);

        /// <summary>
        /// Returns two project-file paths beside path, named after its file name with a trailing
        /// "_SPI" removed, followed by any extra paths. For "C:\p\Demo_SPI.bin" the result starts
        /// with "C:\p\Demo.spiprj" and "C:\p\Demo.spiproj". A name without the suffix, or with
        /// "_spi" in another case, is kept as is because the pattern is anchored and
        /// case-sensitive.
        /// </summary>
        protected String[] IllegalFileProject(String path, params String[] paths)
        {
            var folder = Path.GetDirectoryName(path);
            var fileName = Path.GetFileNameWithoutExtension(path);
            var file = Regex.Replace(fileName, "_SPI$", string.Empty);
            var files = new List<String>();
            files.AddRange(new[] { Path.Combine(folder, file + ".spiprj"), Path.Combine(folder, file + ".spiproj") });
            files.AddRange(paths);
            return files.ToArray();
        }

        /// <summary>
        /// Null until Initialization runs; after that it forwards progress to the handler passed
        /// there.
        /// </summary>
        protected Quaneno.Core.RelayProgressHandler TotalProgress { get; private set; }

        #region generate qc

        /// <summary>
        /// Writes a fresh Qcode file for the project. The tool is checked only when the export
        /// includes a bin file, and download is handed to that check.
        /// </summary>
        public void GenerateDemoQc(SpiEncoderProject project, String qcFilePath, String spiProjectPath, ExportTypes exportTypes = ExportTypes.WithoutBinFile, bool download = false)
        {
            if (exportTypes != ExportTypes.WithoutBinFile)
                this.VerifyTool(project, download);

            // Removes any leftover file first, so GenerateQc starts with no existing output at
            // that path.
            if (File.Exists(qcFilePath))
                File.Delete(qcFilePath);

            this.GenerateQc(project, qcFilePath, spiProjectPath);
        }

        #endregion

        #region static

        /// <summary>
        /// Moves the bin file to a temp path so the original path is free. BinFileManager then
        /// builds the file back at binFilePath from the temp copy, given one string of product name
        /// and full tool version, and that call's result is returned.
        /// </summary>
        protected static Boolean AnnexationToolInformation(String binFilePath)
        {
            var temp = TempFileManager.RequestTempFilePath(FileType.Bin.GetFileTypeExtension());

            File.Move(binFilePath, temp);

            // The version takes major and minor from the assembly info but build and revision from
            // the Quaneno values, e.g. "2.14" with "250828" and "00".
            var toolVersion = new Quaneno.Core.ProductVersion(GlobalAssemblyInfo.Major, GlobalAssemblyInfo.Minor, Quaneno_SVN_Revision.QuanenoBuild, Quaneno_SVN_Revision.QuanenoRevision);
            return Quaneno.Bin.BinFileManager.AnnexationToolInformation(temp, binFilePath, new String[] { String.Format("{0} {1}", GlobalAssemblyInfo.Product, toolVersion.FullVersion) });
        }

        /// <summary>
        /// Wraps handler in a RelayProgressHandler stored in TotalProgress, so each progress report
        /// raises it with this generator as sender. A null handler makes reports do nothing.
        /// Derived classes may override this setup.
        /// </summary>
        protected virtual void Initialization(EventHandler<System.ComponentModel.ProgressChangedEventArgs> handler)
        {
            this.TotalProgress = new Quaneno.Core.RelayProgressHandler(new Action<int, Object>((progress, state) =>
            {
                if (handler != null)
                    handler(this, new System.ComponentModel.ProgressChangedEventArgs(progress, state));
            }));
        }

        /// <summary>
        /// 確認Qcode版本是否可以生成
        /// </summary>
        protected static void ShowQCodeUpdateMessage(params Tuple<ToolId, ProductVersion>[] minToolVersion)
        {
            // Throws unless at least one tuple names a tool that ToolInfoManager knows and whose
            // version does not compare below the given minimum. An empty argument list always
            // throws. The message names the first tuple's tool and MainVersion, or the Qcode
            // description and "5.20" when no tuple was passed.
            if (minToolVersion.Length == 0 || minToolVersion.All(tuple =>
            {
                IToolInfo toolInformation;
                return !ToolInfoManager.TryGetInfo(tuple.Item1, out toolInformation) || toolInformation.Version.CompareTo(tuple.Item2, true) < 0;
            }))
            {
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0037, new[] { minToolVersion.Length == 0 ? ToolId.Qcode.GetDescription() : minToolVersion[0].Item1.GetDescription(), minToolVersion.Length == 0 ? "5.20" : minToolVersion[0].Item2.MainVersion ?? "" }));
            }
        }

        protected internal virtual String PpGainString(VoiceOutputTypes voiceOutputType, PercentageTypes type)
        {
            // Only Push_Pull output yields text, and it comes from GainConvert. So Percentage83
            // gives "Gain = 83%", while Percentage130 gives an empty string, as do values missing
            // from the table.
            if (voiceOutputType != VoiceOutputTypes.Push_Pull)
                return String.Empty;

            return PercentageTypesConverter.GainConvert(type);
        }

        /// <summary>
        /// Maps the interpolation option to its numeric text; values outside the four cases fall
        /// back to "4", the same as Four.
        /// </summary>
        protected virtual String InterpolationString(InterpolationTypes type)
        {
            switch (type)
            {
                case InterpolationTypes.Four:
                    return "4";
                case InterpolationTypes.Eight:
                    return "8";
                case InterpolationTypes.Sixteen:
                    return "16";
                case InterpolationTypes.ThirtyTwo:
                    return "32";
                default:
                    return "4";
            }
        }

        /// <summary>
        /// Throws FaultException E0021 when length exceeds the ROM size for the project's
        /// SPIFlashSize. The check is skipped for Unlimited or when showOverRomSizeMessage is
        /// false, and a length equal to the size passes.
        /// </summary>
        protected void VerifyOverRomSize(SpiEncoderProject project, Int64 length, Boolean showOverRomSizeMessage)
        {
            if (project.Info.SPIFlashSize.Value != SPIFlashSize.Unlimited && showOverRomSizeMessage)
            {
                var romSize = ProjectFactory.GetSpiFlashSize(project.Info.SPIFlashSize.Value, Int64.MaxValue);
                if (length > romSize)
                {
                    // The message gets the size's display text, the length with group separators,
                    // and the length as a percent of the size rounded to two places. For example,
                    // 5000000 against 4194304 gives "5,000,000" and "119.21".
                    throw new FaultException<ErrorCode>(ErrorCode.E0021, new Exception(MessageFactory.GetMaessage(ErrorCode.E0021, project.Info.SPIFlashSize.List[project.Info.SPIFlashSize.Value].Text, String.Format("{0:#,#}", length), String.Format("{0:0.00}", Math.Round((Double)length / (Double)romSize * 100, 2, MidpointRounding.AwayFromZero)))));
                }
            }
        }

        /// <summary>
        /// Looks up a stream written through OutputStream.Open, searching in the order the files
        /// were opened; returns null when nothing matches.
        /// </summary>
        protected MemoryStream SearchFile(OutputStream outputStream, String searchFile = "")
        {
            // Without a name, takes the first file whose extension, lower-cased and without its
            // dot, equals the Bin file-type extension. Files lacking an extension are skipped.
            if (String.IsNullOrEmpty(searchFile))
            {
                return (from file in outputStream.FileList
                        let extension = Path.GetExtension(file.Item1)
                        where !String.IsNullOrEmpty(extension)
                        where extension.ToLower().Replace(".", string.Empty) == FileType.Bin.GetFileTypeExtension()
                        select file.Item2).FirstOrDefault();
            }

            // With a name, the whole file name must match, ignoring case under the current
            // culture, and the first of any duplicates wins.
            return (from file in outputStream.FileList
                    where String.Equals(file.Item1, searchFile, StringComparison.CurrentCultureIgnoreCase)
                    select file.Item2).FirstOrDefault();
        }

        /// <summary>
        /// Builds a "-"-joined record from the tone file's last write time, the number of sections
        /// in use and configInformation, with null becoming empty. Then come one "$name$" entry per
        /// MIDI file and one "&amp;name&amp;" entry per matching MIDI file and section pair, each
        /// name carrying the lower-cased Qmd extension.
        /// </summary>
        protected String GetToneFileRecord(QmdInfoResult qmdFile, SpiEncoderProject project, List<Midi_Section> useMidiSection, String configInformation)
        {
            var information = new List<String>()
            {
                $"{project.ToneFile.LastWriteTime}",
                $"{useMidiSection.Count}",
                configInformation ?? "",
            };
            information.AddRange(qmdFile.MidiInformation.Select(midiFile => "$" + Path.ChangeExtension(midiFile.Name, FileType.Qmd.GetFileTypeExtension().ToLower()) + "$"));
            // Pairs every MIDI file with every section, with MIDI file order outermost, and keeps
            // pairs whose names match without extension, such as "Song.mid" and "a\Song.mid". A
            // file matched by two sections appears twice.
            information.AddRange(qmdFile.MidiInformation.SelectMany(midiFile => useMidiSection, (midiFile, section) => new { midiFile, section }).Where(a => Path.GetFileNameWithoutExtension(a.midiFile.Name) == Path.GetFileNameWithoutExtension(a.section.Path)).Select(a => "&" + Path.ChangeExtension(a.midiFile.Name, FileType.Qmd.GetFileTypeExtension().ToLower()) + "&").ToList());
            return String.Join("-", information);
        }

        /// <summary>
        /// Joins the strip's last write time, format, color order and configInformation with "-". A
        /// null configInformation becomes an empty last field, leaving a trailing "-".
        /// </summary>
        protected String GetLEDStripRecord(LEDStrip_Section section, String configInformation)
        {
            var information = new List<String>()
            {
                $"{section.LastWriteTime}",
                $"{section.Format.Value}",
                $"{section.FileColorOrder.Value}",
                configInformation ?? "",
            };
            return String.Join("-", information);
        }

        /// <summary>
        /// Returns the larger of the two values, so repeated calls keep the highest limit seen.
        /// </summary>
        protected ulong GetLimitVersion(ulong currentLimitVersion, ulong limitVersion)
        {
            if (limitVersion > currentLimitVersion) return limitVersion;

            return currentLimitVersion;
        }

        /// <summary>
        /// Picks the instruction name by installed Qcode version: "SPIReadIndex" when the tool is
        /// unknown or its version compares below (4, 50), otherwise "SPIGetIndex".
        /// </summary>
        protected string SentencesCountInstruction
        {
            get
            {
                IToolInfo toolInformation;
                if (!ToolInfoManager.TryGetInfo(ToolId.Qcode, out toolInformation) || toolInformation.Version.CompareTo(4, 50) < 0)
                    return "SPIReadIndex";
                else
                    return "SPIGetIndex";
            }
        }

        /// <summary>
        /// An in-memory IOutputStreamProvider: each Open creates a MemoryStream and records it with
        /// its name, so the output can be read back later through SearchFile. Opening the same name
        /// twice keeps both entries.
        /// </summary>
        protected class OutputStream : Quaneno.Core.IOutputStreamProvider
        {
            public Stream Open(String fileName)
            {
                MemoryStream memoryStream = new MemoryStream();
                this.FileList.Add(Tuple.Create(fileName, memoryStream));
                return memoryStream;
            }

            /// <summary>
            /// Holds the name and stream of every Open call, in call order.
            /// </summary>
            internal List<Tuple<String, MemoryStream>> FileList { get; } = new List<Tuple<String, MemoryStream>>();
        }

        /// <summary>
        /// Maps volume options to "1" through "15"; unknown values give an empty string rather than
        /// a default.
        /// </summary>
        protected static class VolumeTypesConverter
        {
            private static readonly Dictionary<VolumeTypes, String> COLLECTION = new Dictionary<VolumeTypes, String>() {
                { VolumeTypes.Volume01, "1" },
                { VolumeTypes.Volume02, "2" },
                { VolumeTypes.Volume03, "3" },
                { VolumeTypes.Volume04, "4" },
                { VolumeTypes.Volume05, "5" },
                { VolumeTypes.Volume06, "6" },
                { VolumeTypes.Volume07, "7" },
                { VolumeTypes.Volume08, "8" },
                { VolumeTypes.Volume09, "9" },
                { VolumeTypes.Volume10, "10" },
                { VolumeTypes.Volume11, "11" },
                { VolumeTypes.Volume12, "12" },
                { VolumeTypes.Volume13, "13" },
                { VolumeTypes.Volume14, "14" },
                { VolumeTypes.Volume15, "15" },
            };

            public static String Convert(VolumeTypes value)
            {
                if (!COLLECTION.ContainsKey(value))
                    return String.Empty;

                return COLLECTION[value];
            }
        }

        /// <summary>
        /// Maps output types to the text used in generated files; unknown values fall back to the
        /// Push_Pull text.
        /// </summary>
        protected static class VoiceOutputTypesConverter
        {
            private static readonly Dictionary<VoiceOutputTypes, String> COLLECTION = new Dictionary<VoiceOutputTypes, String>() {
                { VoiceOutputTypes.Push_Pull, "Push-Pull" },
                { VoiceOutputTypes.PWM_DAC, "PWM+DAC" },
                { VoiceOutputTypes.DAC, "DAC" },
                { VoiceOutputTypes.PWM, "PWM" }
            };

            public static String Convert(VoiceOutputTypes value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : VoiceOutputTypes.Push_Pull];
            }
        }

        /// <summary>
        /// Gives both a text label and an SpiAccessMode for each flash mode from one table, so the
        /// two stay paired; unknown modes are treated as Single.
        /// </summary>
        protected static class SPIFlashModeTypeConverter
        {
            private static readonly Dictionary<SPIFlashModeType, Tuple<String, SpiAccessMode>> COLLECTION = new Dictionary<SPIFlashModeType, Tuple<String, SpiAccessMode>> {
                { SPIFlashModeType.Single, Tuple.Create("Single", SpiAccessMode.Single) },
                { SPIFlashModeType.Quad, Tuple.Create("Quad", SpiAccessMode.Quad) }
            };

            public static String StringConvert(Quaneno.Bin.Core.Options.SPIFlashModeType value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : SPIFlashModeType.Single].Item1;
            }

            public static SpiAccessMode SpiAccessModeConvert(SPIFlashModeType value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : SPIFlashModeType.Single].Item2;
            }
        }

        /// <summary>
        /// Unknown speaker types fall back to "8ohm".
        /// </summary>
        protected static class SpeakerTypesConverter
        {
            private static readonly Dictionary<SpeakerTypes, String> COLLECTION = new Dictionary<SpeakerTypes, String>() {
                { SpeakerTypes.Ohm4, "4ohm" },
                { SpeakerTypes.Ohm8, "8ohm" },
                { SpeakerTypes.Ohm16, "16ohm" }
            };

            public static String Convert(SpeakerTypes value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : SpeakerTypes.Ohm8];
            }
        }

        /// <summary>
        /// Each entry holds a general gain line and a push-pull gain line. Only the 100, 83, 66 and
        /// 50 percent entries have a general line, and the rest carry an empty first item. Both
        /// lookups return an empty string for values not in the table.
        /// </summary>
        protected static class PercentageTypesConverter
        {
            private static readonly Dictionary<PercentageTypes, Tuple<String, String>> COLLECTION = new Dictionary<PercentageTypes, Tuple<String, String>>() {
                { PercentageTypes.Percentage130, Tuple.Create("", "PP_Gain = 16") },
                { PercentageTypes.Percentage122, Tuple.Create("", "PP_Gain = 15") },
                { PercentageTypes.Percentage114, Tuple.Create("", "PP_Gain = 14") },
                { PercentageTypes.Percentage107, Tuple.Create("", "PP_Gain = 13") },
                { PercentageTypes.Percentage100, Tuple.Create("Gain = 100%", "PP_Gain = 12") },
                { PercentageTypes.Percentage94, Tuple.Create("", "PP_Gain = 11") },
                { PercentageTypes.Percentage88, Tuple.Create("", "PP_Gain = 10") },
                { PercentageTypes.Percentage83, Tuple.Create("Gain = 83%", "PP_Gain = 9") },
                { PercentageTypes.Percentage77, Tuple.Create("", "PP_Gain = 8") },
                { PercentageTypes.Percentage71, Tuple.Create("", "PP_Gain = 7") },
                { PercentageTypes.Percentage66, Tuple.Create("Gain = 66%", "PP_Gain = 6") },
                { PercentageTypes.Percentage60, Tuple.Create("", "PP_Gain = 5") },
                { PercentageTypes.Percentage55, Tuple.Create("", "PP_Gain = 4") },
                { PercentageTypes.Percentage50, Tuple.Create("Gain = 50%", "PP_Gain = 3") },
                { PercentageTypes.Percentage45, Tuple.Create("", "PP_Gain = 2") },
                { PercentageTypes.Percentage40, Tuple.Create("", "PP_Gain = 1") },
            };

            public static String GainConvert(PercentageTypes value)
            {
                if (!COLLECTION.ContainsKey(value))
                    return String.Empty;

                return COLLECTION[value].Item1;
            }

            public static String PushPullGainConvert(PercentageTypes value)
            {
                if (!COLLECTION.ContainsKey(value))
                    return String.Empty;

                return COLLECTION[value].Item2;
            }
        }

        /// <summary>
        /// Unknown PWM types fall back to "Normal".
        /// </summary>
        protected static class PWMTypesConverter
        {
            private static readonly Dictionary<PWMTypes, String> COLLECTION = new Dictionary<PWMTypes, String>()
            {
                { PWMTypes.Normal, "Normal" },
                { PWMTypes.Large, "Large" },
                { PWMTypes.Ultra, "Ultra" }
            };

            public static String Convert(PWMTypes value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : PWMTypes.Normal];
            }
        }

        /// <summary>
        /// Unknown channel modes fall back to "8".
        /// </summary>
        protected static class ChModeTypesConverter
        {
            private static readonly Dictionary<ChModeTypes, String> COLLECTION = new Dictionary<ChModeTypes, String>() {
                { ChModeTypes.ChMode2, "2" },
                { ChModeTypes.ChMode4, "4" },
                { ChModeTypes.ChMode6, "6" },
                { ChModeTypes.ChMode8, "8" }
            };

            public static String Convert(ChModeTypes value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : ChModeTypes.ChMode8];
            }
        }

        /// <summary>
        /// Each clock option carries a label, an integer equal to the MHz figure times 1000, and
        /// the voltage string that LVRConvert returns. All three lookups fall back to the 32MHz
        /// entry for unknown values.
        /// </summary>
        protected static class OscillatorClockTypeConverter
        {
            private static readonly Dictionary<OscillatorClockType, Tuple<String, Int32, String>> COLLECTION = new Dictionary<OscillatorClockType, Tuple<String, Int32, String>>() {
                { OscillatorClockType.Hz48M, Tuple.Create("48MHz", 48000, "2.8V") },
                { OscillatorClockType.Hz40M, Tuple.Create("40MHz", 40000, "2.8V") },
                { OscillatorClockType.Hz32M, Tuple.Create("32MHz", 32000, "2.8V") },
                { OscillatorClockType.Hz24M, Tuple.Create("24MHz", 24000, "2.4V") },
                { OscillatorClockType.Hz20M, Tuple.Create("20MHz", 20000, "2.8V") },
                { OscillatorClockType.Hz16M, Tuple.Create("16MHz", 16000, "2.0V") },
                { OscillatorClockType.Hz12M, Tuple.Create("12MHz", 12000, "1.8V") }
            };

            public static String StringConvert(OscillatorClockType value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : OscillatorClockType.Hz32M].Item1;
            }

            public static Int32 IntegerConvert(OscillatorClockType value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : OscillatorClockType.Hz32M].Item2;
            }

            public static String LVRConvert(OscillatorClockType value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : OscillatorClockType.Hz32M].Item3;
            }
        }

        #endregion
    }
}
