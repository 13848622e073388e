/*
 * Turns a voice encoder project for an NY3 chip into a Q-Speech project file, then runs the
 * Q-Speech tool on it. GenerateQc picks a per-chip constant object through GetConstant and trims
 * the sentences to the chip limit. It then gives each voice section and each distinct mute length
 * its own node and writes the XML line by line, wrapping the chip's fixed option and pin lines.
 * QCodeBuild runs Q-Speech on that file, relays its progress, honours cancellation and copies the
 * ROM size it reports into the project. The nested constant classes form an inheritance tree under
 * AbstractNY3BinFileConstant, where each chip overrides only the limits, speeds and XML fragments
 * that differ from its parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.IO;
using System.Threading;
using System.Security.Cryptography;
using Quaneno.Bin;
using Quaneno.Core;
using Quaneno.VoiceEncoder.Core.Factory;
using Quaneno.VoiceEncoder.Core.Collection;
using Quaneno.Audio.Core;
using Quaneno.Tools;
using Quaneno.Tools.QSpeech;
using Quaneno.Tools.QCode;
using Quaneno.Tools.Nyasm;

namespace Quaneno.VoiceEncoder.Core
{
    /// <summary>
    /// Generator for the NY3 chip family. Its overrides plug into the build flow of
    /// AbstractBinFileGenerater, and all chip-specific output comes from the private constant
    /// classes below, which GetConstant picks per call. A new series therefore needs its own
    /// constant class and a case in GetConstant.
    /// </summary>
    class NY3BinFileGenerater : AbstractBinFileGenerater
    {
        protected override BuildStatusTypes GenerateFileStatusType
        {
            get { return BuildStatusTypes.GeneratePrj; }
        }

        /// <summary>
        /// QCodeBuild passes this status to OptionFactory.GetOptionText together with the chip, so
        /// the progress text shown during the Q-Speech run is the BuildPrj text for that chip.
        /// </summary>
        protected override BuildStatusTypes BuildFileStatusType
        {
            get { return BuildStatusTypes.BuildPrj; }
        }

        /// <summary>
        /// Checks the installed tool versions. For each tool that is absent or older than required,
        /// it calls ShowToolUpdateMessage with the tool id and the lowest version accepted. A
        /// negative CompareTo result against the major/minor pair counts as too old.
        /// </summary>
        protected override void VerifyTool(VoiceEncoderProject project, bool download = false)
        {
            IToolInfo toolInfo;

            // The QCode check runs only when download is requested. QSpeech is checked on every
            // call, since it is the tool that QCodeBuild looks up and runs.
            if (download)
            {
                if (!ToolInfoManager.TryGetInfo(ToolId.QCode, out toolInfo)) { ShowToolUpdateMessage(new Tuple<ToolId, ProductVersion>(ToolId.QCode, new ProductVersion("4", "70", "0", "00"))); }
                if (toolInfo.Version.CompareTo(4, 70) < 0) { ShowToolUpdateMessage(new Tuple<ToolId, ProductVersion>(ToolId.QCode, new ProductVersion("4", "70", "0", "00"))); }
            }
            if (!ToolInfoManager.TryGetInfo(ToolId.QSpeech, out toolInfo) || toolInfo.Version.CompareTo(3, 80) < 0) { ShowToolUpdateMessage(new Tuple<ToolId, ProductVersion>(ToolId.QSpeech, new ProductVersion("3", "80", "0", "00"))); }
        }

        /// <summary>
        /// No section-level rule applies to NY3 chips here, so every project passes. Section issues
        /// such as PCM factors or mismatched sample rates are reported as warnings by GenerateQc
        /// instead.
        /// </summary>
        public override bool VerifySection(VoiceEncoderProject project)
        {
            return true;
        }

        /// <summary>
        /// Runs Q-Speech on the project at prjPath and blocks until the tool exits. The result
        /// carries the text of the last Message event, or an empty message if none came. A missing
        /// QSpeech registration or any exception yields E000E, and a cancelled run yields E0016.
        /// </summary>
        protected override BuildResult QCodeBuild(VoiceEncoderProject project, string prjPath, string toolName, System.Action<ErrorEventArgs> warningMessage, CancellationToken cancellationToken, IProgressHandler handler)
        {
            try
            {
                IToolInfo toolInfo;
                // Starts as an empty-message result, and stays that way if the tool raises no
                // Message event before it exits.
                BuildResult result = new BuildResult("");
                // Captured before the tool starts. It is handed to the invoke parameter, and the
                // message handler puts this culture and UI culture back on the thread that raises
                // the event before building the result.
                var originCulture = Thread.CurrentThread.CurrentCulture;
                if (ToolInfoManager.TryGetInfo(ToolId.QSpeech, out toolInfo))
                {
                    EventHandler<QCodeConsoleMessage> onMessage;
                    EventHandler<NyasmConsoleProgress> onProgressChange;
                    // No dialog and no HTML report are requested. Even so, the finally block hands
                    // the .htm path next to prjPath to SecurityDeleteFilePath on every exit path.
                    var parameter = new QSpeechInvokeParameter(prjPath, originCulture) { ShowDialog = false, GenerateHtml = false };
                    // Each message replaces result, so the text of the last message before exit is
                    // returned, and each message also moves progress to 100. The handlers are kept
                    // in locals so they can be detached once the tool exits.
                    parameter.Message += onMessage = (sender, e) =>
                    {
                        Thread.CurrentThread.CurrentCulture = originCulture;
                        Thread.CurrentThread.CurrentUICulture = originCulture;
                        result = new BuildResult(e.MsgText);
                        handler?.ProgressChange(100, OptionFactory.GetOptionText<BuildStatusTypes>(project.Info.Chip.Value, BuildFileStatusType));
                    };
                    // Tool progress is scaled into 0 to 99 with integer division, which leaves 100
                    // to the message handler. For example, 50 becomes 4950 / 100 = 49, and 100
                    // becomes 99.
                    parameter.ProgressChange += onProgressChange = (sender, e) =>
                    {
                        handler?.ProgressChange(e.Progress * 99 / 100, OptionFactory.GetOptionText<BuildStatusTypes>(project.Info.Chip.Value, BuildFileStatusType));
                    };
                    // If cancellation is requested while the tool runs, the callback kills the
                    // process, and that lets WaitForExit below return.
                    cancellationToken.Register(() => { toolInfo.Kill(); });
                    // Invoke starts the tool and WaitForExit blocks this thread until it ends.
                    // Output arrives only through the two handlers attached above.
                    toolInfo.Invoke(parameter);
                    toolInfo.WaitForExit();

                    // Handlers are detached before the outcome is read, so no later event can
                    // overwrite result or report more progress.
                    parameter.Message -= onMessage;
                    parameter.ProgressChange -= onProgressChange;
                    // Checked after the wait, so a killed run reports E0016 instead of whatever
                    // message it had emitted. In that case the project's ROM size is left
                    // unchanged.
                    if (cancellationToken.IsCancellationRequested) { return new BuildResult(MessageFactory.GetMaessage(ErrorCode.E0016)); }

                    // The sample count the tool reports back through the parameter becomes the
                    // project's TotalRomSize, and only for runs that were not cancelled.
                    project.Info.TotalRomSize.Value = parameter.UsedRomSizeInSample;
                    return result;
                }
                return new BuildResult(MessageFactory.GetMaessage(ErrorCode.E000E));
            }
            catch { return new BuildResult(MessageFactory.GetMaessage(ErrorCode.E000E)); }
            finally { OptionFactory.SecurityDeleteFilePath(Path.ChangeExtension(prjPath, "htm")); }
        }

        /// <summary>
        /// Writes the Q-Speech project of the demo. The chip's option, pin and sentence lines come
        /// from its constants; OKY1 ranges over every sentence written. Each voice file the
        /// sentences use becomes a voice node (V000, V001, ...) with its factor and play speed,
        /// and each mute length the steps use a mute node (M000, ...) with the play speed and
        /// length nearest to it. A step is written once per play time. Sentences past the chip's
        /// limit, PCM factors the chip changes and play speeds that differ from the single one
        /// the chip plays are reported as warnings.
        /// </summary>
        protected override BuildResult GenerateQc(VoiceEncoderProject project, string qcFilePath, ExportTypes exportTypes, System.Action<ErrorEventArgs> warningMessage)
        {
            // Every failure in this block is caught below and turned into the generic message for
            // exportTypes, including errors from the constant, the mute search or the file writer;
            // nothing is rethrown to the caller.
            try
            {
                // ICBody.Value is the project's chip series. Series that GetConstant does not list
                // fall back to the NY3CB constant.
                AbstractNY3BinFileConstant constant = GetConstant(project.Info.ICBody.Value);
                // The order of this array fixes the voice labels. The section at index 0 becomes
                // V000, index 1 becomes V001, and so on, both in the Voice node list and in every
                // step that refers to it.
                Section[] sections = SearchDownloadStep(project).ToArray();
                List<Sentence> sentences = project.Sentences.ToList();

                // Sentences beyond the chip limit are dropped after warning W0004. NY3BC has a
                // limit of 1, so a project with three sentences keeps only the first, and both
                // PinOption and the sentence loop see one sentence. The warnings that follow still
                // look at the full section array.
                if (sentences.Count > constant.MaxSentence)
                {
                    warningMessage?.Invoke(new ErrorEventArgs(new Exception(MessageFactory.GetMaessage(ErrorCode.W0004, constant.Series, constant.MaxSentence))));
                    sentences = sentences.Take(constant.MaxSentence).ToList();
                }
                // W0003 comes from the constant. Among the classes here, only NY3AE and NY3LA can
                // return true: they do so when a voice section uses the PCM factor, which their
                // factor string writes as F12.
                if (constant.VoiceSectionFactorWarning(sections))
                {
                    warningMessage?.Invoke(new ErrorEventArgs(new Exception(MessageFactory.GetMaessage(ErrorCode.W0003, constant.Series))));
                }
                // This warning applies only to chips that play every section at one speed. Those
                // are NY3AE and the three constants derived from it: NY3AD, NY3BC and NY3LA.
                if (constant.OnlyPlaySpeed && constant.VoiceSectionPlaySpeechWarning(sections))
                {
                    warningMessage?.Invoke(new ErrorEventArgs(new Exception(MessageFactory.GetMaessage(ErrorCode.W0005, constant.Series))));
                }

                // Distinct keeps first-seen order, so a length's position in this list is its Mxxx
                // label. Lengths 200, 50, 200 give M000 for 200 and M001 for 50. Steps with a null
                // section drop out through the null-conditional test, and only kept sentences are
                // scanned.
                List<int> mutes = sentences.SelectMany(sentence => sentence)
                                           .Where(step => step.Section.Value?.SectionType == SectionType.Mute)
                                           .Select(step => step.MuteLength.Value)
                                           .Distinct()
                                           .ToList();
                // Maps each distinct mute length to the pair chosen by OptimumMute, where Key is
                // the play speed and Value is the aligned length written to the file.
                var optimumMutes = new Dictionary<int, KeyValuePair<int, int>>();
                if (mutes.Count != 0)
                {
                    // The mute lengths are multiples of the body's voice length alignment, up to
                    // its maximum mute length; a body without them cannot hold a mute.
                    NY3MaskRom body = Enum.TryParse(constant.ICBody, out MaskRomId bodyId) ? MaskRomManager.GetBody(bodyId) as NY3MaskRom : null;
                    // A zero or negative alignment would never let the stepping loops in
                    // OptimumMute pass the maximum, so this check must come before them. The
                    // return also happens before the file is opened, so no project file is
                    // written. Projects without mute steps skip the body lookup entirely.
                    if (body == null || body.VoiceLengthAlignment <= 0)
                    {
                        return new BuildResult(GenerateDefaultMessage(exportTypes));
                    }
                    foreach (int mute in mutes)
                    {
                        // Each distinct length is resolved once. The Mute nodes and the mute steps
                        // read the same pair, so a node and every step that names it agree on play
                        // speed.
                        optimumMutes[mute] = constant.OptimumMute(sections, body.VoiceLengthAlignment, body.MaxMuteLength, mute);
                    }
                }

                // Single-speed chips play every section at the speed of the first one.
                Func<Section, int> playSpeedOf = section => constant.OnlyPlaySpeed ? constant.PlaySpeech(sections) : constant.PlaySpeech(new[] { section });

                // FileMode.Create replaces any file already at qcFilePath. With Encoding.UTF8, the
                // writer places a byte order mark before the XML declaration.
                using (StreamWriter sw = new StreamWriter(new FileStream(qcFilePath, FileMode.Create), System.Text.Encoding.UTF8))
                {
                    sw.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
                    sw.WriteLine("<Project version=\"1.10\" product=\"Q-Speech\">");
                    sw.WriteLine("  <InformationGroup>");
                    // SecurityElement.Escape turns characters such as <, & and quotes into XML
                    // entities. This way a chip name or file path containing them still forms a
                    // well-formed attribute.
                    sw.WriteLine($"    <Information name=\"IcName\" text=\"{System.Security.SecurityElement.Escape(constant.ICBody)}\" />");
                    sw.WriteLine($"    <Information name=\"Series\" text=\"{System.Security.SecurityElement.Escape(constant.Series)}\" />");
                    sw.WriteLine("    <Information name=\"Client\" text=\"Quaneno\" />");
                    sw.WriteLine("  </InformationGroup>");

                    sw.WriteLine("  <SettingGroup>");
                    sw.WriteLine("    <Setting>");
                    // The chip's options go inside Setting. For the NY3AE-derived constants this
                    // includes a PlaySpeed picked from the first section's sample rate, while
                    // NY3CB writes a fixed F4300 and NY3DB, NY3MA and NY3WA write a fixed F8000.
                    foreach (string line in constant.Option(sections))
                    {
                        sw.WriteLine(line);
                    }
                    sw.WriteLine("    </Setting>");
                    // The argument is the index of the last kept sentence, and every constant
                    // except NY3BC writes it as OKY1's Range. Five sentences give 4, and no
                    // sentences give -1. NY3BC ignores it and writes -1.
                    foreach (string line in constant.PinOption(sentences.Count - 1))
                    {
                        sw.WriteLine(line);
                    }
                    sw.WriteLine("  </SettingGroup>");

                    sw.WriteLine("  <SectionGroup>");
                    sw.WriteLine("    <Section name=\"Voice\">");
                    foreach (Section section in sections)
                    {
                        // One node per section, in array order. ageStamp is the voice file's last
                        // write time in ticks, read when this file is generated. playspeed is F
                        // plus the number from playSpeedOf, for example F8000, and factor is the
                        // chip's text for the section's factor.
                        sw.WriteLine($"      <Node songFile=\"{System.Security.SecurityElement.Escape(section.Path.Value)}\" mute=\"0\" factor=\"{constant.VoiceEncodingFactorString(section.Factor.Value)}\" ageStamp=\"{File.GetLastWriteTime(section.Path.Value).Ticks}\" playspeed=\"F{playSpeedOf(section)}\" />");
                    }
                    sw.WriteLine("    </Section>");
                    sw.WriteLine("    <Section name=\"Mute\">");
                    // Nodes are written in the order of the mutes list, so the Mxxx labels used in
                    // the steps point at the right node.
                    foreach (int mute in mutes)
                    {
                        sw.WriteLine($"      <Node mute=\"{optimumMutes[mute].Value}\" playspeed=\"F{optimumMutes[mute].Key}\" />");
                    }
                    sw.WriteLine("    </Section>");
                    sw.WriteLine("  </SectionGroup>");

                    sw.WriteLine("  <PinGroup>");
                    // The chip's PinGroup-level options come before the OKY1 sentence pin, and
                    // that pin holds every kept sentence.
                    foreach (string line in constant.SentenceOption)
                    {
                        sw.WriteLine(line);
                    }
                    sw.WriteLine("    <SentencePin name=\"OKY1\">");
                    sw.WriteLine("      <SentenceGroup>");
                    for (int sentenceIndex = 0; sentenceIndex < sentences.Count; sentenceIndex++)
                    {
                        // Sentences are named by their position after truncation, starting at 0.
                        // This lines up with the Range of 0 to Count - 1 that PinOption writes for
                        // OKY1.
                        sw.WriteLine($"        <Sentence name=\"{sentenceIndex}\">");
                        foreach (Step step in sentences[sentenceIndex])
                        {
                            string label;
                            int playSpeed;
                            // Inside this switch, continue moves on to the next step of the
                            // foreach. So a step with no section, with a type other than Voice or
                            // Mute, or with a voice section missing from the array writes no line
                            // at all.
                            switch (step.Section.Value?.SectionType)
                            {
                                case SectionType.Voice:
                                    // Matching is by reference on Itme, not by path or value. A
                                    // step is found only if its section holds the very same Itme
                                    // object as an entry of sections.
                                    int voiceIndex = Array.FindIndex(sections, section => ReferenceEquals(section.Itme, step.Section.Value.Itme));
                                    if (voiceIndex < 0)
                                    {
                                        continue;
                                    }
                                    // D3 pads the index to at least three digits, so index 7 gives
                                    // V007 and index 1000 gives V1000.
                                    label = $"V{voiceIndex:D3}";
                                    // Uses the speed of the matched section. On single-speed chips
                                    // every voice step therefore carries the one chip speed, and
                                    // on the others each step gets its own section's nearest
                                    // speed.
                                    playSpeed = playSpeedOf(sections[voiceIndex]);
                                    break;
                                case SectionType.Mute:
                                    // Every mute length in a kept sentence was collected into
                                    // mutes and optimumMutes, so IndexOf and the lookup both find
                                    // it. The step carries the chosen play speed, not the raw
                                    // length.
                                    label = $"M{mutes.IndexOf(step.MuteLength.Value):D3}";
                                    playSpeed = optimumMutes[step.MuteLength.Value].Key;
                                    break;
                                default:
                                    continue;
                            }
                            // A step is repeated as identical Step lines, as many times as
                            // TimeInteger(step.Time.Value) returns. A count of 3 writes three
                            // lines, and a count of 0 or less writes none.
                            for (int time = 0; time < TimeInteger(step.Time.Value); time++)
                            {
                                sw.WriteLine($"          <Step sectionname=\"{label}\" playspeed=\"F{playSpeed}\" />");
                            }
                        }
                        sw.WriteLine("        </Sentence>");
                    }
                    sw.WriteLine("      </SentenceGroup>");
                    sw.WriteLine("    </SentencePin>");
                    foreach (string line in constant.OtherSentence)
                    {
                        sw.WriteLine(line);
                    }
                    sw.WriteLine("  </PinGroup>");
                    sw.WriteLine("</Project>");
                }
            }
            catch
            {
                // Any exception while building or writing gives the generic message for
                // exportTypes, even if part of the file at qcFilePath had already been written.
                return new BuildResult(GenerateDefaultMessage(exportTypes));
            }
            // Success means an empty message, and it is returned only if the file exists after
            // writing. Otherwise the generic message for exportTypes is returned.
            return new BuildResult(File.Exists(qcFilePath) ? string.Empty : GenerateDefaultMessage(exportTypes));
        }

        /// <summary>
        /// Maps the chip series to a freshly created constant, so the list properties of one call
        /// are not shared with another. Any series not listed here gets the NY3CB constant.
        /// </summary>
        private static AbstractNY3BinFileConstant GetConstant(Quaneno.Core.ChipSeries chipSeries)
        {
            switch (chipSeries)
            {
                case Quaneno.Core.ChipSeries.NY3AD: return new NY3ADBinFileConstant();
                case Quaneno.Core.ChipSeries.NY3AE: return new NY3AEBinFileConstant();
                case Quaneno.Core.ChipSeries.NY3BC: return new NY3BCBinFileConstant();
                case Quaneno.Core.ChipSeries.NY3CB: return new NY3CBBinFileConstant();
                case Quaneno.Core.ChipSeries.NY3DB: return new NY3DBBinFileConstant();
                case Quaneno.Core.ChipSeries.NY3LA: return new NY3LABinFileConstant();
                case Quaneno.Core.ChipSeries.NY3MA: return new NY3MABinFileConstant();
                case Quaneno.Core.ChipSeries.NY3WA_BIT4: return new NY3WABit4BinFileConstant();
                case Quaneno.Core.ChipSeries.NY3WA_BIT5: return new NY3WABit5BinFileConstant();
                default: return new NY3CBBinFileConstant();
            }
        }

        /// <summary>
        /// Collects each voice file path used by any step, paired with its FileName. If a new path
        /// shares a FileName with a path already collected, it throws E000D naming both the new
        /// path and the earlier one. Two folders each holding a file with the same FileName trigger
        /// it.
        /// </summary>
        protected override void VerifyEdit(VoiceEncoderProject project)
        {
            var lists = new Dictionary<string, string>();
            // The query is lazy, so the ContainsKey filter sees entries added by earlier
            // iterations. A path used by several steps is therefore examined only once.
            foreach (var step in project.Sentences.SelectMany(sentence => sentence.Cast<Step>(), (sentence, step) => new { sentence, step }).Where(e => e.step.Section.Value.SectionType == SectionType.Voice).Where(e => !lists.ContainsKey(e.step.Section.Value.Path.Value)).Select(e => e.step))
            {
                if (!lists.ContainsValue(step.Section.Value.FileName))
                {
                    lists.Add(step.Section.Value.Path.Value, step.Section.Value.FileName);
                }
                else
                {
                    // A FileName is added only when no entry holds it yet, so at most one entry
                    // matches. The loop throws on that first match.
                    foreach (var list in lists.Where(list => list.Value == step.Section.Value.FileName))
                    {
                        throw new Exception(MessageFactory.GetMaessage(ErrorCode.E000D, step.Section.Value.Path.Value, list.Key));
                    }
                }
            }
        }

        /// <summary>
        /// Base of the per-chip constants that GenerateQc reads its limits, play speeds and XML
        /// fragments from. The defaults here are: no sentence limit, factor names written as they
        /// are, the speed nearest to the first section, and a mute search over every play speed.
        /// Subclasses form chains such as NY3AD from NY3AE and NY3DB from NY3CB, overriding only
        /// what differs.
        /// </summary>
        private abstract class AbstractNY3BinFileConstant
        {
            /// <summary>
            /// int.MaxValue means the Take in GenerateQc never trims anything. Every concrete chip
            /// constant sets its own limit through its own override or an inherited one.
            /// </summary>
            internal virtual int MaxSentence { get { return int.MaxValue; } }
            /// <summary>
            /// F1 to F12 and PCM map to text of the same name, and any other value falls back to
            /// F6. The table is rebuilt on each call.
            /// </summary>
            internal virtual string VoiceEncodingFactorString(VoiceEncodingFactor type)
            {
                var dictionary = new Dictionary<VoiceEncodingFactor, string>
                {
                    { VoiceEncodingFactor.F1, "F1" }, { VoiceEncodingFactor.F2, "F2" }, { VoiceEncodingFactor.F3, "F3" }, { VoiceEncodingFactor.F4, "F4" },
                    { VoiceEncodingFactor.F5, "F5" }, { VoiceEncodingFactor.F6, "F6" }, { VoiceEncodingFactor.F7, "F7" }, { VoiceEncodingFactor.F8, "F8" },
                    { VoiceEncodingFactor.F9, "F9" }, { VoiceEncodingFactor.F10, "F10" }, { VoiceEncodingFactor.F11, "F11" }, { VoiceEncodingFactor.F12, "F12" },{VoiceEncodingFactor.PCM, "PCM"}
                };
                return dictionary[dictionary.ContainsKey(type) ? type : VoiceEncodingFactor.F6];
            }

            /// <summary>
            /// Picks the entry of PlaySpeedCollection nearest to the sample rate of sections[0];
            /// later sections have no effect. With no sections the result is 8000. For example,
            /// NY3AE at 11025 gives distances of 975 to 12000, 125 to 10900 and 1025 to 10000, so
            /// 10900 is returned.
            /// </summary>
            internal virtual int PlaySpeech(Section[] sections)
            {
                var optimumPlaySpeed = 8000;
                if (sections.Length >= 1)
                {
                    // Maps each speed to its distance from the first section's sample rate. For
                    // 16000 on NY3CB, 17100 maps to 1100 and 15000 maps to 1000.
                    var playSpeedList = PlaySpeedCollection.ToDictionary(playSpeed => playSpeed, list => Math.Abs(sections[0].SampleRate - list));
                    var minimum = int.MaxValue;
                    foreach (var keyValueData in playSpeedList)
                    {
                        // An equal distance is skipped, so on a tie the speed the loop reached
                        // first is kept.
                        if (keyValueData.Value >= minimum) { continue; }
                        minimum = keyValueData.Value;
                        optimumPlaySpeed = keyValueData.Key;
                    }
                }
                return optimumPlaySpeed;
            }

            /// <summary>
            /// The speeds the chip can be set to, used by PlaySpeech and OptimumMute. ToDictionary
            /// in PlaySpeech throws on duplicate keys, so the values must be unique.
            /// </summary>
            internal abstract int[] PlaySpeedCollection { get; }
            /// <summary>
            /// The chip name written to IcName. GenerateQc also parses it as a MaskRomId to find
            /// the body whose alignment and maximum mute length it uses.
            /// </summary>
            internal abstract string ICBody { get; }
            internal abstract string Series { get; }
            /// <summary>
            /// True when any section's sample rate differs from the chosen speed, the first section
            /// included. A single 11025 section gets 10900 on NY3AE and so raises the warning on
            /// its own.
            /// </summary>
            internal virtual bool VoiceSectionPlaySpeechWarning(Section[] sections)
            {
                var optimumPlaySpeed = PlaySpeech(sections);
                return sections.Any(section => section.SampleRate != optimumPlaySpeed);
            }
            /// <summary>
            /// Option returns the lines inside Setting, and PinOption returns the Pin elements of
            /// SettingGroup. SentenceOption gives the lines at the top of PinGroup, and
            /// OtherSentence gives any SentencePin elements written after OKY1. Each string carries
            /// its own leading spaces.
            /// </summary>
            internal abstract List<string> Option(Section[] sections);
            internal abstract List<string> PinOption(int sentenceIndex);
            internal abstract List<string> SentenceOption { get; }
            internal abstract List<string> OtherSentence { get; }

            /// <summary>
            /// For each play speed, finds the multiple of alignment up to max_voice_length whose
            /// value data * 1000 / speed comes closest to mute. It then returns the speed and
            /// length with the smallest distance overall. On NY3CB with alignment 100, maximum 1000
            /// and mute 50, 24000 at best reaches 41.7, while 20000 at 1000 gives exactly 50, so
            /// (20000, 1000) is returned.
            /// </summary>
            internal virtual KeyValuePair<int, int> OptimumMute(Section[] sections, int alignment, int max_voice_length, int mute)
            {
                // Holds the best distance and best length per speed. They are seeded with MaxValue
                // and alignment, so a speed that never finds a candidate loses every comparison.
                Dictionary<int, double> sampleRateDataList = new Dictionary<int, double>();
                Dictionary<int, int> maxLengthDataList = new Dictionary<int, int>();
                foreach (var i in PlaySpeedCollection)
                {
                    sampleRateDataList.Add(i, double.MaxValue);
                    maxLengthDataList.Add(i, alignment);
                }
                // Lengths run alignment, 2 * alignment and so on up to the maximum. The alignment
                // > 0 check in GenerateQc keeps this loop finite.
                for (int data = alignment; data <= max_voice_length; data += alignment)
                {
                    foreach (var i in PlaySpeedCollection)
                    {
                        double diff = Math.Abs((data * 1000.0) / i - mute);
                        // The strict comparison keeps the shorter length when two lengths are
                        // equally close.
                        if (diff < sampleRateDataList[i])
                        {
                            sampleRateDataList[i] = diff;
                            maxLengthDataList[i] = data;
                        }
                    }
                }
                // If alignment exceeds max_voice_length, no candidate exists and every distance
                // stays MaxValue. The result is then the default pair (8000, alignment).
                double trueDiff = double.MaxValue; int resultPlaySpeed = 8000; int resultValue = alignment;
                foreach (var i in PlaySpeedCollection)
                {
                    // The strict comparison keeps the earlier speed in PlaySpeedCollection on a
                    // tie, so a zero distance found first can never be replaced.
                    if (sampleRateDataList[i] < trueDiff)
                    {
                        trueDiff = sampleRateDataList[i];
                        resultPlaySpeed = i;
                        resultValue = maxLengthDataList[i];
                    }
                }
                return new KeyValuePair<int, int>(resultPlaySpeed, resultValue);
            }

            internal abstract bool VoiceSectionFactorWarning(Section[] sections);
            internal abstract bool OnlySection { get; }
            internal abstract bool OnlyPlaySpeed { get; }
        }

        /// <summary>
        /// Reuses every NY3AE setting but always writes F6 as the factor, whatever the section
        /// uses. A PCM section is therefore not reported here.
        /// </summary>
        private class NY3ADBinFileConstant : NY3AEBinFileConstant
        {
            internal override string ICBody { get { return MaskRomId.NY3AD.ToString(); } }
            internal override string Series { get { return "NY3AD"; } }
            internal override string VoiceEncodingFactorString(VoiceEncodingFactor type) { return "F6"; }
            internal override bool VoiceSectionFactorWarning(Section[] sections) { return false; }
        }

        /// <summary>
        /// Single-speed chip with at most 16 sentences. Every voice node, mute node and step uses
        /// the speed PlaySpeech picks from the first section, and that speed is also written as the
        /// PlaySpeed option. NY3AD, NY3BC and NY3LA derive from it.
        /// </summary>
        private class NY3AEBinFileConstant : AbstractNY3BinFileConstant
        {
            internal override int MaxSentence { get { return 16; } }
            internal override string Series { get { return "NY3AE"; } }
            internal override string ICBody { get { return MaskRomId.NY3AE.ToString(); } }
            internal override List<string> OtherSentence { get { return new List<string>(); } }
            internal override bool OnlySection { get { return true; } }
            internal override bool OnlyPlaySpeed { get { return true; } }

            /// <summary>
            /// Ordered from fastest to slowest, and this order decides ties in PlaySpeech and
            /// OptimumMute. The getter builds a new array on each read.
            /// </summary>
            internal override int[] PlaySpeedCollection
            {
                get { return new int[] { 20000, 17100, 15000, 13300, 12000, 10900, 10000, 9200, 8600, 8000, 7500, 7100, 6700, 6300, 6000, 5700, 5500, 5200, 5000, 4800, 4600, 4400, 4300, 4100, 4000, 3900, 3800 }; }
            }

            internal override List<string> Option(Section[] sections)
            {
                // F plus the chosen speed, for example F10900 for an 11025 first section. It
                // matches the playspeed attribute written on every node and step of this chip.
                var optimumPlaySpeed = "F" + PlaySpeech(sections);
                return new List<string>
                {
                    "      <Option name=\"VDD\" text=\"V30\" />",
                    "      <Option name=\"PlaySpeed\" text=\"" + optimumPlaySpeed + "\" />",
                    "      <Option name=\"PowerOnPlay\" text=\"Disabled\" />",
                    "      <Option name=\"PowerOnLoop\" text=\"Disabled\" />",
                    "      <Option name=\"PWM\" text=\"Normal\" />"
                };
            }
            /// <summary>
            /// OKY1 is the only pin, and its Range is the last sentence index passed in by
            /// GenerateQc.
            /// </summary>
            internal override List<string> PinOption(int sentenceIndex)
            {
                return new List<string>
                {
                    "    <Pin name=\"OKY1\">",
                    "      <Option name=\"IO\" text=\"Input\" />",
                    "      <Option name=\"InputType\" text=\"CDS_M15\" />",
                    "      <Option name=\"EL\" text=\"Level\" />",
                    "      <Option name=\"UH\" text=\"Unhold\" />",
                    "      <Option name=\"RI\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce\" text=\"Long\" />",
                    "      <Option name=\"TriggerFunction\" text=\"Sequential\" />",
                    $"      <Option name=\"Range\" text=\"{sentenceIndex}\" />",
                    "      <Option name=\"Range_2nd\" text=\"-1\" />",
                    "      <Option name=\"OutputType\" text=\"Busy_LowActive\" />",
                    "      <Option name=\"EL_2nd\" text=\"Edge\" />",
                    "      <Option name=\"UH_2nd\" text=\"Unhold\" />",
                    "      <Option name=\"RI_2nd\" text=\"Retrigger\" />",
                    "    </Pin>"
                };
            }

            /// <summary>
            /// Both PopSentence options are -1. NY3AD and NY3LA also use this list, since neither
            /// replaces it.
            /// </summary>
            internal override List<string> SentenceOption { get; } = new List<string>
            {
                "    <Option name=\"PopSentence\" text=\"-1\" />",
                "    <Option name=\"PopSentence_2nd\" text=\"-1\" />"
            };

            /// <summary>
            /// PCM sections are written with F12, and VoiceSectionFactorWarning below reports when
            /// that happens. Every other factor goes through the base table.
            /// </summary>
            internal override string VoiceEncodingFactorString(VoiceEncodingFactor type)
            {
                return type != VoiceEncodingFactor.PCM ? base.VoiceEncodingFactorString(type) : "F12";
            }
            /// <summary>
            /// Reads the factor through the IGuiVoiceSectionOption&lt;VoiceEncodingFactor&gt;
            /// interface and only looks at voice sections.
            /// </summary>
            internal override bool VoiceSectionFactorWarning(Section[] sections) { return sections.Any(section => section.SectionType == SectionType.Voice && ((IGuiVoiceSectionOption<VoiceEncodingFactor>)section.Factor).Value == VoiceEncodingFactor.PCM); }

            /// <summary>
            /// Searches only the chip speed from PlaySpeech, since all sections and mutes play at
            /// it. At 8000 with alignment 100, maximum 1000 and mute 50, length 400 gives 400 *
            /// 1000 / 8000 = 50, so (8000, 400) is returned.
            /// </summary>
            internal override KeyValuePair<int, int> OptimumMute(Section[] sections, int alignment, int max_voice_length, int mute)
            {
                int optimumPlaySpeed = PlaySpeech(sections);
                double trueDiff = double.MaxValue; int resultValue = alignment;
                for (int data = alignment; data <= max_voice_length; data += alignment)
                {
                    {
                        double diff = Math.Abs((data * 1000.0) / optimumPlaySpeed - mute);
                        if (diff < trueDiff) { trueDiff = diff; resultValue = data; }
                    }
                }

                var playSpeed = 8000;
                var maxValue = alignment;
                // A distance below MaxValue means at least one length was tried. Otherwise the
                // pair falls back to (8000, alignment), as in the base search.
                if (trueDiff < double.MaxValue) { playSpeed = optimumPlaySpeed; maxValue = resultValue; }

                return new KeyValuePair<int, int>(playSpeed, maxValue);
            }
        }

        /// <summary>
        /// One-sentence variant of NY3AE. It fixes the OKY1 range at -1, makes IO1 an output pin
        /// with its own empty sentence pin, and sets PopSentence to 0. It keeps the single play
        /// speed and mute search, and PCM still becomes F12 through the inherited factor string,
        /// but no factor warning is raised.
        /// </summary>
        private class NY3BCBinFileConstant : NY3AEBinFileConstant
        {
            internal override int MaxSentence { get { return 1; } }
            internal override string Series { get { return "NY3BC"; } }
            internal override string ICBody { get { return MaskRomId.NY3BC.ToString(); } }

            /// <summary>
            /// PlaySpeed is chosen the same way as in NY3AE, with feedback, toggle and
            /// sentence-sequence options in place of PWM.
            /// </summary>
            internal override List<string> Option(Section[] sections)
            {
                var optimumPlaySpeed = "F" + PlaySpeech(sections);
                return new List<string>
                {
                    "      <Option name=\"VDD\" text=\"V30\" />",
                    "      <Option name=\"PlaySpeed\" text=\"" + optimumPlaySpeed + "\" />",
                    "      <Option name=\"PowerOnPlay\" text=\"Disabled\" />",
                    "      <Option name=\"PowerOnLoop\" text=\"Disabled\" />",
                    "      <Option name=\"InternalFeedback\" text=\"None\" />",
                    "      <Option name=\"ToggleOnOff\" text=\"Disabled\" />",
                    "      <Option name=\"SentenceSeq\" text=\"Disabled\" />"
                };
            }
            /// <summary>
            /// sentenceIndex is not used here, so the OKY1 Range is always -1 for this chip.
            /// </summary>
            internal override List<string> PinOption(int sentenceIndex)
            {
                return new List<string>
                {
                    "    <Pin name=\"OKY1\">",
                    "      <Option name=\"IO\" text=\"Input\" />",
                    "      <Option name=\"InputType\" text=\"CDS_M15\" />",
                    "      <Option name=\"EL\" text=\"Level\" />",
                    "      <Option name=\"UH\" text=\"Unhold\" />",
                    "      <Option name=\"RI\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce\" text=\"Long\" />",
                    "      <Option name=\"Range\" text=\"-1\" />",
                    "      <Option name=\"Range_2nd\" text=\"-1\" />",
                    "      <Option name=\"OutputType\" text=\"Stop_HighPulse\" />",
                    "      <Option name=\"EL_2nd\" text=\"Edge\" />",
                    "      <Option name=\"UH_2nd\" text=\"Unhold\" />",
                    "      <Option name=\"RI_2nd\" text=\"Retrigger\" />",
                    "    </Pin>",
                    "    <Pin name=\"IO1\">",
                    "      <Option name=\"IO\" text=\"Output\" />",
                    "      <Option name=\"InputType\" text=\"Floating\" />",
                    "      <Option name=\"EL\" text=\"Edge\" />",
                    "      <Option name=\"UH\" text=\"Unhold\" />",
                    "      <Option name=\"RI\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce\" text=\"Long\" />",
                    "      <Option name=\"Range\" text=\"-1\" />",
                    "      <Option name=\"Range_2nd\" text=\"-1\" />",
                    "      <Option name=\"OutputType\" text=\"Busy_LowActive\" />",
                    "      <Option name=\"EL_2nd\" text=\"Edge\" />",
                    "      <Option name=\"UH_2nd\" text=\"Unhold\" />",
                    "      <Option name=\"RI_2nd\" text=\"Retrigger\" />",
                    "    </Pin>"
                };
            }

            /// <summary>
            /// PopSentence is 0 here rather than the -1 of NY3AE.
            /// </summary>
            internal override List<string> SentenceOption { get; } = new List<string>
            {
                "    <Option name=\"PopSentence\" text=\"0\" />",
                "    <Option name=\"PopSentence_2nd\" text=\"-1\" />"
            };

            /// <summary>
            /// Adds an empty sentence pin for IO1 after the OKY1 sentence pin.
            /// </summary>
            internal override List<string> OtherSentence { get; } = new List<string>
            {
                "    <SentencePin name=\"IO1\">",
                "      <SentenceGroup />",
                "    </SentencePin>"
            };
            internal override bool VoiceSectionFactorWarning(Section[] sections) { return false; }
        }

        /// <summary>
        /// Multi-speed chip with at most 32 sentences and 28 play speeds from 24000 down to 3800.
        /// Each voice node and step uses the speed nearest its own section's sample rate, mutes use
        /// the best speed from the whole list, and PCM is written as PCM. NY3DB, NY3MA and both
        /// NY3WA variants derive from it.
        /// </summary>
        private class NY3CBBinFileConstant : AbstractNY3BinFileConstant
        {
            internal override int MaxSentence { get { return 32; } }
            internal override string Series { get { return "NY3CB"; } }
            internal override string ICBody { get { return MaskRomId.NY3CB.ToString(); } }
            internal override List<string> OtherSentence { get { return new List<string>(); } }
            internal override bool OnlySection { get { return false; } }
            internal override bool OnlyPlaySpeed { get { return false; } }

            internal override int[] PlaySpeedCollection
            {
                get { return new int[] { 24000, 20000, 17100, 15000, 13300, 12000, 10900, 10000, 9200, 8600, 8000, 7500, 7100, 6700, 6300, 6000, 5700, 5500, 5200, 5000, 4800, 4600, 4400, 4300, 4100, 4000, 3900, 3800 }; }
            }

            /// <summary>
            /// The PlaySpeed option is fixed at F4300 whatever the sections are. The playspeed
            /// attributes on nodes and steps carry each section's own speed.
            /// </summary>
            internal override List<string> Option(Section[] sections)
            {
                return new List<string>
                {
                    "      <Option name=\"VDD\" text=\"V30\" />",
                    "      <Option name=\"PlaySpeed\" text=\"F4300\" />",
                    "      <Option name=\"PowerOnPlay\" text=\"Disabled\" />",
                    "      <Option name=\"PowerOnLoop\" text=\"Disabled\" />",
                    "      <Option name=\"InternalFeedback\" text=\"None\" />",
                    "      <Option name=\"ToggleOnOff\" text=\"Disabled\" />",
                    "      <Option name=\"POPInterupt\" text=\"Disabled\" />",
                    "      <Option name=\"LVR\" text=\"Enabled\" />",
                    "      <Option name=\"PWM\" text=\"Normal\" />",
                    "      <Option name=\"AntiNoise\" text=\"Enabled\" />",
                    "      <Option name=\"POPInterupt_2nd\" text=\"Disabled\" />"
                };
            }
            /// <summary>
            /// Declares OKY1 as the input pin spanning all sentences, plus output pins IO1 and IO2.
            /// Of the three, only IO2 has Reset ON.
            /// </summary>
            internal override List<string> PinOption(int sentenceIndex)
            {
                return new List<string>
                {
                    "    <Pin name=\"OKY1\">",
                    "      <Option name=\"IO\" text=\"Input\" />",
                    "      <Option name=\"InputType\" text=\"CDS_M15\" />",
                    "      <Option name=\"EL\" text=\"Level\" />",
                    "      <Option name=\"UH\" text=\"Unhold\" />",
                    "      <Option name=\"RI\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce\" text=\"Long\" />",
                    "      <Option name=\"TriggerFunction\" text=\"Sequential\" />",
                    $"      <Option name=\"Range\" text=\"{sentenceIndex}\" />",
                    "      <Option name=\"Range_2nd\" text=\"-1\" />",
                    "      <Option name=\"OutputType\" text=\"Stop_HighPulse\" />",
                    "      <Option name=\"Reset\" text=\"OFF\" />",
                    "      <Option name=\"SinkCurrent\" text=\"Normal\" />",
                    "      <Option name=\"EL_2nd\" text=\"Edge\" />",
                    "      <Option name=\"UH_2nd\" text=\"Unhold\" />",
                    "      <Option name=\"RI_2nd\" text=\"Retrigger\" />",
                    "    </Pin>",
                    "    <Pin name=\"IO1\">",
                    "      <Option name=\"IO\" text=\"Output\" />",
                    "      <Option name=\"InputType\" text=\"CDS_M15\" />",
                    "      <Option name=\"EL\" text=\"Edge\" />",
                    "      <Option name=\"UH\" text=\"Unhold\" />",
                    "      <Option name=\"RI\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce\" text=\"Long\" />",
                    "      <Option name=\"TriggerFunction\" text=\"Sequential\" />",
                    "      <Option name=\"Range\" text=\"-1\" />",
                    "      <Option name=\"Range_2nd\" text=\"-1\" />",
                    "      <Option name=\"OutputType\" text=\"Busy_LowActive\" />",
                    "      <Option name=\"Reset\" text=\"OFF\" />",
                    "      <Option name=\"SinkCurrent\" text=\"Normal\" />",
                    "      <Option name=\"EL_2nd\" text=\"Edge\" />",
                    "      <Option name=\"UH_2nd\" text=\"Unhold\" />",
                    "      <Option name=\"RI_2nd\" text=\"Retrigger\" />",
                    "    </Pin>",
                    "    <Pin name=\"IO2\">",
                    "      <Option name=\"IO\" text=\"Output\" />",
                    "      <Option name=\"InputType\" text=\"CDS_M15\" />",
                    "      <Option name=\"EL\" text=\"Edge\" />",
                    "      <Option name=\"UH\" text=\"Unhold\" />",
                    "      <Option name=\"RI\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce\" text=\"Long\" />",
                    "      <Option name=\"TriggerFunction\" text=\"Sequential\" />",
                    "      <Option name=\"Range\" text=\"-1\" />",
                    "      <Option name=\"Range_2nd\" text=\"-1\" />",
                    "      <Option name=\"OutputType\" text=\"Busy_LowActive\" />",
                    "      <Option name=\"Reset\" text=\"ON\" />",
                    "      <Option name=\"SinkCurrent\" text=\"Normal\" />",
                    "      <Option name=\"EL_2nd\" text=\"Edge\" />",
                    "      <Option name=\"UH_2nd\" text=\"Unhold\" />",
                    "      <Option name=\"RI_2nd\" text=\"Retrigger\" />",
                    "    </Pin>"
                };
            }

            internal override List<string> SentenceOption { get; } = new List<string>
            {
                "    <Option name=\"PopSentence\" text=\"-1\" />",
                "    <Option name=\"PopSentence_2nd\" text=\"-1\" />"
            };
            internal override bool VoiceSectionFactorWarning(Section[] sections) { return false; }
        }

        /// <summary>
        /// Raises the limit to 128 sentences and writes a larger option set, five pins and empty
        /// sentence pins for OKY2, OKY1_2nd and OKY2_2nd. Play speeds, the mute search and factor
        /// handling come from NY3CB.
        /// </summary>
        private class NY3DBBinFileConstant : NY3CBBinFileConstant
        {
            internal override int MaxSentence { get { return 128; } }
            internal override string Series { get { return "NY3DB"; } }
            internal override string ICBody { get { return MaskRomId.NY3DB.ToString(); } }

            /// <summary>
            /// PlaySpeed is fixed at F8000, and OKY1Sentence is T128, the same count as
            /// MaxSentence.
            /// </summary>
            internal override List<string> Option(Section[] sections)
            {
                return new List<string>
                {
                    "      <Option name=\"VDD\" text=\"V30\" />",
                    "      <Option name=\"PlaySpeed\" text=\"F8000\" />",
                    "      <Option name=\"PowerOnPlay\" text=\"Disabled\" />",
                    "      <Option name=\"PowerOnLoop\" text=\"Disabled\" />",
                    "      <Option name=\"InternalFeedback\" text=\"None\" />",
                    "      <Option name=\"ToggleOnOff\" text=\"Disabled\" />",
                    "      <Option name=\"ToggleOnOff_Key\" text=\"OKY1\" />",
                    "      <Option name=\"POPInterupt\" text=\"Disabled\" />",
                    "      <Option name=\"LVR\" text=\"Enabled\" />",
                    "      <Option name=\"PWM\" text=\"Normal\" />",
                    "      <Option name=\"AntiNoise\" text=\"Disabled\" />",
                    "      <Option name=\"MotorRecover\" text=\"Disabled\" />",
                    "      <Option name=\"MotorRecover_Signal\" text=\"DC\" />",
                    "      <Option name=\"MotorRecover_InputPin\" text=\"OKY2\" />",
                    "      <Option name=\"PauseResume\" text=\"Disabled\" />",
                    "      <Option name=\"ModeSwitch\" text=\"Disabled\" />",
                    "      <Option name=\"ModeSwitch_Key\" text=\"IO3\" />",
                    "      <Option name=\"TableRandom\" text=\"Disabled\" />",
                    "      <Option name=\"OKY1Sentence\" text=\"T128\" />",
                    "      <Option name=\"KeyPriority\" text=\"FirstKey\" />",
                    "      <Option name=\"SpecialSC\" text=\"Disabled\" />",
                    "      <Option name=\"SpecialSC_Key\" text=\"IO3\" />",
                    "      <Option name=\"POPInterupt_2nd\" text=\"Disabled\" />"
                };
            }

            /// <summary>
            /// OKY1 spans every sentence. OKY2 is an output with Range -1, IO1 to IO3 are outputs
            /// with Range 0, and each pin names OKY1 or OKY2 as its SentenceType.
            /// </summary>
            internal override List<string> PinOption(int sentenceIndex)
            {
                return new List<string>
                {
                    "    <Pin name=\"OKY1\">",
                    "      <Option name=\"IO\" text=\"Input\" />",
                    "      <Option name=\"InputType\" text=\"CDS_M15\" />",
                    "      <Option name=\"EL\" text=\"Level\" />",
                    "      <Option name=\"UH\" text=\"Unhold\" />",
                    "      <Option name=\"RI\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce\" text=\"Long\" />",
                    "      <Option name=\"TriggerFunction\" text=\"Sequential\" />",
                    $"      <Option name=\"Range\" text=\"{sentenceIndex}\" />",
                    "      <Option name=\"Range_2nd\" text=\"-1\" />",
                    "      <Option name=\"OutputType\" text=\"Busy_LowActive\" />",
                    "      <Option name=\"Reset\" text=\"OFF\" />",
                    "      <Option name=\"SinkCurrent\" text=\"Normal\" />",
                    "      <Option name=\"EL_2nd\" text=\"Edge\" />",
                    "      <Option name=\"UH_2nd\" text=\"Unhold\" />",
                    "      <Option name=\"RI_2nd\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce_2nd\" text=\"Long\" />",
                    "      <Option name=\"SentenceType\" text=\"OKY1\" />",
                    "      <Option name=\"SentenceType_2nd\" text=\"OKY1\" />",
                    "    </Pin>",
                    "    <Pin name=\"OKY2\">",
                    "      <Option name=\"IO\" text=\"Output\" />",
                    "      <Option name=\"InputType\" text=\"CDS_M15\" />",
                    "      <Option name=\"EL\" text=\"Edge\" />",
                    "      <Option name=\"UH\" text=\"Unhold\" />",
                    "      <Option name=\"RI\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce\" text=\"Long\" />",
                    "      <Option name=\"TriggerFunction\" text=\"Sequential\" />",
                    "      <Option name=\"Range\" text=\"-1\" />",
                    "      <Option name=\"Range_2nd\" text=\"-1\" />",
                    "      <Option name=\"OutputType\" text=\"Busy_LowActive\" />",
                    "      <Option name=\"Reset\" text=\"OFF\" />",
                    "      <Option name=\"SinkCurrent\" text=\"Normal\" />",
                    "      <Option name=\"EL_2nd\" text=\"Edge\" />",
                    "      <Option name=\"UH_2nd\" text=\"Unhold\" />",
                    "      <Option name=\"RI_2nd\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce_2nd\" text=\"Long\" />",
                    "      <Option name=\"SentenceType\" text=\"OKY2\" />",
                    "      <Option name=\"SentenceType_2nd\" text=\"OKY2\" />",
                    "    </Pin>",
                    "    <Pin name=\"IO1\">",
                    "      <Option name=\"IO\" text=\"Output\" />",
                    "      <Option name=\"InputType\" text=\"CDS_M15\" />",
                    "      <Option name=\"EL\" text=\"Edge\" />",
                    "      <Option name=\"UH\" text=\"Unhold\" />",
                    "      <Option name=\"RI\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce\" text=\"Long\" />",
                    "      <Option name=\"TriggerFunction\" text=\"Sequential\" />",
                    "      <Option name=\"Range\" text=\"0\" />",
                    "      <Option name=\"Range_2nd\" text=\"0\" />",
                    "      <Option name=\"OutputType\" text=\"Busy_LowActive\" />",
                    "      <Option name=\"Reset\" text=\"ON\" />",
                    "      <Option name=\"SinkCurrent\" text=\"Normal\" />",
                    "      <Option name=\"EL_2nd\" text=\"Edge\" />",
                    "      <Option name=\"UH_2nd\" text=\"Unhold\" />",
                    "      <Option name=\"RI_2nd\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce_2nd\" text=\"Long\" />",
                    "      <Option name=\"SentenceType\" text=\"OKY1\" />",
                    "      <Option name=\"SentenceType_2nd\" text=\"OKY1\" />",
                    "    </Pin>",
                    "    <Pin name=\"IO2\">",
                    "      <Option name=\"IO\" text=\"Output\" />",
                    "      <Option name=\"InputType\" text=\"CDS_M15\" />",
                    "      <Option name=\"EL\" text=\"Edge\" />",
                    "      <Option name=\"UH\" text=\"Unhold\" />",
                    "      <Option name=\"RI\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce\" text=\"Long\" />",
                    "      <Option name=\"TriggerFunction\" text=\"Sequential\" />",
                    "      <Option name=\"Range\" text=\"0\" />",
                    "      <Option name=\"Range_2nd\" text=\"0\" />",
                    "      <Option name=\"OutputType\" text=\"Busy_LowActive\" />",
                    "      <Option name=\"Reset\" text=\"ON\" />",
                    "      <Option name=\"SinkCurrent\" text=\"Normal\" />",
                    "      <Option name=\"EL_2nd\" text=\"Edge\" />",
                    "      <Option name=\"UH_2nd\" text=\"Unhold\" />",
                    "      <Option name=\"RI_2nd\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce_2nd\" text=\"Long\" />",
                    "      <Option name=\"SentenceType\" text=\"OKY1\" />",
                    "      <Option name=\"SentenceType_2nd\" text=\"OKY1\" />",
                    "    </Pin>",
                    "    <Pin name=\"IO3\">",
                    "      <Option name=\"IO\" text=\"Output\" />",
                    "      <Option name=\"InputType\" text=\"CDS_M15\" />",
                    "      <Option name=\"EL\" text=\"Edge\" />",
                    "      <Option name=\"UH\" text=\"Unhold\" />",
                    "      <Option name=\"RI\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce\" text=\"Long\" />",
                    "      <Option name=\"TriggerFunction\" text=\"Sequential\" />",
                    "      <Option name=\"Range\" text=\"0\" />",
                    "      <Option name=\"Range_2nd\" text=\"0\" />",
                    "      <Option name=\"OutputType\" text=\"Busy_LowActive\" />",
                    "      <Option name=\"Reset\" text=\"ON\" />",
                    "      <Option name=\"SinkCurrent\" text=\"Normal\" />",
                    "      <Option name=\"EL_2nd\" text=\"Edge\" />",
                    "      <Option name=\"UH_2nd\" text=\"Unhold\" />",
                    "      <Option name=\"RI_2nd\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce_2nd\" text=\"Long\" />",
                    "      <Option name=\"SentenceType\" text=\"OKY1\" />",
                    "      <Option name=\"SentenceType_2nd\" text=\"OKY1\" />",
                    "    </Pin>"
                };
            }

            /// <summary>
            /// PopSentence 0 and SentenceType OKY1 at PinGroup level, matching the SentenceType
            /// options on the pins.
            /// </summary>
            internal override List<string> SentenceOption { get; } = new List<string>
            {
                "    <Option name=\"PopSentence\" text=\"0\" />",
                "    <Option name=\"PopSentence_2nd\" text=\"0\" />",
                "    <Option name=\"SentenceType\" text=\"OKY1\" />",
                "    <Option name=\"SentenceType_2nd\" text=\"OKY1\" />"
            };

            internal override List<string> OtherSentence { get; } = new List<string>
            {
                "    <SentencePin name=\"OKY2\">",
                "      <SentenceGroup />",
                "    </SentencePin>",
                "    <SentencePin name=\"OKY1_2nd\">",
                "      <SentenceGroup />",
                "    </SentencePin>",
                "    <SentencePin name=\"OKY2_2nd\">",
                "      <SentenceGroup />",
                "    </SentencePin>"
            };
        }

        /// <summary>
        /// Keeps NY3AE's single speed, 16-sentence limit, PCM-to-F12 mapping with its warning, and
        /// sentence options. It changes only the option lines and the five pins, OKY1 and IO1 to
        /// IO4.
        /// </summary>
        private class NY3LABinFileConstant : NY3AEBinFileConstant
        {
            internal override string Series { get { return "NY3LA"; } }
            internal override string ICBody { get { return MaskRomId.NY3LA.ToString(); } }

            /// <summary>
            /// PlaySpeed is chosen as in NY3AE. The loop and PWM toggle options are all written as
            /// disabled.
            /// </summary>
            internal override List<string> Option(Section[] sections)
            {
                var optimumPlaySpeed = "F" + PlaySpeech(sections);
                return new List<string>
                {
                    "      <Option name=\"VDD\" text=\"V30\" />",
                    "      <Option name=\"PlaySpeed\" text=\"" + optimumPlaySpeed + "\" />",
                    "      <Option name=\"PowerOnPlay\" text=\"Disabled\" />",
                    "      <Option name=\"PowerOnLoop\" text=\"Disabled\" />",
                    "      <Option name=\"ToggleOnOff\" text=\"Disabled\" />",
                    "      <Option name=\"POPInterupt\" text=\"Disabled\" />",
                    "      <Option name=\"AntiNoise\" text=\"Disabled\" />",
                    "      <Option name=\"LoopOnOff\" text=\"Disabled\" />",
                    "      <Option name=\"EdgeLoop\" text=\"Disabled\" />",
                    "      <Option name=\"LoopEnd\" text=\"Disabled\" />",
                    "      <Option name=\"POPInterupt_2nd\" text=\"Disabled\" />",
                    "      <Option name=\"PWMToggle\" text=\"Disabled\" />",
                    "      <Option name=\"PWMToggle_Key\" text=\"IO3\" />",
                    "      <Option name=\"PWMToggle_Debounce\" text=\"Long\" />",
                    "      <Option name=\"PWMToggle_PlayEndReset\" text=\"OFF\" />"
                };
            }

            /// <summary>
            /// OKY1's Range is the last sentence index. IO1 to IO4 are outputs with OutputCurrent
            /// C50. The leading spaces vary between some lines, which only changes the file's
            /// indentation.
            /// </summary>
            internal override List<string> PinOption(int sentenceIndex)
            {
                return new List<string>
                {
                    "    <Pin name=\"OKY1\">",
                    "      <Option name=\"IO\" text=\"Input\" />",
                    "      <Option name=\"InputType\" text=\"CDS_M15\" />",
                    "      <Option name=\"EL\" text=\"Level\" />",
                    "      <Option name=\"UH\" text=\"Unhold\" />",
                    "      <Option name=\"RI\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce\" text=\"Long\" />",
                    "      <Option name=\"TriggerFunction\" text=\"Sequential\" />",
                    $"      <Option name=\"Range\" text=\"{sentenceIndex}\" />",
                    "      <Option name=\"Range_2nd\" text=\"-1\" />",
                    "      <Option name=\"OutputType\" text=\"Busy_LowActive\" />",
                    "      <Option name=\"Reset\" text=\"OFF\" />",
                    "      <Option name=\"NoiseTrigger\" text=\"Disabled\" />",
                    "      <Option name=\"OutputCurrent\" text=\"C50\" />",
                    "      <Option name=\"EL_2nd\" text=\"Edge\" />",
                    "      <Option name=\"UH_2nd\" text=\"Unhold\" />",
                    "      <Option name=\"RI_2nd\" text=\"Retrigger\" />",
                    "    </Pin>",
                    "   <Pin name=\"IO1\">",
                    "      <Option name=\"IO\" text=\"Output\" />",
                    "      <Option name=\"InputType\" text=\"CDS_M15\" />",
                    "      <Option name=\"EL\" text=\"Edge\" />",
                    "      <Option name=\"UH\" text=\"Unhold\" />",
                    "      <Option name=\"RI\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce\" text=\"Long\" />",
                    "     <Option name=\"TriggerFunction\" text=\"Sequential\" />",
                    "      <Option name=\"Range\" text=\"-1\" />",
                    "      <Option name=\"Range_2nd\" text=\"-1\" />",
                    "      <Option name=\"OutputType\" text=\"Busy_LowActive\" />",
                    "      <Option name=\"Reset\" text=\"OFF\" />",
                    "      <Option name=\"NoiseTrigger\" text=\"Disabled\" />",
                    "      <Option name=\"OutputCurrent\" text=\"C50\" />",
                    "      <Option name=\"EL_2nd\" text=\"Edge\" />",
                    "     <Option name=\"UH_2nd\" text=\"Unhold\" />",
                    "      <Option name=\"RI_2nd\" text=\"Retrigger\" />",
                    "    </Pin>",
                    "    <Pin name=\"IO2\">",
                    "      <Option name=\"IO\" text=\"Output\" />",
                    "      <Option name=\"InputType\" text=\"CDS_M15\" />",
                    "      <Option name=\"EL\" text=\"Edge\" />",
                    "     <Option name=\"UH\" text=\"Unhold\" />",
                    "     <Option name=\"RI\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce\" text=\"Long\" />",
                    "      <Option name=\"TriggerFunction\" text=\"Sequential\" />",
                    "      <Option name=\"Range\" text=\"-1\" />",
                    "      <Option name=\"Range_2nd\" text=\"-1\" />",
                    "      <Option name=\"OutputType\" text=\"Busy_LowActive\" />",
                    "      <Option name=\"Reset\" text=\"OFF\" />",
                    "      <Option name=\"NoiseTrigger\" text=\"Disabled\" />",
                    "      <Option name=\"OutputCurrent\" text=\"C50\" />",
                    "      <Option name=\"EL_2nd\" text=\"Edge\" />",
                    "      <Option name=\"UH_2nd\" text=\"Unhold\" />",
                    "      <Option name=\"RI_2nd\" text=\"Retrigger\" />",
                    "    </Pin>",
                    "    <Pin name=\"IO3\">",
                    "      <Option name=\"IO\" text=\"Output\" />",
                    "      <Option name=\"InputType\" text=\"CDS_M15\" />",
                    "      <Option name=\"EL\" text=\"Edge\" />",
                    "      <Option name=\"UH\" text=\"Unhold\" />",
                    "      <Option name=\"RI\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce\" text=\"Long\" />",
                    "      <Option name=\"TriggerFunction\" text=\"Sequential\" />",
                    "      <Option name=\"Range\" text=\"-1\" />",
                    "      <Option name=\"Range_2nd\" text=\"-1\" />",
                    "      <Option name=\"OutputType\" text=\"Busy_LowActive\" />",
                    "      <Option name=\"Reset\" text=\"OFF\" />",
                    "      <Option name=\"NoiseTrigger\" text=\"Disabled\" />",
                    "      <Option name=\"OutputCurrent\" text=\"C50\" />",
                    "      <Option name=\"EL_2nd\" text=\"Edge\" />",
                    "      <Option name=\"UH_2nd\" text=\"Unhold\" />",
                    "      <Option name=\"RI_2nd\" text=\"Retrigger\" />",
                    "    </Pin>",
                    "    <Pin name=\"IO4\">",
                    "      <Option name=\"IO\" text=\"Output\" />",
                    "      <Option name=\"InputType\" text=\"CDS_M15\" />",
                    "      <Option name=\"EL\" text=\"Edge\" />",
                    "      <Option name=\"UH\" text=\"Unhold\" />",
                    "     <Option name=\"RI\" text=\"Retrigger\" />",
                    "     <Option name=\"Debounce\" text=\"Long\" />",
                    "      <Option name=\"TriggerFunction\" text=\"Sequential\" />",
                    "      <Option name=\"Range\" text=\"-1\" />",
                    "      <Option name=\"Range_2nd\" text=\"-1\" />",
                    "      <Option name=\"OutputType\" text=\"Busy_LowActive\" />",
                    "      <Option name=\"Reset\" text=\"OFF\" />",
                    "      <Option name=\"NoiseTrigger\" text=\"Disabled\" />",
                    "      <Option name=\"OutputCurrent\" text=\"C50\" />",
                    "      <Option name=\"EL_2nd\" text=\"Edge\" />",
                    "      <Option name=\"UH_2nd\" text=\"Unhold\" />",
                    "      <Option name=\"RI_2nd\" text=\"Retrigger\" />",
                    "    </Pin>"
                };
            }
        }

        /// <summary>
        /// 128-sentence chip whose ICBody comes from OtpId rather than MaskRomId. Its options fix
        /// PlaySpeed at F8000 and EncodeType at BIT4, and OKY1_2nd gets an empty sentence pin.
        /// Sentence options, speeds and factor handling are those of NY3CB.
        /// </summary>
        private class NY3MABinFileConstant : NY3CBBinFileConstant
        {
            internal override int MaxSentence { get { return 128; } }
            internal override string Series { get { return "NY3MA"; } }
            internal override string ICBody { get { return OtpId.NY3MA.ToString(); } }

            internal override List<string> Option(Section[] sections)
            {
                return new List<string>
                {
                    "      <Option name=\"VDD\" text=\"V30\" />",
                    "      <Option name=\"PlaySpeed\" text=\"F8000\" />",
                    "      <Option name=\"PowerOnPlay\" text=\"Disabled\" />",
                    "      <Option name=\"PowerOnLoop\" text=\"Disabled\" />",
                    "      <Option name=\"InternalFeedback\" text=\"None\" />",
                    "      <Option name=\"ToggleOnOff\" text=\"Disabled\" />",
                    "      <Option name=\"ToggleOnOff_Key\" text=\"OKY1\" />",
                    "      <Option name=\"POPInterupt\" text=\"Disabled\" />",
                    "      <Option name=\"LVR\" text=\"Enabled\" />",
                    "      <Option name=\"PWM\" text=\"Normal\" />",
                    "      <Option name=\"AntiNoise\" text=\"Disabled\" />",
                    "      <Option name=\"PauseResume\" text=\"Disabled\" />",
                    "      <Option name=\"ModeSwitch\" text=\"Disabled\" />",
                    "      <Option name=\"TableRandom\" text=\"Disabled\" />",
                    "      <Option name=\"KeyPriority\" text=\"FirstKey\" />",
                    "      <Option name=\"POPInterupt_2nd\" text=\"Disabled\" />",
                    "      <Option name=\"EncodeType\" text=\"BIT4\" />"
                };
            }

            /// <summary>
            /// Pins OKY1 (the input spanning all sentences), OKY2, IO1, IO2 and IO3. OKY2 and IO3
            /// use Busy_HighActive output, while OKY1, IO1 and IO2 use Stop_HighPulse.
            /// </summary>
            internal override List<string> PinOption(int sentenceIndex)
            {
                return new List<string>
                {
                    "    <Pin name=\"OKY1\">",
                    "      <Option name=\"IO\" text=\"Input\" />",
                    "      <Option name=\"InputType\" text=\"CDS_M15\" />",
                    "      <Option name=\"EL\" text=\"Level\" />",
                    "      <Option name=\"UH\" text=\"Unhold\" />",
                    "      <Option name=\"RI\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce\" text=\"Long\" />",
                    "      <Option name=\"TriggerFunction\" text=\"Sequential\" />",
                    $"      <Option name=\"Range\" text=\"{sentenceIndex}\" />",
                    "      <Option name=\"Range_2nd\" text=\"-1\" />",
                    "      <Option name=\"OutputType\" text=\"Stop_HighPulse\" />",
                    "      <Option name=\"Reset\" text=\"OFF\" />",
                    "      <Option name=\"SinkCurrent\" text=\"Normal\" />",
                    "      <Option name=\"EL_2nd\" text=\"Edge\" />",
                    "      <Option name=\"UH_2nd\" text=\"Unhold\" />",
                    "      <Option name=\"RI_2nd\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce_2nd\" text=\"Long\" />",
                    "    </Pin>",
                    "    <Pin name=\"OKY2\">",
                    "      <Option name=\"IO\" text=\"Output\" />",
                    "      <Option name=\"InputType\" text=\"CDS_M15\" />",
                    "      <Option name=\"EL\" text=\"Edge\" />",
                    "      <Option name=\"UH\" text=\"Unhold\" />",
                    "      <Option name=\"RI\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce\" text=\"Long\" />",
                    "      <Option name=\"TriggerFunction\" text=\"Sequential\" />",
                    "      <Option name=\"Range\" text=\"-1\" />",
                    "      <Option name=\"Range_2nd\" text=\"-1\" />",
                    "      <Option name=\"OutputType\" text=\"Busy_HighActive\" />",
                    "      <Option name=\"Reset\" text=\"OFF\" />",
                    "      <Option name=\"SinkCurrent\" text=\"Normal\" />",
                    "      <Option name=\"EL_2nd\" text=\"Edge\" />",
                    "      <Option name=\"UH_2nd\" text=\"Unhold\" />",
                    "      <Option name=\"RI_2nd\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce_2nd\" text=\"Long\" />",
                    "    </Pin>",
                    "    <Pin name=\"IO1\">",
                    "      <Option name=\"IO\" text=\"Output\" />",
                    "      <Option name=\"InputType\" text=\"CDS_M15\" />",
                    "      <Option name=\"EL\" text=\"Edge\" />",
                    "      <Option name=\"UH\" text=\"Unhold\" />",
                    "      <Option name=\"RI\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce\" text=\"Long\" />",
                    "      <Option name=\"TriggerFunction\" text=\"Sequential\" />",
                    "      <Option name=\"Range\" text=\"-1\" />",
                    "      <Option name=\"Range_2nd\" text=\"-1\" />",
                    "      <Option name=\"OutputType\" text=\"Stop_HighPulse\" />",
                    "      <Option name=\"Reset\" text=\"ON\" />",
                    "      <Option name=\"SinkCurrent\" text=\"Normal\" />",
                    "      <Option name=\"EL_2nd\" text=\"Edge\" />",
                    "      <Option name=\"UH_2nd\" text=\"Unhold\" />",
                    "      <Option name=\"RI_2nd\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce_2nd\" text=\"Long\" />",
                    "    </Pin>",
                    "    <Pin name=\"IO2\">",
                    "      <Option name=\"IO\" text=\"Output\" />",
                    "      <Option name=\"InputType\" text=\"CDS_M15\" />",
                    "      <Option name=\"EL\" text=\"Edge\" />",
                    "      <Option name=\"UH\" text=\"Unhold\" />",
                    "      <Option name=\"RI\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce\" text=\"Long\" />",
                    "      <Option name=\"TriggerFunction\" text=\"Sequential\" />",
                    "      <Option name=\"Range\" text=\"-1\" />",
                    "      <Option name=\"Range_2nd\" text=\"-1\" />",
                    "      <Option name=\"OutputType\" text=\"Stop_HighPulse\" />",
                    "      <Option name=\"Reset\" text=\"ON\" />",
                    "      <Option name=\"SinkCurrent\" text=\"Normal\" />",
                    "      <Option name=\"EL_2nd\" text=\"Edge\" />",
                    "      <Option name=\"UH_2nd\" text=\"Unhold\" />",
                    "      <Option name=\"RI_2nd\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce_2nd\" text=\"Long\" />",
                    "    </Pin>",
                    "    <Pin name=\"IO3\">",
                    "      <Option name=\"IO\" text=\"Output\" />",
                    "      <Option name=\"InputType\" text=\"CDS_M15\" />",
                    "      <Option name=\"EL\" text=\"Edge\" />",
                    "      <Option name=\"UH\" text=\"Unhold\" />",
                    "      <Option name=\"RI\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce\" text=\"Long\" />",
                    "      <Option name=\"TriggerFunction\" text=\"Sequential\" />",
                    "      <Option name=\"Range\" text=\"-1\" />",
                    "      <Option name=\"Range_2nd\" text=\"-1\" />",
                    "      <Option name=\"OutputType\" text=\"Busy_HighActive\" />",
                    "      <Option name=\"Reset\" text=\"ON\" />",
                    "      <Option name=\"SinkCurrent\" text=\"Normal\" />",
                    "      <Option name=\"EL_2nd\" text=\"Edge\" />",
                    "      <Option name=\"UH_2nd\" text=\"Unhold\" />",
                    "      <Option name=\"RI_2nd\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce_2nd\" text=\"Long\" />",
                    "    </Pin>"
                };
            }

            internal override List<string> OtherSentence { get; } = new List<string>
            {
                "    <SentencePin name=\"OKY1_2nd\">",
                "      <SentenceGroup />",
                "    </SentencePin>"
            };
        }

        /// <summary>
        /// Shared settings for the two NY3WA encodings: the 128-sentence limit, an OtpId body and
        /// the F8000 option set of NY3MA, with EncodeType left to the subclass. GetConstant maps
        /// NY3WA_BIT4 and NY3WA_BIT5 to the two subclasses below.
        /// </summary>
        private abstract class NY3WABinFileConstant : NY3CBBinFileConstant
        {
            internal override int MaxSentence { get { return 128; } }
            internal override string Series { get { return "NY3WA"; } }
            internal override string ICBody { get { return OtpId.NY3WA.ToString(); } }
            /// <summary>
            /// The text written as the EncodeType option, supplied by each subclass.
            /// </summary>
            internal abstract string EncodeType { get; }

            /// <summary>
            /// Same option lines as NY3MA, except that EncodeType comes from the subclass instead
            /// of a fixed BIT4.
            /// </summary>
            internal override List<string> Option(Section[] sections)
            {
                return new List<string>
                {
                    "      <Option name=\"VDD\" text=\"V30\" />",
                    "      <Option name=\"PlaySpeed\" text=\"F8000\" />",
                    "      <Option name=\"PowerOnPlay\" text=\"Disabled\" />",
                    "      <Option name=\"PowerOnLoop\" text=\"Disabled\" />",
                    "      <Option name=\"InternalFeedback\" text=\"None\" />",
                    "      <Option name=\"ToggleOnOff\" text=\"Disabled\" />",
                    "      <Option name=\"ToggleOnOff_Key\" text=\"OKY1\" />",
                    "      <Option name=\"POPInterupt\" text=\"Disabled\" />",
                    "      <Option name=\"LVR\" text=\"Enabled\" />",
                    "      <Option name=\"PWM\" text=\"Normal\" />",
                    "      <Option name=\"AntiNoise\" text=\"Disabled\" />",
                    "      <Option name=\"PauseResume\" text=\"Disabled\" />",
                    "      <Option name=\"ModeSwitch\" text=\"Disabled\" />",
                    "      <Option name=\"TableRandom\" text=\"Disabled\" />",
                    "      <Option name=\"KeyPriority\" text=\"FirstKey\" />",
                    "      <Option name=\"POPInterupt_2nd\" text=\"Disabled\" />",
                    "      <Option name=\"EncodeType\" text=\"" + EncodeType + "\" />"
                };
            }

            /// <summary>
            /// OKY1 is the input spanning all sentences. OKY2 and IO1 to IO3 are outputs, and every
            /// pin uses Stop_HighPulse.
            /// </summary>
            internal override List<string> PinOption(int sentenceIndex)
            {
                return new List<string>
                {
                    "    <Pin name=\"OKY1\">",
                    "      <Option name=\"IO\" text=\"Input\" />",
                    "      <Option name=\"InputType\" text=\"CDS_M15\" />",
                    "      <Option name=\"EL\" text=\"Level\" />",
                    "      <Option name=\"UH\" text=\"Unhold\" />",
                    "      <Option name=\"RI\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce\" text=\"Long\" />",
                    "      <Option name=\"TriggerFunction\" text=\"Sequential\" />",
                    $"      <Option name=\"Range\" text=\"{sentenceIndex}\" />",
                    "      <Option name=\"Range_2nd\" text=\"-1\" />",
                    "      <Option name=\"OutputType\" text=\"Stop_HighPulse\" />",
                    "      <Option name=\"Reset\" text=\"OFF\" />",
                    "      <Option name=\"SinkCurrent\" text=\"Normal\" />",
                    "      <Option name=\"EL_2nd\" text=\"Edge\" />",
                    "      <Option name=\"UH_2nd\" text=\"Unhold\" />",
                    "      <Option name=\"RI_2nd\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce_2nd\" text=\"Long\" />",
                    "    </Pin>",
                    "    <Pin name=\"OKY2\">",
                    "      <Option name=\"IO\" text=\"Output\" />",
                    "      <Option name=\"InputType\" text=\"CDS_M15\" />",
                    "      <Option name=\"EL\" text=\"Edge\" />",
                    "      <Option name=\"UH\" text=\"Unhold\" />",
                    "      <Option name=\"RI\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce\" text=\"Long\" />",
                    "      <Option name=\"TriggerFunction\" text=\"Sequential\" />",
                    "      <Option name=\"Range\" text=\"-1\" />",
                    "      <Option name=\"Range_2nd\" text=\"-1\" />",
                    "      <Option name=\"OutputType\" text=\"Stop_HighPulse\" />",
                    "      <Option name=\"Reset\" text=\"OFF\" />",
                    "      <Option name=\"SinkCurrent\" text=\"Normal\" />",
                    "      <Option name=\"EL_2nd\" text=\"Edge\" />",
                    "      <Option name=\"UH_2nd\" text=\"Unhold\" />",
                    "      <Option name=\"RI_2nd\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce_2nd\" text=\"Long\" />",
                    "    </Pin>",
                    "    <Pin name=\"IO1\">",
                    "      <Option name=\"IO\" text=\"Output\" />",
                    "      <Option name=\"InputType\" text=\"CDS_M15\" />",
                    "      <Option name=\"EL\" text=\"Edge\" />",
                    "      <Option name=\"UH\" text=\"Unhold\" />",
                    "      <Option name=\"RI\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce\" text=\"Long\" />",
                    "      <Option name=\"TriggerFunction\" text=\"Sequential\" />",
                    "      <Option name=\"Range\" text=\"-1\" />",
                    "      <Option name=\"Range_2nd\" text=\"-1\" />",
                    "      <Option name=\"OutputType\" text=\"Stop_HighPulse\" />",
                    "      <Option name=\"Reset\" text=\"ON\" />",
                    "      <Option name=\"SinkCurrent\" text=\"Normal\" />",
                    "      <Option name=\"EL_2nd\" text=\"Edge\" />",
                    "      <Option name=\"UH_2nd\" text=\"Unhold\" />",
                    "      <Option name=\"RI_2nd\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce_2nd\" text=\"Long\" />",
                    "    </Pin>",
                    "    <Pin name=\"IO2\">",
                    "      <Option name=\"IO\" text=\"Output\" />",
                    "      <Option name=\"InputType\" text=\"CDS_M15\" />",
                    "      <Option name=\"EL\" text=\"Edge\" />",
                    "      <Option name=\"UH\" text=\"Unhold\" />",
                    "      <Option name=\"RI\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce\" text=\"Long\" />",
                    "      <Option name=\"TriggerFunction\" text=\"Sequential\" />",
                    "      <Option name=\"Range\" text=\"-1\" />",
                    "      <Option name=\"Range_2nd\" text=\"-1\" />",
                    "      <Option name=\"OutputType\" text=\"Stop_HighPulse\" />",
                    "      <Option name=\"Reset\" text=\"ON\" />",
                    "      <Option name=\"SinkCurrent\" text=\"Normal\" />",
                    "      <Option name=\"EL_2nd\" text=\"Edge\" />",
                    "      <Option name=\"UH_2nd\" text=\"Unhold\" />",
                    "      <Option name=\"RI_2nd\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce_2nd\" text=\"Long\" />",
                    "    </Pin>",
                    "    <Pin name=\"IO3\">",
                    "      <Option name=\"IO\" text=\"Output\" />",
                    "      <Option name=\"InputType\" text=\"CDS_M15\" />",
                    "      <Option name=\"EL\" text=\"Edge\" />",
                    "      <Option name=\"UH\" text=\"Unhold\" />",
                    "      <Option name=\"RI\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce\" text=\"Long\" />",
                    "      <Option name=\"TriggerFunction\" text=\"Sequential\" />",
                    "      <Option name=\"Range\" text=\"-1\" />",
                    "      <Option name=\"Range_2nd\" text=\"-1\" />",
                    "      <Option name=\"OutputType\" text=\"Stop_HighPulse\" />",
                    "      <Option name=\"Reset\" text=\"ON\" />",
                    "      <Option name=\"SinkCurrent\" text=\"Normal\" />",
                    "      <Option name=\"EL_2nd\" text=\"Edge\" />",
                    "      <Option name=\"UH_2nd\" text=\"Unhold\" />",
                    "      <Option name=\"RI_2nd\" text=\"Retrigger\" />",
                    "      <Option name=\"Debounce_2nd\" text=\"Long\" />",
                    "    </Pin>"
                };
            }

            internal override List<string> OtherSentence { get; } = new List<string>
            {
                "    <SentencePin name=\"OKY1_2nd\">",
                "      <SentenceGroup />",
                "    </SentencePin>"
            };
            /// <summary>
            /// Same values as the NY3CB list it replaces, with both PopSentence options at -1.
            /// </summary>
            internal override List<string> SentenceOption { get; } = new List<string>
            {
                "    <Option name=\"PopSentence\" text=\"-1\" />",
                "    <Option name=\"PopSentence_2nd\" text=\"-1\" />"
            };
        }

        /// <summary>
        /// Selected for NY3WA_BIT4, and differs from the BIT5 variant only in the EncodeType text.
        /// </summary>
        private class NY3WABit4BinFileConstant : NY3WABinFileConstant
        {
            internal override string EncodeType { get { return "BIT4"; } }
        }

        /// <summary>
        /// Selected for NY3WA_BIT5, and differs from the BIT4 variant only in the EncodeType text.
        /// </summary>
        private class NY3WABit5BinFileConstant : NY3WABinFileConstant
        {
            internal override string EncodeType { get { return "BIT5"; } }
        }
    }
}
