/*
 * Wraps the versioned interfaces that SelfLoader loads into one facade, and each operation picks
 * the interface level that implements it, preferring newer levels where several do. Load stores
 * one handle per level, and a handle stays null when the loaded component lacks that level.
 * GetApiLevel and GetSupportFunction turn the present handles into a level number and a feature
 * set. Each operation runs Load on first use, then forwards to a handle or falls back to an older
 * one, returning false, null, an empty list or a failure result when none fits. Dispose releases
 * the sponsor, the AppDomain and the shadow-copy directory held in the load result.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Domain.Detail;
using Quaneno.Tools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting.Lifetime;
using System.Threading;

namespace Quaneno.SpiEncoder.Domain
{
    public class DomainApi : IDisposable
    {
        /// <summary>
        /// There is one handle per interface level, all null until a successful Load copies them
        /// from the load result. Each method tests only the handles it can call, so a null handle
        /// simply routes it to an older level or to its fallback value.
        /// </summary>
        private IDomainApiLevel6 handle = null;
        private IDomainApiLevel7_2 handle7 = null;
        private IDomainApiLevel8 handle8 = null;
        private IDomainApiLevel9 handle9 = null;
        private IDomainApiLevel10 handle10 = null;
        private IDomainApiLevel11 handle11 = null;
        private IDomainApiLevel12 handle12 = null;
        private IDomainApiLevel13 handle13 = null;
        private IDomainApiLevel14 handle14 = null;
        private IDomainApiLevel15 handle15 = null;
        private IDomainApiLevel16_2 handle16 = null;
        private IDomainApiLevel17 handle17 = null;
        private IDomainApiLevel18 handle18 = null;
        private IDomainApiLevel19 handle19 = null;
        private IDomainApiLevel20 handle20 = null;
        private IDomainApiLevel21 handle21 = null;
        private IDomainApiLevel22_2 handle22 = null;
        private IDomainApiLevel23 handle23 = null;
        private IDomainApiLevel24 handle24 = null;
        private IDomainApiLevel25 handle25 = null;
        private IDomainApiLevel26 handle26 = null;
        private IDomainApiLevel27 handle27 = null;
        private IDomainApiLevel28 handle28 = null;
        private IDomainApiLevel29 handle29 = null;
        private IDomainApiLevel30 handle30 = null;

        /// <summary>
        /// This is the last successful load result, which GetApiLevel and Dispose read. It is null
        /// before a successful Load and again after Dispose.
        /// </summary>
        private LoadResult result = null;
        /// <summary>
        /// This flag is set at the very start of Load, even when loading then fails, so the lazy
        /// Load in each operation is tried only once. After a failed load every handle stays null
        /// and each operation takes its fallback path.
        /// </summary>
        private bool load = false;

        /// <summary>
        /// Tears down in order: the sponsor is closed so it stops renewing leases, the AppDomain is
        /// unloaded, then the shadow-copy directory is disposed. Exceptions are traced rather than
        /// thrown, and result is cleared even after an error, so a second call returns at once.
        /// </summary>
        public void Dispose()
        {
            if (result == null) return;
            try
            {
                result.Sponsor?.Close();
                if (result.Domain != null) AppDomain.Unload(result.Domain);
                if (result.ShadowCopyDir != null) result.ShadowCopyDir.Dispose();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError("DomainApi Dispose with exception: " + ex.ToString());
            }
            result = null;
        }

        /// <summary>
        /// assembly_dir goes to the loader unchanged, and the lazy calls pass null. On failure only
        /// the error code comes back; neither the handles nor result are written.
        /// </summary>
        public LoadErrorCode Load(string assembly_dir = null)
        {
            load = true;
            // Each Load call creates a new SelfLoader.
            var loader = new SelfLoader();
            var t = loader.Load(assembly_dir);

            if (t.ErrorCode != LoadErrorCode.Success)
                return t.ErrorCode;
            handle = t.Instance;
            handle7 = t.Instance7;
            handle8 = t.Instance8;
            handle9 = t.Instance9;
            handle10 = t.Instance10;
            handle11 = t.Instance11;
            handle12 = t.Instance12;
            handle13 = t.Instance13;
            handle14 = t.Instance14;
            handle15 = t.Instance15;
            handle16 = t.Instance16;
            handle17 = t.Instance17;
            handle18 = t.Instance18;
            handle19 = t.Instance19;
            handle20 = t.Instance20;
            handle21 = t.Instance21;
            handle22 = t.Instance22;
            handle23 = t.Instance23;
            handle24 = t.Instance24;
            handle25 = t.Instance25;
            handle26 = t.Instance26;
            handle27 = t.Instance27;
            handle28 = t.Instance28;
            handle29 = t.Instance29;
            handle30 = t.Instance30;
            // result is stored only on success, after all handles, so GetApiLevel and Dispose see
            // the same load the handles came from.
            result = t;
            return t.ErrorCode;
        }

        /// <summary>
        /// Returns the highest level N for which Instance and Instance7 through InstanceN are all
        /// present. It stops at the first missing level and returns the one below it: with Instance
        /// through Instance12 set and Instance13 null the result is 12. It reads result, not the
        /// handle fields, so it returns 0 before Load, after Dispose, after a failed load, or
        /// without the base Instance, and otherwise a value from 6 to 30. Levels above the first
        /// gap are not counted.
        /// </summary>
        public int GetApiLevel() {
            if (result == null || result.ErrorCode != LoadErrorCode.Success)
                return 0;
            if (result.Instance == null)
                return 0;
            if (result.Instance7 == null)
                return 6;
            if (result.Instance8 == null)
                return 7;
            if (result.Instance9 == null)
                return 8;
            if (result.Instance10 == null)
                return 9;
            if (result.Instance11 == null)
                return 10;
            if (result.Instance12 == null)
                return 11;
            if (result.Instance13 == null)
                return 12;
            if (result.Instance14 == null)
                return 13;
            if (result.Instance15 == null)
                return 14;
            if (result.Instance16 == null)
                return 15;
            if (result.Instance17 == null)
                return 16;
            if (result.Instance18 == null)
                return 17;
            if (result.Instance19 == null)
                return 18;
            if (result.Instance20 == null)
                return 19;
            if (result.Instance21 == null)
                return 20;
            if (result.Instance22 == null)
                return 21;
            if (result.Instance23 == null)
                return 22;
            if (result.Instance24 == null)
                return 23;
            if (result.Instance25 == null)
                return 24;
            if (result.Instance26 == null)
                return 25;
            if (result.Instance27 == null)
                return 26;
            if (result.Instance28 == null)
                return 27;
            if (result.Instance29 == null)
                return 28;
            if (result.Instance30 == null)
                return 29;
            return 30;
        }

        /// <summary>
        /// Builds the feature set cumulatively. Each case adds the functions its level introduced,
        /// then jumps with goto case to the level below, so a level collects its own functions plus
        /// those of every lower level down to BasicFunction. Level 0 gives an empty set. Any
        /// unlisted level takes the default label, which shares level 30's body. For example, level
        /// 7 gives AddMessageSection, the five level-6 functions and everything from level 5 down.
        /// </summary>
        public HashSet<ToolFunction> GetSupportFunction()
        {
            var functions = new HashSet<ToolFunction>();
            switch (GetApiLevel()) {
                case 0:
                    break;
                default:
                case 30: functions.Add(ToolFunction.EnableRatioCalculate); functions.Add(ToolFunction.WebSocket);
                    goto case 29;
                case 29: functions.Add(ToolFunction.ChangeVoiceOption);
                    goto case 28;
                case 28: functions.Add(ToolFunction.ClearReservedSection); functions.Add(ToolFunction.AddReservedSection);
                    goto case 27;
                case 27: functions.Add(ToolFunction.ChangeLEDStrip); functions.Add(ToolFunction.AddLEDStrip);
                    goto case 26;
                case 26: functions.Add(ToolFunction.ChangeMIDI);
                    goto case 25;
                case 25: functions.Add(ToolFunction.CyberonAdap);
                    goto case 24;
                case 24: functions.Add(ToolFunction.ChangeEmbeddedFlash);
                    goto case 23;
                case 23: functions.Add(ToolFunction.UpdataWithAdbAndFastboot); functions.Add(ToolFunction.ChangeSpiAccessMode);
                    goto case 22;
                case 22: functions.Add(ToolFunction.BROM);
                    goto case 21;
                case 21: functions.Add(ToolFunction.Refactor);
                    goto case 20;
                case 20: functions.Add(ToolFunction.ExportProject);
                    goto case 19;
                // Level 19 jumps straight to 17, and 18 shares 17's body, so levels 17 and 18
                // produce the same set.
                case 19: functions.Add(ToolFunction.FormatVoiceSection);
                    goto case 17;
                case 18:
                case 17: functions.Add(ToolFunction.MeasureStackSize);
                    goto case 16;
                case 16: functions.Add(ToolFunction.NX1Visualize);
                    goto case 15;
                case 15: functions.Add(ToolFunction.LEDString); functions.Add(ToolFunction.ClearLEDStrip);
                    goto case 14;
                case 14: functions.Add(ToolFunction.GetProjectInformation);
                    goto case 13;
                case 13: functions.Add(ToolFunction.ChangeActionTimebase); functions.Add(ToolFunction.ChangeActionFrameRate);
                    goto case 12;
                case 12: functions.Add(ToolFunction.ChangeMode); functions.Add(ToolFunction.ChangeMelodyDatabase); functions.Add(ToolFunction.DemoProject);
                    goto case 11;
                case 11: functions.Add(ToolFunction.SamplingRate);
                    goto case 10;
                case 10: functions.Add(ToolFunction.Otp);
                    goto case 9;
                case 9: functions.Add(ToolFunction.EmbeddedFlash);
                    goto case 8;
                case 8: functions.Add(ToolFunction.DeepSleep);
                    goto case 7;
                case 7: functions.Add(ToolFunction.AddMessageSection);
                    goto case 6;
                // GetApiLevel never reports anything between 0 and 6, so for any loaded component
                // the walk passes through this level-6 body and then down to BasicFunction.
                case 6: functions.Add(ToolFunction.Qmidi); functions.Add(ToolFunction.HighQuality); functions.Add(ToolFunction.MultiConfiguration); functions.Add(ToolFunction.Rec); functions.Add(ToolFunction.AddAudioSection);
                    goto case 5;
                case 5: functions.Add(ToolFunction.AddStepSection); functions.Add(ToolFunction.DeleteVoiceSection); functions.Add(ToolFunction.ClearVoiceSection);
                    goto case 4;
                case 4: functions.Add(ToolFunction.AddImageSection); functions.Add(ToolFunction.AddVoiceRecognitionSection);
                    goto case 3;
                case 3: functions.Add(ToolFunction.AddUserSection);
                    goto case 2;
                case 2: functions.Add(ToolFunction.AddMusicSection);
                    goto case 1;
                case 1: functions.Add(ToolFunction.BasicFunction);
                    break;
            }
            
            return functions;
        }

        /// <summary>
        /// Needs only the base level and returns false when it is missing.
        /// </summary>
        public bool ExportProject(string inputProjectFilePath,
                                  string outputDirectory)
        {
            if (!load) Load();
            if (handle == null)
                return false;
            return handle.ExportProject(inputProjectFilePath, outputDirectory);
        }

        /// <summary>
        /// Forwards to the cancellable overload with CancellationToken.None, so a build started
        /// here cannot be cancelled.
        /// </summary>
        [Obsolete("請使用具有 cancel 的 API")]
        public OperationResult_Second Build(string inputProjectFilePath,
                                   string outputProjectFilePath,
                                   IProgressHandler progress)
        {
            return Build(inputProjectFilePath,
                outputProjectFilePath,
                progress,
                CancellationToken.None);
        }

        /// <summary>
        /// Runs the newest Build_* method the loaded levels offer and turns older result types into
        /// OperationResult_Third. Progress goes through a MarshalProgressHandler that a
        /// ClientSponsor keeps alive. Cancelling the caller's token is forwarded into the loaded
        /// domain through a cancel source created there.
        /// </summary>
        public OperationResult_Third Build(string inputProjectFilePath,
                                   string outputProjectFilePath,
                                   IProgressHandler progress, CancellationToken cancel,
                                   Stream resourceLogStream = null)
        {
            if (!load) Load();
            // With no progress handler, both the wrapper and the sponsor stay null, and null is
            // passed on as the progress argument.
            var progressMarshal
                = progress == null ? null : new MarshalProgressHandler(progress);
            // Registering the wrapper with the sponsor renews its remoting lease, so it stays
            // reachable from the other domain while the build runs.
            var progressSponsor = progress == null ? null : new ClientSponsor();
            progressSponsor?.Register(progressMarshal);
            // Only level 22 can create a cancel source inside the loaded domain. Below it a
            // NullCancellationTokenSource is used, so the registration and finally block need no
            // null checks, but builds below level 22 receive no cancel argument at all.
            var cancelSourceInDomain = handle22 != null ? handle22.CreateCancelSourceInDomain()
                                                        : new NullCancellationTokenSource();
            // Cancelling the caller's token calls Cancel on the in-domain source. If the token is
            // already cancelled, Register runs the callback at once.
            var cancelRegistration = cancel.Register(() =>
            {
                cancelSourceInDomain.Cancel();
            });
            try
            {
                // Branches run from newest to oldest and the first present handle wins. Level 30
                // is the only one that receives resourceLogStream, which every older branch
                // ignores.
                if (handle30 != null)
                {
                    return handle30.Build_Tenth(
                        inputProjectFilePath, outputProjectFilePath, resourceLogStream,
                        progressMarshal,
                        cancelSourceInDomain);
                }
                if (handle27 != null)
                {
                    return handle27.Build_Ninth(
                        inputProjectFilePath, outputProjectFilePath,
                        progressMarshal,
                        cancelSourceInDomain);
                }
                else if (handle25 != null)
                {
                    return handle25.Build_Eighth(
                        inputProjectFilePath, outputProjectFilePath,
                        progressMarshal,
                        cancelSourceInDomain);
                }
                else if (handle23 != null)
                {
                    return handle23.Build_Seventh(
                        inputProjectFilePath, outputProjectFilePath,
                        progressMarshal,
                        cancelSourceInDomain);
                }
                else if (handle22 != null)
                {
                    // Levels 22 and 21 return results that carry ResourcesInformation, which is
                    // copied over. Levels 19 and below pass on only success and message.
                    var t = handle22.Build_Sixth(
                        inputProjectFilePath, outputProjectFilePath,
                        progressMarshal,
                        cancelSourceInDomain);
                    return new OperationResult_Third(t.Success, t.ErrorMessage)
                    {
                        ResourcesInformation = t.ResourcesInformation
                    };
                }
                else if (handle21 != null)
                {
                    var t = handle21.Build_Fifth(
                        inputProjectFilePath, outputProjectFilePath,
                        progressMarshal);
                    return new OperationResult_Third(t.Success, t.ErrorMessage)
                    {
                        ResourcesInformation = t.ResourcesInformation
                    };
                }
                else if (handle19 != null)
                {
                    var t = handle19.Build_Fourth(
                        inputProjectFilePath, outputProjectFilePath,
                        progressMarshal);
                    return new OperationResult_Third(t.Success, t.ErrorMessage);
                }
                else if (handle18 != null)
                {
                    var t = handle18.Build_Third(
                        inputProjectFilePath, outputProjectFilePath, progressMarshal);
                    return new OperationResult_Third(t.Success, t.ErrorMessage);
                }
                else if (handle14 != null)
                {
                    var t = handle14.Build_Second(
                        inputProjectFilePath, outputProjectFilePath, progressMarshal);
                    return new OperationResult_Third(t.Success, t.ErrorMessage);
                }
                else if (handle7 != null)
                {
                    var t = handle7.Build(
                        inputProjectFilePath, outputProjectFilePath, progressMarshal);
                    return new OperationResult_Third(t.Success, t.ErrorMessage);
                }
                else if (handle != null)
                {
                    // The base level takes no progress handler, so no progress is reported on this
                    // path.
                    var t = handle.Build(inputProjectFilePath, outputProjectFilePath);
                    return new OperationResult_Third(t.Success, t.ErrorMessage);
                }
                // This is reached only when not even the base handle is present, for example after
                // a failed load.
                return new OperationResult_Third(false, "not implement DomainApi6");
            }
            finally
            {
                // The registration is disposed before the source, so a late cancel no longer
                // reaches a disposed source. The sponsor is closed last, after the remote call is
                // done with the progress wrapper.
                cancelRegistration.Dispose();
                cancelSourceInDomain.Dispose();
                progressSponsor?.Close();
            }
        }

        /// <summary>
        /// When the base level is missing, the failure result carries the same message Build uses.
        /// </summary>
        public OperationResult CloneProjectFile(string inputProjectFilePath,
                                              string outputProjectFilePath)
        {
            if (!load) Load();
            if (handle == null)
                return new OperationResult(false, "not implement DomainApi6");
            return handle.CloneProjectFile(inputProjectFilePath, outputProjectFilePath);
        }

        /// <summary>
        /// Returns true when the base level is missing, so the answer then defaults to needing a
        /// rebuild.
        /// </summary>
        public bool NeedReBuild(string inputProjectFilePath)
        {
            if (!load) Load();
            if (handle == null)
                return true;
            return handle.NeedReBuild(inputProjectFilePath);
        }


        /// <summary>
        /// An empty list comes back both when there are no warnings and when the base level is
        /// missing.
        /// </summary>
        public List<string> ExamineBinFileWarning(string inputBinFilePath)
        {
            if (!load) Load();
            if (handle == null)
                return new List<string>();
            return handle.ExamineBinFileWarning(inputBinFilePath);
        }

        public bool GenerateEmptyProjectFile(string outputProjectFilePath, ChipFamily family) {
            if (!load) Load();
            if (handle == null)
                return false;
            return handle.GenerateEmptyProjectFile(outputProjectFilePath, family);
        }

        public bool ClearCyberonVoiceRecognitionSection(string projectFilePath) {
            if (!load) Load();
            if (handle == null)
                return false;
            return handle.ClearCyberonVoiceRecognitionSection(projectFilePath);
        }

        /// <summary>
        /// Level 25 takes the whole list in one call. With only the base level, each file gets its
        /// own call and the loop stops at the first false, so files before the failing one have
        /// already been sent. On that path an empty list returns true without any call.
        /// </summary>
        public bool AddCyberonVoiceRecognitionSection(string projectFilePath, List<string> cyberonVoiceRecognitionFilePaths, bool cyberonVoiceRecognitionAdap) {
            if (!load) Load();
            if (handle25 != null)
            {
                return handle25.AddCyberonVoiceRecognitionSection(projectFilePath, cyberonVoiceRecognitionFilePaths, cyberonVoiceRecognitionAdap);
            }
            else if (handle != null)
            {
                foreach (var file in cyberonVoiceRecognitionFilePaths)
                {
                    if (!handle.AddCyberonVoiceRecognitionSection(projectFilePath, file, cyberonVoiceRecognitionAdap))
                        return false;
                }
                return true;
            }
            else
                return false;
        }

        public bool ClearVoiceSection(string projectFilePath) {
            if (!load) Load();
            if (handle == null)
                return false;
            return handle.ClearVoiceSection(projectFilePath);
        }

        public bool GenerateQMIDIDemoProjectFile(string midiDatabaseFilePath, string outputProjectFilePath, ChipFamily family) {
            if (!load) Load();
            if (handle == null)
                return false;
            return handle.GenerateQMIDIDemoProjectFile(midiDatabaseFilePath, outputProjectFilePath, family);
        }

        /// <summary>
        /// options reaches the component only from level 8 on. On the base level it is dropped, and
        /// the section is added without it.
        /// </summary>
        public bool AddVoiceSection(string projectFilePath, string filePath, VoiceEncodingAlgorithm algorithm, VoiceEncodingBandwidth bandwidth, VoiceEncodingFactor factor, Dictionary<string, object> options = null) {
            if (!load) Load();
            if (handle8 != null)
            {
                return handle8.AddVoiceSection(projectFilePath, filePath, algorithm, bandwidth, factor, options);
            }
            else if(handle != null)
            {
                return handle.AddVoiceSection(projectFilePath, filePath, algorithm, bandwidth, factor);
            }
            return false;
        }

        public bool ClearStep(string projectFilePath) {
            if (!load) Load();
            if (handle == null)
                return false;
            return handle.ClearStep(projectFilePath);
        }

        public bool AddStep(string projectFilePath, int sentenceKey, int sectionType, int sectionIndex) {
            if (!load) Load();
            if (handle == null)
                return false;
            return handle.AddStep(projectFilePath, sentenceKey, sectionType, sectionIndex);
        }

        /// <summary>
        /// Tries levels 28, 24, 17, 13, 11, 10 and then the base level, and wraps the first
        /// non-null answer. A missing handle and a null answer from a present one both move on to
        /// the next older level, and null comes back only when none answers.
        /// </summary>
        public GetProjectInformationResult GetProjectInformation(string intputProjectFilePath) {
            if (!load) Load();
            var t = handle28?.GetProjectInformation_Seventh(intputProjectFilePath);
            if (t != null) return new GetProjectInformationResult(t);
            var t6 = handle24?.GetProjectInformation_Sixth(intputProjectFilePath);
            if (t6 != null) return new GetProjectInformationResult(t6);
            var t5 = handle17?.GetProjectInformation_Fifth(intputProjectFilePath);
            if (t5 != null) return new GetProjectInformationResult(t5);
            var t4 = handle13?.GetProjectInformation_Fourth(intputProjectFilePath);
            if (t4 != null) return new GetProjectInformationResult(t4);
            var t3 = handle11?.GetProjectInformation_Third(intputProjectFilePath);
            if (t3 != null) return new GetProjectInformationResult(t3);
            var t2 = handle10?.GetProjectInformation_Second(intputProjectFilePath);
            if (t2 != null) return new GetProjectInformationResult(t2);
            var t1 = handle?.GetProjectInformation_First(intputProjectFilePath);
            if (t1 != null) return new GetProjectInformationResult(t1);
            return null;
        }

        /// <summary>
        /// Record sections need level 9; without it both record operations return false.
        /// </summary>
        public bool ClearRecordSection(string projectFilePath) {
            if (!load) Load();
            if (handle9 == null)
                return false;
            return handle9.ClearRecordSection(projectFilePath);
        }

        public bool AddRecordSection(string projectFilePath, int romSize, int alignment) {
            if (!load) Load();
            if (handle9 == null)
                return false;
            return handle9.AddRecordSection(projectFilePath, romSize, alignment);
        }

        /// <summary>
        /// Mute sections, the melody database and clearing action sections all need level 12.
        /// </summary>
        public bool ClearMuteSection(string projectFilePath) {
            if (!load) Load();
            if (handle12 == null)
                return false;
            return handle12.ClearMuteSection(projectFilePath);
        }

        public bool AddMuteSection(string projectFilePath, int mute) {
            if (!load) Load();
            if (handle12 == null)
                return false;
            return handle12.AddMuteSection(projectFilePath, mute);
        }

        public bool ChangeMelodyDatabase(string projectFilePath, string filePath, int midiFileCoun) {
            if (!load) Load();
            if (handle12 == null)
                return false;
            return handle12.ChangeMelodyDatabase(projectFilePath, filePath, midiFileCoun);
        }

        public bool ClearActionSection(string projectFilePath) {
            if (!load) Load();
            if (handle12 == null)
                return false;
            return handle12.ClearActionSection(projectFilePath);
        }

        /// <summary>
        /// Follows the same list handling as AddCyberonVoiceRecognitionSection: one call at level
        /// 25, otherwise one call per file on level 12, stopping at the first failure.
        /// </summary>
        public bool AddActionSection(string projectFilePath, List<string> filePaths) {
            if (!load) Load();
            if (handle25 != null)
            {
                return handle25.AddActionSection(projectFilePath, filePaths);
            }
            else
            if (handle12 != null)
            {
                foreach (var file in filePaths)
                {
                    if (!handle12.AddActionSection(projectFilePath, file))
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Changing the action time base and frame rate needs level 13.
        /// </summary>
        public bool ChangeActionOption(string projectFilePath, ulong timeBase, ushort frameRate) {
            if (!load) Load();
            if (handle13 == null)
                return false;
            return handle13.ChangeActionOption(projectFilePath, timeBase, frameRate);
        }

        /// <summary>
        /// Sends the settings in up to two steps. At level 26 a non-null midiConfig is decoded as
        /// UTF-8 and sent first. At level 23 the clock, access mode and flash flag follow, and
        /// &amp;&amp; skips that call if the first step failed. Without level 23 only the system
        /// clock goes through level 15, and the other arguments and ret are not used. At level 24,
        /// for example, ret stays true and the level-23 call decides the result.
        /// </summary>
        public bool ChangeMIDIOption(string projectFilePath, byte systemClock, byte spiAccessMode, bool isEmbeddedFlash, byte[] midiConfig) {
            if (!load) Load();
            var ret = true;
            if (handle26 != null && midiConfig != null)
            {
                ret = handle26.ChangeMIDIOption(projectFilePath, System.Text.UTF8Encoding.UTF8.GetString(midiConfig));
            }
            if (handle23 != null)
            {
                return ret && handle23.ChangeMIDIOption(projectFilePath, systemClock, spiAccessMode, isEmbeddedFlash);
            }
            return handle15 != null && handle15.ChangeSystemClock(projectFilePath, systemClock);
        }

        /// <summary>
        /// Needs level 27. The bytes are decoded as UTF-8 only when it is present, and
        /// Encoding.GetString throws ArgumentNullException for a null array.
        /// </summary>
        public bool ChangeLEDStripOption(string projectFilePath, byte[] ledStripConfig) {
            if (!load) Load();
            return handle27 != null && handle27.ChangeLEDStripOption(projectFilePath, System.Text.UTF8Encoding.UTF8.GetString(ledStripConfig));
        }

        /// <summary>
        /// LED string sections need level 16.
        /// </summary>
        public bool ClearLEDStringSection(string projectFilePath) {
            if (!load) Load();
            if (handle16 == null)
                return false;
            return handle16.ClearLEDStringSection(projectFilePath);
        }

        public bool AddLEDStringSection(string projectFilePath, string filePath, int alignment) {
            if (!load) Load();
            if (handle16 == null)
                return false;
            return handle16.AddLEDStringSection(projectFilePath, filePath, alignment);
        }

        /// <summary>
        /// LED strip sections need level 25, and the whole file list goes over in one call.
        /// </summary>
        public bool ClearLEDStripSection(string projectFilePath) {
            if (!load) Load();
            if (handle25 == null)
                return false;
            return handle25.ClearLEDStripSection(projectFilePath);
        }

        public bool AddLEDStripSection(string projectFilePath, List<string> filePaths, int alignment) {
            if (!load) Load();
            if (handle25 == null)
                return false;
            return handle25.AddLEDStripSection(projectFilePath, filePaths, alignment);
        }

        /// <summary>
        /// Voice tag sections need level 15, the same level ChangeMIDIOption falls back to for the
        /// system clock.
        /// </summary>
        public bool ClearVoiceTagSection(string projectFilePath) {
            if (!load) Load();
            if (handle15 == null)
                return false;
            return handle15.ClearVoiceTagSection(projectFilePath);
        }

        public bool AddVoiceTagSection(string projectFilePath, int romSize, int alignment) {
            if (!load) Load();
            if (handle15 == null)
                return false;
            return handle15.AddVoiceTagSection(projectFilePath, romSize, alignment);
        }

        public bool ClearUserDefinedSection(string projectFilePath) {
            if (!load) Load();
            if (handle20 == null)
                return false;
            return handle20.ClearUserDefinedSection(projectFilePath);
        }

        /// <summary>
        /// Level 25 takes the whole list at once. Level 20 adds one file per call, stopping at the
        /// first failure, so earlier files have already been sent when false is returned.
        /// </summary>
        public bool AddUserDefinedSection(string projectFilePath, List<string> filePaths, int alignment) {
            if (!load) Load();
            if (handle25 != null)
            {
                return handle25.AddUserDefinedSection(projectFilePath, filePaths, alignment);
            } else
            if (handle20 != null)
            {
                foreach (var file in filePaths)
                {
                    if (!handle20.AddUserDefinedSection(projectFilePath, file, alignment))
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reserved sections need level 28, and dataType is passed through unchanged.
        /// </summary>
        public bool ClearReservedSection(string projectFilePath, byte dataType)
        {
            if (!load) Load();
            if (handle28 == null)
                return false;
            return handle28.ClearReservedSection(projectFilePath, dataType);
        }

        public bool AddReservedSection(string projectFilePath, string sectionName, byte dataType, List<string> filePaths, int alignment) {
            if (!load) Load();
            if (handle28 == null)
                return false;
            return handle28.AddReservedSection(projectFilePath, sectionName, dataType, filePaths, alignment);
        }

        /// <summary>
        /// Needs level 29, and the configuration bytes are decoded as UTF-8, as in
        /// ChangeLEDStripOption.
        /// </summary>
        public bool ChangeVoiceOption(string projectFilePath, byte[] voiceConfig) {
            if (!load) Load();
            return handle29 != null && handle29.ChangeVoiceOption(projectFilePath, System.Text.UTF8Encoding.UTF8.GetString(voiceConfig));
        }
    }
}
