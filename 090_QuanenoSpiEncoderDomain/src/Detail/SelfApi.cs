/*
 * Loads, edits, builds and inspects encoder project files on behalf of a caller in another
 * application domain; the class derives from MarshalByRefObject, so callers reach it through a
 * remoting proxy. Most edit methods pass a project file path straight to a ProjectFactory
 * operation and return its bool. Build requests from every interface level funnel into one private
 * Build, which differs per overload only in which checks are switched on, whether a cancel source
 * is given and where the resource log goes. Information requests likewise run through a chain of
 * wrappers down to GetProjectInformation_Seventh, the only one that reads the project. The class
 * keeps no fields, so each call builds its own project object and shares no state with other
 * calls.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;

namespace Quaneno.SpiEncoder.Domain.Detail
{
    /// <summary>
    /// Implements every versioned domain API interface at once so callers written against any level
    /// can use one instance; older levels stay as thin wrappers over the newest implementation, so
    /// behaviour changes belong in the shared private Build and GetProjectInformation_Seventh.
    /// </summary>
    internal class SelfApi : MarshalByRefObject, IDomainApiLevel30, IDomainApiLevel29, IDomainApiLevel28, IDomainApiLevel27, IDomainApiLevel26, IDomainApiLevel25, IDomainApiLevel24, IDomainApiLevel23, IDomainApiLevel22_2, IDomainApiLevel21, IDomainApiLevel20, IDomainApiLevel19, IDomainApiLevel18, IDomainApiLevel17, IDomainApiLevel16_2, IDomainApiLevel15, IDomainApiLevel14, IDomainApiLevel13, IDomainApiLevel12, IDomainApiLevel11, IDomainApiLevel10, IDomainApiLevel9, IDomainApiLevel8, IDomainApiLevel7_2, IDomainApiLevel6
    {
        /// <summary>
        /// Oldest build entry: all four checks on, with no progress handler and no cancellation,
        /// and the richer result is cut down to success and error message.
        /// </summary>
        public OperationResult Build(String inputProjectFilePath, String outputProjectFilePath)
        {
            var result = Build(inputProjectFilePath, outputProjectFilePath, null, true, true, true, true, null, null);
            return new OperationResult(result.Success, result.ErrorMessage);
        }

        /// <summary>
        /// Same as the two-argument Build but forwards progress to the handler; all four checks
        /// stay on.
        /// </summary>
        public OperationResult Build(String inputProjectFilePath, String outputProjectFilePath, IProgressHandler handler)
        {
            var result = Build(inputProjectFilePath, outputProjectFilePath, null, true, true, true, true, handler, null);
            return new OperationResult(result.Success, result.ErrorMessage);
        }

        /// <summary>
        /// Differs from the three-argument Build only by turning the action check off, leaving the
        /// MIDI pitch bend, LED strip and user-defined section format checks on.
        /// </summary>
        public OperationResult Build_Second(String inputProjectFilePath, String outputProjectFilePath, IProgressHandler handler)
        {
            var result = Build(inputProjectFilePath, outputProjectFilePath, null, false, true, true, true, handler, null);
            return new OperationResult(result.Success, result.ErrorMessage);
        }

        /// <summary>
        /// Adds no behaviour of its own; this interface level keeps the same checks as
        /// Build_Second.
        /// </summary>
        public OperationResult Build_Third(String inputProjectFilePath, String outputProjectFilePath, IProgressHandler handler)
        {
            return Build_Second(inputProjectFilePath, outputProjectFilePath, handler);
        }

        /// <summary>
        /// Reuses Build_Fifth's settings and drops the resources information, returning only
        /// success and error message.
        /// </summary>
        public OperationResult Build_Fourth(String inputProjectFilePath, String outputProjectFilePath, IProgressHandler handler)
        {
            var result = Build_Fifth(inputProjectFilePath, outputProjectFilePath, handler);
            return new OperationResult(result.Success, result.ErrorMessage);
        }

        /// <summary>
        /// Turns off both the action and the MIDI pitch bend checks, and is the first level to hand
        /// back ResourcesInformation.
        /// </summary>
        public OperationResult_Second Build_Fifth(String inputProjectFilePath, String outputProjectFilePath, IProgressHandler handler)
        {
            var result = Build(inputProjectFilePath, outputProjectFilePath, null, false, false, true, true, handler, null);
            return new OperationResult_Second(result.Success, result.ErrorMessage) { ResourcesInformation = result.ResourcesInformation };
        }

        /// <summary>
        /// Same checks as Build_Fifth but accepts a cancel source; a source made by
        /// CreateCancelSourceInDomain fits because it lives in this domain.
        /// </summary>
        public OperationResult_Second Build_Sixth(String inputProjectFilePath, String outputProjectFilePath, IProgressHandler handler, ICancellationTokenSource cancel)
        {
            var result = Build(inputProjectFilePath, outputProjectFilePath, null, false, false, true, true, handler, cancel);
            return new OperationResult_Second(result.Success, result.ErrorMessage) { ResourcesInformation = result.ResourcesInformation };
        }

        /// <summary>
        /// Same settings as Build_Sixth, returning the full result, which also carries
        /// WarningMessage.
        /// </summary>
        public OperationResult_Third Build_Seventh(String inputProjectFilePath, String outputProjectFilePath, IProgressHandler handler, ICancellationTokenSource cancel)
        {
            return Build(inputProjectFilePath, outputProjectFilePath, null, false, false, true, true, handler, cancel);
        }

        /// <summary>
        /// Like Build_Seventh but also turns the LED strip check off, leaving only the user-defined
        /// section format check.
        /// </summary>
        public OperationResult_Third Build_Eighth(String inputProjectFilePath, String outputProjectFilePath, IProgressHandler handler, ICancellationTokenSource cancel)
        {
            return Build(inputProjectFilePath, outputProjectFilePath, null, false, false, false, true, handler, cancel);
        }

        /// <summary>
        /// Turns off all four checks.
        /// </summary>
        public OperationResult_Third Build_Ninth(String inputProjectFilePath, String outputProjectFilePath, IProgressHandler handler, ICancellationTokenSource cancel)
        {
            return Build(inputProjectFilePath, outputProjectFilePath, null, false, false, false, false, handler, cancel);
        }

        /// <summary>
        /// The only entry that lets the caller supply the resource log stream; every other overload
        /// passes null, so its log goes to a discarded MemoryStream.
        /// </summary>
        public OperationResult_Third Build_Tenth(String inputProjectFilePath, String outputProjectFilePath, Stream resourceLogStream, IProgressHandler handler, ICancellationTokenSource cancel)
        {
            return Build(inputProjectFilePath, outputProjectFilePath, resourceLogStream, false, false, false, false, handler, cancel);
        }

        /// <summary>
        /// Keeps the older single-value signature by filling the other two MIDI options with fixed
        /// arguments, 1 for the access mode and false for embedded flash, then calling the full
        /// option change.
        /// </summary>
        public bool ChangeSystemClock(string projectFilePath, byte systemClock)
        {
            return ProjectFactory.ChangeMIDIOption(projectFilePath, systemClock, 1, false);
        }

        public bool ChangeMIDIOption(string projectFilePath, byte systemClock, byte spiAccessMode, bool isEmbeddedFlash)
        {
            return ProjectFactory.ChangeMIDIOption(projectFilePath, systemClock, spiAccessMode, isEmbeddedFlash);
        }

        public bool ChangeMIDIOption(string projectFilePath, string midiConfig)
        {
            return ProjectFactory.ChangeMIDIOption(projectFilePath, midiConfig);
        }

        public bool ChangeLEDStripOption(string projectFilePath, string ledStripConfig)
        {
            return ProjectFactory.ChangeLEDStripOption(projectFilePath, ledStripConfig);
        }

        /// <summary>
        /// Shared build routine behind every public Build variant. It checks the paths, loads the
        /// project from the input file, forwards progress, builds a .bin file next to the output
        /// path with the given checks, and returns success plus resources information and warnings.
        /// Any exception becomes a failed result carrying its message instead of crossing the
        /// domain boundary. The finally block removes .htm and .spi files beside the output path,
        /// closes the sponsor and reports 100 percent progress on every exit path, including the
        /// early return for bad paths.
        /// </summary>
        private OperationResult_Third Build(String inputProjectFilePath, String outputProjectFilePath, Stream resourceLogStream, bool checkAction, bool checkMIDIPithBend, bool checkLEDStrip, bool checkUserDefinedSectionFormat, IProgressHandler handler, ICancellationTokenSource cancelSource)
        {
            // With no cancel source the build gets CancellationToken.None, so it cannot be
            // cancelled.
            var token = CancellationToken.None;
            // A remoting ClientSponsor renews the lease of the objects registered with it, which
            // keeps a remoted cancel source alive for a long build; it must be closed in the
            // finally block so it stops renewing.
            var clientSponsor = new System.Runtime.Remoting.Lifetime.ClientSponsor();

            if (cancelSource != null)
            {
                // Only a MarshalByRefObject has a remoting lease, so a cancel source of any other
                // kind is used for its token without being sponsored.
                if (cancelSource is MarshalByRefObject obj)
                    clientSponsor.Register(obj);

                token = cancelSource.GetToken();
            }

            try
            {
                // An empty output path is rejected here as well as a missing input file, because
                // the output path names the .bin to write and the files to clean up in the finally
                // block.
                if (string.IsNullOrEmpty(inputProjectFilePath) || string.IsNullOrEmpty(outputProjectFilePath) || !File.Exists(inputProjectFilePath))
                    return new OperationResult_Third(false, "check input/output file");

                // The project starts as NX1 but is loaded with the series read from the file
                // itself.
                var project = new SpiEncoderProject(ChipSeries.NX1, true);
                // Initialize runs before the XML is applied; the project loads with the series
                // that GetChipSeries reads from the same input file.
                project.Initialize();

                ProjectFactory.XmlDocumentToProject(project, ProjectFactory.ReaderXml(inputProjectFilePath), ProjectFactory.GetChipSeries(inputProjectFilePath), false);

                // The handler is subscribed only after loading, so only progress raised during the
                // build below reaches the caller; the null-conditional call makes the handler
                // optional.
                project.ProgressChanged += (sender, args) =>
                {
                    handler?.ProgressChange(args.ProgressPercentage, args.UserState);
                };

                // The output path only supplies the folder and base name: its extension is swapped
                // for the BIN file type's extension, so "out/demo.spiprj" would build "out/demo"
                // plus that extension. Htm generation, multi-file output and the over-ROM-size
                // message are switched off because no user interface is present here, and the
                // token is handed on so the build itself can observe cancellation.
                var result = project.Build(Path.ChangeExtension(outputProjectFilePath, FileType.BIN.GetFileTypeExtension()), new BuildProjectConfigure(token)
                {
                    ResourceLogStream = resourceLogStream ?? new MemoryStream(),
                    Generatehtm = false,
                    MultiFile = false,
                    OutputFile = true,
                    ShowOverRomSizeMessage = false,
                    CheckAction = checkAction,
                    CheckMIDIPithBend = checkMIDIPithBend,
                    CheckLEDStrip = checkLEDStrip,
                    CheckUserDefinedSectionFormat = checkUserDefinedSectionFormat
                });

                // Success is reported whenever project.Build returns without throwing; its
                // warnings travel back in WarningMessage rather than failing the call.
                return new OperationResult_Third(true)
                {
                    ResourcesInformation = result.ResourcesInformation,
                    WarningMessage = result.WarningMessage
                };
            }
            catch (Exception ex)
            {
                // Only the exception message crosses the domain boundary; the exception object and
                // its stack trace are dropped here.
                return new OperationResult_Third(false, ex.Message);
            }
            finally
            {
                // Removes .htm and .spi files that share the output path's base name, whether or
                // not the build succeeded. For "out/demo.spiprj" this deletes "out/demo.htm" and
                // "out/demo.spi" if present, while the .bin stays.
                var ext = new List<string>
                {
                    "htm",
                    "spi"
                };

                foreach (var item in ext)
                {
                    if (File.Exists(Path.ChangeExtension(outputProjectFilePath, item)))
                        File.Delete(Path.ChangeExtension(outputProjectFilePath, item));
                }

                // Closing the sponsor ends its lease renewals for the registered cancel source.
                clientSponsor.Close();

                // Completion is sent even after a failure or an early return, so a progress
                // display always ends at 100.
                handler?.ProgressChange(100, null);
            }
        }

        /// <summary>
        /// Creates the cancel source inside this domain so the caller can hold a remoting proxy to
        /// it and pass it back to Build_Sixth or later; cancelling through the proxy then affects
        /// the token this domain reads.
        /// </summary>
        public ICancellationTokenSource CreateCancelSourceInDomain()
        {
            return new MarshalCancellationTokenSource();
        }

        /// <summary>
        /// Copies a project by loading it and writing it back out, which gives the copy this
        /// writer's format rather than a byte copy of the input. Any failure is returned as a
        /// message.
        /// </summary>
        public OperationResult CloneProjectFile(string input_filename, string output_filename)
        {
            try
            {
                if (string.IsNullOrEmpty(input_filename) || string.IsNullOrEmpty(output_filename) || !File.Exists(input_filename))
                    return new OperationResult(false, "check input/output file");

                // A leftover output file is deleted before loading, so if loading later throws,
                // the old output is already gone.
                if (File.Exists(output_filename))
                    File.Delete(output_filename);

                var project = new SpiEncoderProject(ChipSeries.NX1, true);

                ProjectFactory.XmlDocumentToProject(project, ProjectFactory.ReaderXml(input_filename), ProjectFactory.GetChipSeries(input_filename), false);

                // The four string arguments are passed unchanged to Writer, the same values
                // GenerateQMIDIDemoProjectFile uses.
                project.Writer(output_filename,
                    Convert.ToString("2"),
                    Convert.ToString("14"),
                    Convert.ToString("00"),
                    Convert.ToString("1993"));

                return new OperationResult(true, null);
            }
            catch (Exception ex)
            {
                return new OperationResult(false, ex.Message);
            }
        }

        public List<string> ExamineBinFileWarning(string inputBinFilePath)
        {
            return ProjectFactory.ExamineBinFileWarning(inputBinFilePath);
        }

        public bool GenerateEmptyProjectFile(string outputProjectFilePath, ChipFamily family)
        {
            return ProjectFactory.GenerateEmptyProjectFile(outputProjectFilePath, family);
        }

        public bool ClearCyberonVoiceRecognitionSection(string projectFilePath)
        {
            return ProjectFactory.ClearCyberonVoiceRecognitionSection(projectFilePath);
        }

        public bool AddCyberonVoiceRecognitionSection(string projectFilePath, string cyberonVoiceRecognitionFilePath, bool cyberonVoiceRecognitionAdap)
        {
            // Wraps the single path in a one-item list so both overloads share the list-based
            // factory call.
            return ProjectFactory.AddCyberonVoiceRecognitionSection(projectFilePath, new List<string> { cyberonVoiceRecognitionFilePath }, cyberonVoiceRecognitionAdap);
        }

        public bool AddCyberonVoiceRecognitionSection(string projectFilePath, List<string> cyberonVoiceRecognitionFilePaths, bool cyberonVoiceRecognitionAdap)
        {
            return ProjectFactory.AddCyberonVoiceRecognitionSection(projectFilePath, cyberonVoiceRecognitionFilePaths, cyberonVoiceRecognitionAdap);
        }

        public bool AddReservedSection(string projectFilePath, string sectionName, byte dataType, List<string> filePaths, int alignment)
        {
            return ProjectFactory.AddReservedSection(projectFilePath, sectionName, dataType, filePaths, alignment);
        }

        public bool ClearReservedSection(string projectFilePath, byte dataType)
        {
            return ProjectFactory.ClearReservedSection(projectFilePath, dataType);
        }

        public bool ExportProject(string inputProjectFilePath, string outputDirectory)
        {
            return ProjectFactory.ExportProject(inputProjectFilePath, outputDirectory);
        }

        /// <summary>
        /// Reports whether a project must be rebuilt by trying to load it with the final load
        /// argument set to true: any exception means true and a clean load means false. The
        /// exception's message is discarded, so the caller learns nothing about the cause.
        /// </summary>
        public bool NeedReBuild(string inputProjectFilePath)
        {
            try
            {
                var project = new SpiEncoderProject(ChipSeries.NX1, true);
                project.Initialize();

                ProjectFactory.XmlDocumentToProject(project, ProjectFactory.ReaderXml(inputProjectFilePath), ProjectFactory.GetChipSeries(inputProjectFilePath), true);
                return false;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Oldest level of the information chain: it calls the next level, which in turn calls the
        /// next, down to GetProjectInformation_Seventh, then copies back only the fields this
        /// result type has. A new field therefore has to be copied at each level that should expose
        /// it.
        /// </summary>
        public GetProjectInformationResult_First GetProjectInformation_First(string intputProjectFilePath)
        {
            var result = GetProjectInformation_Second(intputProjectFilePath);

            return new GetProjectInformationResult_First
            {
                ErrorMessage = result.ErrorMessage,
                Success = result.Success,
                CyberonVoiceRecognitionFilePath = result.CyberonVoiceRecognitionFilePath,
                MelodyDatabaseFilePath = result.MelodyDatabaseFilePath,
                CyberonVoiceRecognitionAdapt = result.CyberonVoiceRecognitionAdapt,
                SpiFlashSize = result.SpiFlashSize,
                PairingCode = result.PairingCode,
                N25QSeriesOnly = result.N25QSeriesOnly,
                AntiCopy = result.AntiCopy
            };
        }

        /// <summary>
        /// Builds a demo project from a melody database file: it sets the database as the tone
        /// file, adds one step for each MIDI item in order and writes the project with a .spiprj
        /// extension. It returns false for missing input, a missing database or a database that
        /// yields no MIDI items, and exceptions from the project calls are not caught here.
        /// </summary>
        public bool GenerateQMIDIDemoProjectFile(string midiDatabaseFilePath, string outputProjectFilePath, ChipFamily family)
        {
            if (string.IsNullOrEmpty(midiDatabaseFilePath) || string.IsNullOrEmpty(outputProjectFilePath) || !File.Exists(midiDatabaseFilePath))
                return false;

            // The target is the .spiprj form of the output path whatever extension the caller
            // gave, and an existing file there is deleted first; this happens before the MIDI
            // check, so the old file is removed even when the method then returns false.
            if (File.Exists(Path.ChangeExtension(outputProjectFilePath, "spiprj")))
                File.Delete(Path.ChangeExtension(outputProjectFilePath, "spiprj"));

            // The project is made for the first chip series of the requested family.
            var project = new SpiEncoderProject(Enum.GetValues(typeof(ChipSeries)).OfType<ChipSeries>().FirstOrDefault(series => OptionFactory.GetChipFamily(series) == family), true);

            // The emptiness check below reads MidiSection.Items right after setting the tone file,
            // so it depends on setting that value having filled the items; with none, nothing is
            // written.
            project.ToneFile.Value = midiDatabaseFilePath;
            if (project.MidiSection.Items.Count <= 0)
                return false;

            // Step indexes run from zero in item order: with three MIDI items, steps 0, 1 and 2
            // are added, one per item.
            var index = 0;
            foreach (var item in project.MidiSection.Items)
            {
                project.AddStep(index, item);
                index++;
            }

            project.Writer(Path.ChangeExtension(outputProjectFilePath, "spiprj"),
                Convert.ToString("2"),
                Convert.ToString("14"),
                Convert.ToString("00"),
                Convert.ToString("1993"));

            return true;
        }

        public bool ClearVoiceSection(string projectFilePath)
        {
            return ProjectFactory.ClearVoiceSection(projectFilePath);
        }

        public bool AddVoiceSection(string projectFilePath, string filePath, VoiceEncodingAlgorithm algorithm, VoiceEncodingBandwidth bandwidth, VoiceEncodingFactor factor, Dictionary<string, object> options)
        {
            return ProjectFactory.AddVoiceSection(projectFilePath, filePath, algorithm, bandwidth, factor, options);
        }

        /// <summary>
        /// Overload without voice options; it passes null for the options dictionary.
        /// </summary>
        public bool AddVoiceSection(string projectFilePath, string filePath, VoiceEncodingAlgorithm algorithm, VoiceEncodingBandwidth bandwidth, VoiceEncodingFactor factor)
        {
            return AddVoiceSection(projectFilePath, filePath, algorithm, bandwidth, factor, null);
        }

        public bool ClearStep(string projectFilePath)
        {
            return ProjectFactory.ClearStep(projectFilePath);
        }

        public bool AddStep(string projectFilePath, int sentenceKey, int sectionType, int sectionIndex)
        {
            return ProjectFactory.AddStep(projectFilePath, sentenceKey, sectionType, sectionIndex);
        }

        public bool ClearRecordSection(string projectFilePath)
        {
            return ProjectFactory.ClearRecordSection(projectFilePath);
        }

        public bool AddRecordSection(string projectFilePath, int romSize, int alignment)
        {
            return ProjectFactory.AddRecordSection(projectFilePath, romSize, alignment);
        }

        public bool ClearLEDStringSection(string projectFilePath)
        {
            return ProjectFactory.ClearLEDStringSection(projectFilePath);
        }

        public bool AddLEDStringSection(string projectFilePath, string filePath, int alignment)
        {
            return ProjectFactory.AddLEDStringSection(projectFilePath, filePath, alignment);
        }

        public bool ClearLEDStripSection(string projectFilePath)
        {
            return ProjectFactory.ClearLEDStripSection(projectFilePath);
        }

        public bool AddLEDStripSection(string projectFilePath, List<string> filePaths, int alignment)
        {
            return ProjectFactory.AddLEDStripSection(projectFilePath, filePaths, alignment);
        }

        public bool ClearVoiceTagSection(string projectFilePath)
        {
            return ProjectFactory.ClearVoiceTagSection(projectFilePath);
        }

        public bool AddVoiceTagSection(string projectFilePath, int romSize, int alignment)
        {
            return ProjectFactory.AddVoiceTagSection(projectFilePath, romSize, alignment);
        }

        public bool ClearUserDefinedSection(string projectFilePath)
        {
            return ProjectFactory.ClearUserDefinedSection(projectFilePath);
        }

        public bool AddUserDefinedSection(string projectFilePath, string filePath, int alignment)
        {
            // Wraps the single path in a one-item list so both overloads share the list-based
            // factory call.
            return ProjectFactory.AddUserDefinedSection(projectFilePath, new List<string> { filePath }, alignment);
        }

        public bool AddUserDefinedSection(string projectFilePath, List<string> filePaths, int alignment)
        {
            return ProjectFactory.AddUserDefinedSection(projectFilePath, filePaths, alignment);
        }

        /// <summary>
        /// Adds ActionFilePath to the fields copied by GetProjectInformation_First.
        /// </summary>
        public GetProjectInformationResult_Second GetProjectInformation_Second(string intputProjectFilePath)
        {
            var result = GetProjectInformation_Third(intputProjectFilePath);

            return new GetProjectInformationResult_Second
            {
                ErrorMessage = result.ErrorMessage,
                Success = result.Success,
                CyberonVoiceRecognitionFilePath = result.CyberonVoiceRecognitionFilePath,
                MelodyDatabaseFilePath = result.MelodyDatabaseFilePath,
                CyberonVoiceRecognitionAdapt = result.CyberonVoiceRecognitionAdapt,
                SpiFlashSize = result.SpiFlashSize,
                PairingCode = result.PairingCode,
                N25QSeriesOnly = result.N25QSeriesOnly,
                AntiCopy = result.AntiCopy,
                ActionFilePath = result.ActionFilePath
            };
        }

        /// <summary>
        /// Adds the list forms of the voice recognition paths and adapt flags to the previous
        /// level's fields.
        /// </summary>
        public GetProjectInformationResult_Third GetProjectInformation_Third(string intputProjectFilePath)
        {
            var result = GetProjectInformation_Fourth(intputProjectFilePath);

            return new GetProjectInformationResult_Third
            {
                ErrorMessage = result.ErrorMessage,
                Success = result.Success,
                CyberonVoiceRecognitionFilePath = result.CyberonVoiceRecognitionFilePath,
                MelodyDatabaseFilePath = result.MelodyDatabaseFilePath,
                CyberonVoiceRecognitionAdapt = result.CyberonVoiceRecognitionAdapt,
                SpiFlashSize = result.SpiFlashSize,
                PairingCode = result.PairingCode,
                N25QSeriesOnly = result.N25QSeriesOnly,
                AntiCopy = result.AntiCopy,
                ActionFilePath = result.ActionFilePath,
                MultiCyberonVoiceRecognitionFilePath = result.MultiCyberonVoiceRecognitionFilePath,
                MultiCyberonVoiceRecognitionAdapt = result.MultiCyberonVoiceRecognitionAdapt
            };
        }

        public bool AddMuteSection(string projectFilePath, int mute)
        {
            return ProjectFactory.AddMuteSection(projectFilePath, mute);
        }

        public bool ClearMuteSection(string projectFilePath)
        {
            return ProjectFactory.ClearMuteSection(projectFilePath);
        }

        public bool ChangeMelodyDatabase(string projectFilePath, string filePath, int midiFileCount)
        {
            return ProjectFactory.ChangeMIDIDatabase(projectFilePath, filePath, midiFileCount);
        }

        public bool ClearActionSection(string projectFilePath)
        {
            return ProjectFactory.ClearActionSection(projectFilePath);
        }

        public bool AddActionSection(string projectFilePath, string filePath)
        {
            // Wraps the single path in a one-item list so both overloads share the list-based
            // factory call.
            return ProjectFactory.AddActionSection(projectFilePath, new List<string> { filePath });
        }

        public bool AddActionSection(string projectFilePath, List<string> filePaths)
        {
            return ProjectFactory.AddActionSection(projectFilePath, filePaths);
        }

        /// <summary>
        /// Adds NeedActionOptionSetting, TimeBase and FrameRate to the fields copied from the next
        /// level.
        /// </summary>
        public GetProjectInformationResult_Fourth GetProjectInformation_Fourth(string intputProjectFilePath)
        {
            var result = GetProjectInformation_Fifth(intputProjectFilePath);

            return new GetProjectInformationResult_Fourth
            {
                ErrorMessage = result.ErrorMessage,
                Success = result.Success,
                CyberonVoiceRecognitionFilePath = result.CyberonVoiceRecognitionFilePath,
                MelodyDatabaseFilePath = result.MelodyDatabaseFilePath,
                CyberonVoiceRecognitionAdapt = result.CyberonVoiceRecognitionAdapt,
                SpiFlashSize = result.SpiFlashSize,
                PairingCode = result.PairingCode,
                N25QSeriesOnly = result.N25QSeriesOnly,
                AntiCopy = result.AntiCopy,
                ActionFilePath = result.ActionFilePath,
                MultiCyberonVoiceRecognitionFilePath = result.MultiCyberonVoiceRecognitionFilePath,
                MultiCyberonVoiceRecognitionAdapt = result.MultiCyberonVoiceRecognitionAdapt,
                NeedActionOptionSetting = result.NeedActionOptionSetting,
                TimeBase = result.TimeBase,
                FrameRate = result.FrameRate
            };
        }

        public bool ChangeActionOption(string projectFilePath, ulong timeBase, ushort frameRate)
        {
            return ProjectFactory.ChangeActionOption(projectFilePath, timeBase, frameRate);
        }

        /// <summary>
        /// Adds ChipFamily; this level does not copy VoiceFilePath, which first appears one level
        /// down.
        /// </summary>
        public GetProjectInformationResult_Fifth GetProjectInformation_Fifth(string intputProjectFilePath)
        {
            var result = GetProjectInformation_Sixth(intputProjectFilePath);

            return new GetProjectInformationResult_Fifth
            {
                ErrorMessage = result.ErrorMessage,
                Success = result.Success,
                CyberonVoiceRecognitionFilePath = result.CyberonVoiceRecognitionFilePath,
                MelodyDatabaseFilePath = result.MelodyDatabaseFilePath,
                CyberonVoiceRecognitionAdapt = result.CyberonVoiceRecognitionAdapt,
                SpiFlashSize = result.SpiFlashSize,
                PairingCode = result.PairingCode,
                N25QSeriesOnly = result.N25QSeriesOnly,
                AntiCopy = result.AntiCopy,
                ActionFilePath = result.ActionFilePath,
                MultiCyberonVoiceRecognitionFilePath = result.MultiCyberonVoiceRecognitionFilePath,
                MultiCyberonVoiceRecognitionAdapt = result.MultiCyberonVoiceRecognitionAdapt,
                NeedActionOptionSetting = result.NeedActionOptionSetting,
                TimeBase = result.TimeBase,
                FrameRate = result.FrameRate,
                ChipFamily = result.ChipFamily
            };
        }

        /// <summary>
        /// Copies everything GetProjectInformation_Seventh fills except LEDStripFilePath, which
        /// only the newest result type carries.
        /// </summary>
        public GetProjectInformationResult_Sixth GetProjectInformation_Sixth(string intputProjectFilePath)
        {
            var result = GetProjectInformation_Seventh(intputProjectFilePath);

            return new GetProjectInformationResult_Sixth
            {
                ErrorMessage = result.ErrorMessage,
                Success = result.Success,
                CyberonVoiceRecognitionFilePath = result.CyberonVoiceRecognitionFilePath,
                MelodyDatabaseFilePath = result.MelodyDatabaseFilePath,
                CyberonVoiceRecognitionAdapt = result.CyberonVoiceRecognitionAdapt,
                SpiFlashSize = result.SpiFlashSize,
                PairingCode = result.PairingCode,
                N25QSeriesOnly = result.N25QSeriesOnly,
                AntiCopy = result.AntiCopy,
                ActionFilePath = result.ActionFilePath,
                VoiceFilePath = result.VoiceFilePath,
                MultiCyberonVoiceRecognitionFilePath = result.MultiCyberonVoiceRecognitionFilePath,
                MultiCyberonVoiceRecognitionAdapt = result.MultiCyberonVoiceRecognitionAdapt,
                NeedActionOptionSetting = result.NeedActionOptionSetting,
                TimeBase = result.TimeBase,
                FrameRate = result.FrameRate,
                ChipFamily = result.ChipFamily
            };
        }

        /// <summary>
        /// Reads a project file and summarises it: file paths per section, flash size, pairing
        /// code, flags and action timing. Only loading is inside the try; a load failure returns
        /// Success false with the message, while exceptions from the summary steps below are not
        /// caught. Sections that are disabled contribute empty lists or empty strings rather than
        /// nulls, and path lists keep only files that exist now.
        /// </summary>
        public GetProjectInformationResult_Seventh GetProjectInformation_Seventh(string intputProjectFilePath)
        {
            // Success starts false and is set true only after every section has been read.
            var result = new GetProjectInformationResult_Seventh { Success = false };
            // A project for a default series is made first and replaced only when the file's
            // series differs.
            var project = new SpiEncoderProject(ChipSeries.T75, false);
            try
            {
                var series = ProjectFactory.GetChipSeries(intputProjectFilePath);
                // ChipFamily is set before loading, so a failed load can still return the family
                // alongside Success false.
                result.ChipFamily = OptionFactory.GetChipFamily(series);

                if (series != project.Info.Chip.Value)
                    project = new SpiEncoderProject(series, false);

                project.Initialize();
                ProjectFactory.XmlDocumentToProject(project, ProjectFactory.ReaderXml(intputProjectFilePath), series, false);
            }
            catch (Exception ex)
            {
                // On a failed load the caller gets the message, and, if GetChipSeries succeeded,
                // the chip family; every other field keeps its default, including null lists.
                result.ErrorMessage = ex.Message;
                return result;
            }

            #region CyberonVoiceRecognition

            // The two lists run in parallel: index i of the adapt list belongs to path i. Items
            // whose file no longer exists are skipped in both lists, and duplicates are kept here,
            // unlike the voice, action and LED strip lists.
            var cyberonVoiceRecognitionFilePath = new List<string>();
            var cyberonVoiceRecognitionAdapt = new List<bool>();

            result.CyberonVoiceRecognitionFilePath = string.Empty;
            if (project.CyberonVoiceRecognitionSection.Enabled)
            {
                foreach (var item in project.CyberonVoiceRecognitionSection.Items)
                {
                    if (File.Exists(item.Path.Value))
                    {
                        cyberonVoiceRecognitionFilePath.Add(item.Path.Value);
                        cyberonVoiceRecognitionAdapt.Add(ProjectFactory.IsChooseCyberonVoiceRecognitionAdapt(item));

                        // The single-path fields used by older levels get the first item whose
                        // file exists; later items appear only in the list forms.
                        if (string.IsNullOrEmpty(result.CyberonVoiceRecognitionFilePath))
                        {
                            result.CyberonVoiceRecognitionFilePath = cyberonVoiceRecognitionFilePath[cyberonVoiceRecognitionFilePath.Count - 1];
                            result.CyberonVoiceRecognitionAdapt = cyberonVoiceRecognitionAdapt[cyberonVoiceRecognitionAdapt.Count - 1];
                        }
                    }
                }
            }

            // The lists are wrapped read-only, so a caller cannot change what this call returned.
            result.MultiCyberonVoiceRecognitionFilePath = new ReadOnlyCollection<string>(cyberonVoiceRecognitionFilePath);
            result.MultiCyberonVoiceRecognitionAdapt = new ReadOnlyCollection<bool>(cyberonVoiceRecognitionAdapt);

            #endregion

            #region Voice database

            var voicceFilePaths = new List<string>();

            if (project.VoiceSection.Enabled)
            {
                foreach (var item in project.VoiceSection.Items)
                {
                    // Paths are kept once each in first-seen order and only if the file exists
                    // now; with items "a.wav", "b.wav", "a.wav" all present, the list is "a.wav",
                    // "b.wav".
                    if (File.Exists(item.Path) && !voicceFilePaths.Contains(item.Path))
                        voicceFilePaths.Add(item.Path);
                }
            }

            result.VoiceFilePath = new ReadOnlyCollection<string>(voicceFilePaths);

            #endregion

            #region Action database

            var actiondFilePaths = new List<string>();

            if (project.ActionSection.Enabled)
            {
                foreach (var item in project.ActionSection.Items)
                {
                    if (File.Exists(item.ActionSource.Path.Value) && !actiondFilePaths.Contains(item.ActionSource.Path.Value))
                        actiondFilePaths.Add(item.ActionSource.Path.Value);
                }
            }

            result.ActionFilePath = new ReadOnlyCollection<string>(actiondFilePaths);

            #endregion

            #region LED Strip database

            var ledStripFilePaths = new List<string>();

            if (project.LEDStripSection.Enabled)
            {
                // Missing files are filtered out first and duplicates dropped in the loop, giving
                // the same result as the voice and action lists.
                foreach (var item in project.LEDStripSection.Items.Where(section => File.Exists(section.Path.Value)))
                {
                    if (!ledStripFilePaths.Contains(item.Path.Value))
                        ledStripFilePaths.Add(item.Path.Value);
                }
            }

            result.LEDStripFilePath = new ReadOnlyCollection<string>(ledStripFilePaths);

            #endregion

            #region Midi database

            result.MelodyDatabaseFilePath = string.Empty;

            // The melody path is reported only when the MIDI section is enabled and the tone file
            // exists; otherwise it stays empty.
            if (project.MidiSection.Enabled && File.Exists(project.ToneFile.Value))
            {
                result.MelodyDatabaseFilePath = project.ToneFile.Value;
            }

            #endregion

            #region SPI Flash size

            // The stored SPI flash size setting is turned into the reported size by the factory.
            result.SpiFlashSize = ProjectFactory.GetSpiFlashSize(project.Info.SPIFlashSize.Value);

            #endregion

            #region Pairing code

            // An empty array, not null, means the pairing code is disabled.
            result.PairingCode = new byte[0];
            if (project.Info.PairingCode.Enabled)
            {
                // The pairing code text is encoded as UTF-8 and zero-padded to at least 8 bytes:
                // "AB12" gives its 4 bytes plus 4 zero bytes. A value longer than 8 bytes is
                // returned in full, not truncated.
                var buffer = System.Text.Encoding.UTF8.GetBytes(project.Info.PairingCode.Value).ToList();

                if (buffer.Count < 8)
                    buffer.AddRange(new byte[8 - buffer.Count]);

                result.PairingCode = buffer.ToArray();
            }

            #endregion

            #region N25Q Series Only

            result.N25QSeriesOnly = project.Info.N25QSeriesOnly.Value;

            #endregion

            #region AntiCopy

            result.AntiCopy = project.Info.AntiCopy.Value;

            #endregion

            #region ActionOption

            if (project.ActionSection.Enabled)
            {
                // Action timing is reported only when the action section is enabled and at least
                // one sentence step points at an action section; otherwise
                // NeedActionOptionSetting, TimeBase and FrameRate keep their defaults.
                if (project.Sentences.Items.Any(step => step.Section.Value != null && step.Section.Value.SectionType == SectionTypes.Action))
                {
                    result.NeedActionOptionSetting = true;
                    // Each time base maps to the number in its name, so SU1024 is reported as 1024
                    // and SU63 as 63.
                    var frameRates = new Dictionary<TimeBaseType, ulong> {
                        { TimeBaseType.SU1000, 1000 },
                        { TimeBaseType.SU1024, 1024 },
                        { TimeBaseType.SU250, 250 },
                        { TimeBaseType.SU256, 256 },
                        { TimeBaseType.SU63, 63 }
                    };

                    // A time base missing from this table leaves TimeBase at its default while
                    // NeedActionOptionSetting is still true.
                    if (frameRates.ContainsKey(project.ActionSection.TimeBase.Value))
                        result.TimeBase = frameRates[project.ActionSection.TimeBase.Value];

                    // The cast to ushort keeps only the low 16 bits, so a frame rate above 65535
                    // would wrap.
                    result.FrameRate = (ushort)project.ActionSection.FrameRate.Value;
                }
            }

            #endregion

            // Reached only when loading succeeded and every section above was read without an
            // exception.
            result.Success = true;

            return result;
        }

        public bool ChangeVoiceOption(string projectFilePath, string voiceConfig)
        {
            return ProjectFactory.ChangeVoiceOption(projectFilePath, voiceConfig);
        }
    }
}
