/*
 * Builds an XML project file for the Q-Tone tool from a voice encoder project and then runs that
 * tool on it, for the NY2 chip family. GenerateQc walks the project's sentences and steps and
 * takes per-chip option and range lines from one of three nested constant classes. It fits each
 * voice file and each mute length to entries of one shared play-speed table. QCodeBuild passes the
 * project file path to the registered Q-Tone tool, relays its progress and final message, and
 * stores the ROM size the tool reports in the project. It also deletes the HTML file that sits
 * beside the project file. VerifyTool checks tool versions, and VerifyEdit rejects voice files
 * that share a file name under different paths.
 */
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Tools.Nyasm;
using Quaneno.Tools.QCode;
using Quaneno.Tools.QTone;
using Quaneno.Util;
using Quaneno.VoiceEncoder.Core.Collection;
using Quaneno.VoiceEncoder.Core.Factory;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace Quaneno.VoiceEncoder.Core
{
    /// <summary>
    /// Supplies the NY2-specific steps of AbstractBinFileGenerater: tool checks, project file
    /// generation and the Q-Tone build, with BuildFileStatusType passed to
    /// OptionFactory.GetOptionText whenever progress text is built.
    /// </summary>
    internal class NY2BinFileGenerater : AbstractBinFileGenerater
    {
        /// <summary>制造</summary>
        protected override BuildStatusTypes GenerateFileStatusType => BuildStatusTypes.GeneratePrj;
        /// <summary>創造</summary>
        protected override BuildStatusTypes BuildFileStatusType => BuildStatusTypes.BuildPrj;

        //　Quaneno.Core.VoiceEncodingFactor列挙型をテキストに変換する。
        public static string VoiceEncodingFactorString(Quaneno.Core.VoiceEncodingFactor type)
        {
            //階層化サンプリングレート
            var dic = new Dictionary<Quaneno.Core.VoiceEncodingFactor, String>() {
                { Quaneno.Core.VoiceEncodingFactor._1,"1" },
                { Quaneno.Core.VoiceEncodingFactor._2,"2" },
                { Quaneno.Core.VoiceEncodingFactor._3,"3" },
                { Quaneno.Core.VoiceEncodingFactor._4,"4" },
                { Quaneno.Core.VoiceEncodingFactor._5,"5" },
                { Quaneno.Core.VoiceEncodingFactor._6,"6" },
                { Quaneno.Core.VoiceEncodingFactor._7,"7" },
                { Quaneno.Core.VoiceEncodingFactor._8,"8" },
                { Quaneno.Core.VoiceEncodingFactor._9,"9" },
                { Quaneno.Core.VoiceEncodingFactor._10,"10" },
                { Quaneno.Core.VoiceEncodingFactor._11,"11" },
                { Quaneno.Core.VoiceEncodingFactor._12,"12" }
            };

            // Factors outside _1 to _12 give an empty string, which GenerateQc writes as an empty
            // compress attribute rather than failing; the dictionary is rebuilt on every call.
            if (!dic.ContainsKey(type)) return string.Empty;

            return dic[type];
        }

        /// <summary>
        /// ツールバージョンを確認する。
        /// </summary>
        /// <param name="project">プロジェクト</param>
        /// <param name="download">更新の確認を行うか</param>
        protected override void VerifyTool(VoiceEncoderProject project, bool download = false)
        {
            //貼合ツールのバージョンを確認する。
            IToolInfo info;
            // The Combine tool is checked only when download is true; with false, only the Q-Tone
            // check below runs.
            if (download)
            {
                // A missing Combine tool and one older than 4.70 both lead to the same update
                // prompt naming 4.70.
                if (!ToolInfoManager.TryGetInfo(ToolId.Combine, out info))
                    this.ShowToolUpdateMessage(new[] { new Tuple<ToolId, ProductVersion>(ToolId.Combine, new ProductVersion("4", "70", "0", "00")) });
                else if (info.Version.CompareTo(4, 70) < 0)
                    this.ShowToolUpdateMessage(new[] { new Tuple<ToolId, ProductVersion>(ToolId.Combine, new ProductVersion("4", "70", "0", "00")) });
            }

            //コードビルドツールのバージョンを確認する。
            if ((!ToolInfoManager.TryGetInfo(ToolId.QTone, out info)) || (info.Version.CompareTo(1, 51) < 0))
                this.ShowToolUpdateMessage(new[] { new Tuple<ToolId, ProductVersion>(ToolId.QTone, new ProductVersion("1", "51", "0", "00")) });
        }



        /// <summary>
        /// ｢Section｣に関する検証を行う。
        /// </summary>
        /// <param name="project">シナリオ</param>
        public override bool VerifySection(VoiceEncoderProject project)
        {
            // Always passes, so no section checks apply for this chip family.
            return true;
        }

        /// <summary>
        /// QCodeビルドを行う
        /// </summary>
        /// <param name="project">プロジェクト</param>
        /// <param name="prjPath">プロジェクトファイルのパス</param>
        /// <param name="toolName">ツール名</param>
        /// <param name="warningMessage">警告メッセージ</param>
        /// <param name="cancellationToken">キャンセルトークン</param>
        /// <param name="handler">進捗</param>
        /// <returns>ビルド結果メッセージ</returns>
        protected override BuildResult QCodeBuild(VoiceEncoderProject project, string prjPath, string toolName, Action<ErrorEventArgs> warningMessage, CancellationToken cancellationToken, IProgressHandler handler)
        {
            try
            {
                IToolInfo info;
                // Starts with an empty message; if the tool raises no Message event, this empty
                // result is what a finished build returns.
                BuildResult buildResult = new BuildResult("");

                // 呼び出し元のスレッドのカルチャを取得
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;

                // When Q-Tone is not registered this block is skipped, and the finally still
                // deletes the HTML file before the E000E result after it.
                if (ToolInfoManager.TryGetInfo(ToolId.QTone, out info))
                {
                    // The parameter carries the project file path and the caller's culture, with
                    // the dialog and HTML output turned off.
                    QToneInvokeParameter parameter = new QToneInvokeParameter(prjPath, culture) { ShowDialog = false, GenerateHtml = false };
                    // 進捗イベントハンドラー
                    EventHandler<NyasmConsoleProgress> progresshandler = (sender, e) =>
                    {
                        // Scales tool progress into 0 to 99 so that 100 is reported only by the
                        // Message handler; a tool progress of 100 shows here as 99.
                        handler?.ProgressChange(e.Progress * 99 / 100, OptionFactory.GetOptionText(project.Info.Chip.Value, this.BuildFileStatusType));
                    };
                    // メッセージハンドラ
                    EventHandler<QCodeConsoleMessage> invokeParameter_Message = (sender, e) =>
                    {
                        // 呼び出し元のスレッドのカルチャを設定
                        Thread.CurrentThread.CurrentCulture = culture;
                        // Copies the caller's culture onto whichever thread raises the event
                        // before the message is handled.
                        Thread.CurrentThread.CurrentUICulture = culture;
                        // Each message replaces the previous result, so the last message raised is
                        // the one the build returns.
                        buildResult = new BuildResult(e.MsgText);
                        handler?.ProgressChange(100, OptionFactory.GetOptionText(project.Info.Chip.Value, this.BuildFileStatusType));
                    };
                    parameter.Message += invokeParameter_Message;
                    parameter.ProgressChange += progresshandler;
                    // Cancelling the token calls Kill on the tool, and the check after WaitForExit
                    // then turns that run into E0016.
                    cancellationToken.Register(() => { info.Kill(); });
                    info.Invoke(parameter);
                    // Blocks until the tool exits. The handlers are removed only afterwards, so
                    // messages and progress raised during the run still reach them.
                    info.WaitForExit();
                    parameter.Message -= invokeParameter_Message;
                    parameter.ProgressChange -= progresshandler;

                    // A cancelled run reports E0016 and leaves TotalRomSize unchanged, even if the
                    // tool already sent a message.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return new BuildResult(MessageFactory.GetMaessage(ErrorCode.E0016));
                    }

                    // Stores the ROM usage reported by the tool in the project before returning
                    // the last message.
                    project.Info.TotalRomSize.Value = parameter.UsedRomSizeInSample;
                    return buildResult;
                }
            }
            catch
            {
                // Any exception raised in the block above becomes E000E.
                return new BuildResult(MessageFactory.GetMaessage(ErrorCode.E000E));
            }
            finally
            {
                // Runs on every path, including cancellation, errors and a missing tool. The file
                // beside the project file with the extension changed is removed, e.g. out\a.prj
                // gives out\a.htm.
                string htmPath = Path.ChangeExtension(prjPath, "htm");
                OptionFactory.SecurityDeleteFilePath(htmPath);
            }
            // This is reached only when no Q-Tone tool info is registered.
            return new BuildResult(MessageFactory.GetMaessage(ErrorCode.E000E));
        }

        /// <summary>
        /// プロジェクトファイル(QTone)を生成する。
        /// The chip's option and range lines come from its constants. Each voice file the
        /// sentences use gets its factor and the play speed nearest to its sample rate; each mute
        /// length the steps use gets the play speed and length nearest to it. Labels V000, V001,
        /// ... run over the voice files first and then the mutes, and a step is written once per
        /// play time.
        /// </summary>
        protected override BuildResult GenerateQc(VoiceEncoderProject project, string qcFilePath, ExportTypes exportTypes, Action<ErrorEventArgs> warningMessage)
        {
            try
            {
                // The constant chosen from the project's IC body value supplies the option and
                // range lines and the ID used to look up the mask ROM body.
                AbstractNY2BinFileConstant constant = GetConstant(project.Info.ICBody.Value);
                // The sections are written in this order, and a section's position in this list
                // becomes the number in the V label of its voice steps.
                IList<Section> sections = SearchDownloadStep(project);
                // Mute lengths are kept in first-appearance order across all sentences with
                // duplicates dropped, e.g. 50, 200, 50 gives [50, 200]; steps whose Section is
                // null fall out at the Where.
                List<int> mutes = project.Sentences.SelectMany(sentence => sentence)
                                                   .Where(step => step.Section.Value?.SectionType == SectionType.Mute)
                                                   .Select(step => step.MuteLength.Value)
                                                   .Distinct()
                                                   .ToList();
                // Maps each distinct mute length to a pair of play speed (Key) and length (Value).
                var optimumMutes = new Dictionary<int, KeyValuePair<int, int>>();
                if (mutes.Count != 0)
                {
                    // The mute lengths are multiples of the body's voice length alignment, up to
                    // its maximum mute length; a body without them cannot hold a mute.
                    NY2MaskRom body = MaskRomManager.GetBody(constant.ID) as NY2MaskRom;
                    // Returns before the file is opened, so no project file is written in this
                    // case; the alignment check also keeps GetOptimumMute's length loop able to
                    // advance.
                    if (body == null || body.VoiceLengthAlignment <= 0)
                    {
                        return new BuildResult(GenerateDefaultMessage(exportTypes));
                    }
                    foreach (int mute in mutes)
                    {
                        optimumMutes[mute] = GetOptimumMute(body.VoiceLengthAlignment, body.MaxMuteLength, mute);
                    }
                }

                // FileMode.Create replaces any existing file; the writer uses UTF-8 to match the
                // encoding declared in the XML header.
                using (StreamWriter sw = new StreamWriter(new FileStream(qcFilePath, FileMode.Create), System.Text.Encoding.UTF8))
                {
                    sw.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                    sw.WriteLine("<qtone>");
                    sw.WriteLine("  <version>1.80</version>");
                    sw.WriteLine("  <client>Quaneno</client>");
                    // The IC body name comes from the MaskRomId description and is XML-escaped,
                    // like the file paths below.
                    sw.WriteLine($"  <icbody>{System.Security.SecurityElement.Escape(constant.ICBody)}</icbody>");
                    sw.WriteLine("  <project_name />");
                    sw.WriteLine("  <project_no />");
                    sw.WriteLine("  <description />");
                    sw.WriteLine("  <option>");
                    // Option lines are written verbatim; each constant already carries its
                    // four-space indent and markup.
                    foreach (string line in constant.Option)
                    {
                        sw.WriteLine(line);
                    }
                    sw.WriteLine("  </option>");
                    sw.WriteLine("  <envelope />");
                    sw.WriteLine("  <patch />");

                    sw.WriteLine("  <voice>");
                    foreach (Section section in sections)
                    {
                        // Voice entries carry mute="0", and sr is the table value nearest the
                        // section's sample rate.
                        sw.WriteLine($"    <file compress=\"{VoiceEncodingFactorString(section.Factor.Value)}\" sr=\"{GetPlaySpeed(section.SampleRate)}\" mute=\"0\">{System.Security.SecurityElement.Escape(section.Path.Value)}</file>");
                    }
                    foreach (int mute in mutes)
                    {
                        // Mute entries have no file name and no compress factor; sr and mute come
                        // from the pair chosen by GetOptimumMute.
                        sw.WriteLine($"    <file compress=\"\" sr=\"{optimumMutes[mute].Key}\" mute=\"{optimumMutes[mute].Value}\"></file>");
                    }
                    sw.WriteLine("  </voice>");
                    sw.WriteLine("  <melody />");

                    sw.WriteLine("  <sentences>");
                    for (int sentenceIndex = 0; sentenceIndex < project.Sentences.Count; sentenceIndex++)
                    {
                        // Sentence ids start at 1, so the first sentence in the list is id 1.
                        sw.WriteLine($"    <sentence id=\"{sentenceIndex + 1}\">");
                        foreach (Step step in project.Sentences[sentenceIndex])
                        {
                            string label;
                            int playSpeed;
                            // Steps whose Section is null, or whose type is neither Voice nor
                            // Mute, reach default and are left out of the sentence.
                            switch (step.Section.Value?.SectionType)
                            {
                                case SectionType.Voice:
                                    // Matched by reference on Itme, not by path, so a step counts
                                    // as this voice only if it holds that exact object.
                                    int voiceIndex = sections.ToList().FindIndex(section => ReferenceEquals(section.Itme, step.Section.Value.Itme));
                                    // A voice step whose item is not among the sections is
                                    // skipped; continue here moves on to the next step, not just
                                    // out of the switch.
                                    if (voiceIndex < 0)
                                    {
                                        continue;
                                    }
                                    // Three-digit label: index 7 gives V007, and from index 1000
                                    // on the label grows to four digits.
                                    label = $"V{voiceIndex:D3}";
                                    playSpeed = GetPlaySpeed(sections[voiceIndex].SampleRate);
                                    break;
                                case SectionType.Mute:
                                    // Mute labels follow the voice labels. With 3 voice sections
                                    // and mutes [50, 200], a step with a mute of 200 gets V004.
                                    label = $"V{sections.Count + mutes.IndexOf(step.MuteLength.Value):D3}";
                                    // The key is present here, since mutes and optimumMutes were
                                    // built from the same mute steps.
                                    playSpeed = optimumMutes[step.MuteLength.Value].Key;
                                    break;
                                default:
                                    continue;
                            }
                            // The step line is repeated TimeInteger(step.Time.Value) times, and a
                            // result of 0 or less writes nothing for this step; the bound is
                            // evaluated again on every pass.
                            for (int time = 0; time < TimeInteger(step.Time.Value); time++)
                            {
                                sw.WriteLine($"      <step label=\"{label}\" ps=\"{playSpeed}\" />");
                            }
                        }
                        sw.WriteLine("    </sentence>");
                    }
                    sw.WriteLine("  </sentences>");

                    sw.WriteLine("  <other>");
                    // Range lines go under <other> as-is, like the option lines.
                    foreach (string line in constant.Range)
                    {
                        sw.WriteLine(line);
                    }
                    sw.WriteLine("  </other>");
                    sw.WriteLine("</qtone>");
                }
            }
            catch
            {
                // Any failure, including one partway through writing, returns the default message
                // for this export type.
                return new BuildResult(GenerateDefaultMessage(exportTypes));
            }
            // Success is judged by the file existing, and an empty message means the project file
            // was written.
            return new BuildResult(File.Exists(qcFilePath) ? string.Empty : GenerateDefaultMessage(exportTypes));
        }

        /// <summary>
        /// Each call returns a new instance, so its Option and Range lists are not shared between
        /// builds.
        /// </summary>
        private static AbstractNY2BinFileConstant GetConstant(Quaneno.Core.ChipSeries chipSeries)
        {
            // NY2C and any series not listed here share the NY2C constants. The bodies are the
            // Voice Encoder's NY2A, NY2B and NY2C (CollectionText_NY2).
            switch (chipSeries)
            {
                case Quaneno.Core.ChipSeries.N900A:
                    return new NY2AABinFileConstant();
                case Quaneno.Core.ChipSeries.NY2B:
                    return new NY2BABinFileConstant();
                case Quaneno.Core.ChipSeries.N900MA:
                default:
                    return new NY2CABinFileConstant();
            }
        }

        /// <summary>
        /// Sixteen play speeds in descending order, shared by GetPlaySpeed and GetOptimumMute.
        /// Table order decides ties in both methods, because each keeps the first best match.
        /// </summary>
        protected int[] PlaySpeedCollection = { 12010, 10760, 9730, 8900, 8030, 7460, 6950, 6520, 6080, 5750, 5440, 5180, 4860, 4650, 4450, 4270 };

        /// <summary>
        /// Returns the table entry closest to sampleRate, e.g. 8000 gives 8030 (difference 30)
        /// rather than 7460 (difference 540).
        /// </summary>
        private int GetPlaySpeed(int sampleRate)
        {

            int playSpeed = Int32.MaxValue;
            // 8030 stays only if no entry's difference falls below Int32.MaxValue, as with an
            // empty table; otherwise the first entry replaces it at once.
            int selectedPlaySpeed = 8030;
            foreach (var item in this.PlaySpeedCollection)
            {
                int playSpeedDifference = Math.Abs(item - sampleRate);
                // Strict less-than keeps the earlier, larger entry on a tie: 8465 is 435 from both
                // 8900 and 8030 and yields 8900.
                if (playSpeedDifference < playSpeed)
                {
                    playSpeed = playSpeedDifference;
                    selectedPlaySpeed = item;
                }
            }
            return selectedPlaySpeed;
        }


        /// <summary>
        /// Searches every play speed and every length that is a multiple of alignment up to
        /// max_voice_length for the pair whose i*1000/speed comes closest to mute, and returns it
        /// as (speed, length).
        /// </summary>
        private KeyValuePair<int, int> GetOptimumMute(int alignment, int max_voice_length, int mute)
        {
            var lengthDifferenceList = new Dictionary<int, double>();//全体差分
            var lengthList = new Dictionary<int, int>();
            foreach (var item in this.PlaySpeedCollection)
            {
                // Each speed starts with the largest possible difference and the smallest length,
                // so a speed that never improves keeps alignment as its length.
                lengthDifferenceList.Add(item, Double.MaxValue);
                lengthList.Add(item, alignment);
            }
            //全ての puls timerの値の組み合わせで mute 全体長 が一番小さくなる組み合わせを計算する。
            for (int i = alignment; i <= max_voice_length; i += alignment)
            {
                foreach (var item in PlaySpeedCollection)
                {
                    // Example: speed 8030 with length 800 gives 800*1000/8030 ≈ 99.63, about 0.37
                    // away from a mute of 100.
                    double time = Math.Abs((i * 1000.0 / item) - mute);
                    // Strict less-than keeps the shortest of equally close lengths for each speed.
                    if (time < lengthDifferenceList[item])
                    {
                        lengthDifferenceList[item] = time;
                        lengthList[item] = i;
                    }
                }

            }

            double ldl = Double.MaxValue;
            int pt = 8030;
            int l = alignment;
            foreach (var item in this.PlaySpeedCollection)
            {
                // Across speeds, the first one in table order wins when differences are equal.
                if (lengthDifferenceList[item] < ldl)
                {
                    ldl = lengthDifferenceList[item];
                    pt = item;
                    l = lengthList[item];
                }
            }

            return new KeyValuePair<int, int>(pt, l);
        }

        protected override void VerifyEdit(VoiceEncoderProject project)
        {
            #region 音声区間の重複チェック
            var lists = new Dictionary<String, String>();
            // Only Voice steps are considered. Because Where is evaluated lazily, a path added to
            // lists during the loop filters out later steps with that same path.
            foreach (var item in project.Sentences.SelectMany(d => d, (section, step) => new { section, step }).Where(d => d.step.Section.Value.SectionType == SectionType.Voice).Where(d => !lists.ContainsKey(d.step.Section.Value.Path.Value)).Select(d => d.step))
            {
                // A new file name is recorded under its path; a repeat of an already-seen path was
                // filtered out above, so reaching else means a different path with the same
                // FileName.
                if (!lists.ContainsValue(item.Section.Value.FileName))
                {
                    lists.Add(item.Section.Value.Path.Value, item.Section.Value.FileName);
                }
                else
                {
                    foreach (var list in lists.Where(list => list.Value == item.Section.Value.FileName))
                    {
                        // Throws on the first clash, naming the new path and the path recorded
                        // earlier for the same FileName.
                        throw new Exception(MessageFactory.GetMaessage(ErrorCode.E000D, item.Section.Value.Path.Value, list.Key));
                    }
                }
            }
            #endregion
        }

        #region 静的メンバクラス

        /// <summary>
        /// bin生成で使用する定数を定義する
        /// </summary>
        abstract class AbstractNY2BinFileConstant
        {
            /// <summary>
            /// IDを取得する
            /// </summary>
            abstract internal MaskRomId ID { get; }

            /// <summary>
            /// ICの型番を取得する
            /// </summary>
            internal string ICBody
            {
                get
                {
                    // The ID's description is what GenerateQc writes into <icbody>; GenerateQc
                    // also uses ID to look up the mask ROM body.
                    return this.ID.GetDescription();
                }
            }
            /// <summary>
            /// オプション設定を取得する
            /// </summary>
            abstract internal List<string> Option { get; }
            /// <summary>
            /// レンジ設定を取得する
            /// </summary>
            abstract internal List<string> Range { get; }
        }

        class NY2AABinFileConstant : AbstractNY2BinFileConstant
        {
            internal override MaskRomId ID => MaskRomId.NY2A;
            /// <summary>
            /// Option lines for the NY2A body; the NY2B list adds io2 lines to this same set.
            /// </summary>
            internal override List<string> Option { get; } = new List<string>()
            {
                "    <vdd>3.0</vdd>",
                "    <pwm_driver>2</pwm_driver>",
                "    <oky_active>high</oky_active>",
                "    <enlvr />",
                "    <lvren1 />",
                "    <lvren2 />",
                "    <lven0 />",
                "    <lven1 />",
                "    <lvep0 />",
                "    <lvep1 />",
                "    <oky_in>oky</oky_in>",
                "    <io1in2>io1</io1in2>",
                "    <toggle_pin>oky</toggle_pin>",
                "    <oky_type>input</oky_type>",
                "    <oky_input>1m_cds</oky_input>",
                "    <oky_fix>busyl</oky_fix>",
                "    <oky_output>sink</oky_output>",
                "    <oky_trigger>lur</oky_trigger>",
                "    <io1_type>output</io1_type>",
                "    <io1_input>1m_cds</io1_input>",
                "    <io1_fix>busyl</io1_fix>",
                "    <io1_output>sink</io1_output>",
                "    <io1_trigger>lur</io1_trigger>"
            };

            /// <summary>
            /// Range values here are 1. NY2B adds io2_sentence lines, while NY2C writes -1
            /// throughout and has many more entries.
            /// </summary>
            internal override List<string> Range { get; } = new List<string>()
            {
                "    <io1_sentence>1</io1_sentence>",
                "    <io1_sentence_oky1 />",
                "    <poweron_sentence>1</poweron_sentence>",
                "    <poweron_sentence_oky1 />",
                "    <io2_greeting_sentence>1</io2_greeting_sentence>",
                "    <io2_greeting_sentence_oky1 />"
            };
        }

        class NY2BABinFileConstant : AbstractNY2BinFileConstant
        {
            internal override MaskRomId ID => MaskRomId.NY2B;
            internal override List<string> Option { get; } = new List<string>()
            {
                "    <vdd>3.0</vdd>",
                "    <pwm_driver>2</pwm_driver>",
                "    <oky_active>high</oky_active>",
                "    <enlvr />",
                "    <lvren1 />",
                "    <lvren2 />",
                "    <lven0 />",
                "    <lven1 />",
                "    <lvep0 />",
                "    <lvep1 />",
                "    <oky_in>oky</oky_in>",
                "    <io1in2>io1</io1in2>",
                "    <io2in2>io2</io2in2>",
                "    <toggle_pin>oky</toggle_pin>",
                "    <oky_type>input</oky_type>",
                "    <oky_input>1m_cds</oky_input>",
                "    <oky_fix>busyl</oky_fix>",
                "    <oky_output>sink</oky_output>",
                "    <oky_trigger>lur</oky_trigger>",
                "    <io1_type>output</io1_type>",
                "    <io1_input>1m_cds</io1_input>",
                "    <io1_fix>busyl</io1_fix>",
                "    <io1_output>sink</io1_output>",
                "    <io1_trigger>lur</io1_trigger>",
                "    <io2_type>output</io2_type>",
                "    <io2_input>1m_cds</io2_input>",
                "    <io2_fix>busyl</io2_fix>",
                "    <io2_output>sink</io2_output>",
                "    <io2_trigger>lur</io2_trigger>"
            };

            internal override List<string> Range { get; } = new List<string>()
            {
                "    <io1_sentence>1</io1_sentence>",
                "    <io1_sentence_oky1 />",
                "    <io2_sentence>1</io2_sentence>",
                "    <io2_sentence_oky1 />",
                "    <poweron_sentence>1</poweron_sentence>",
                "    <poweron_sentence_oky1 />",
                "    <io2_greeting_sentence>1</io2_greeting_sentence>",
                "    <io2_greeting_sentence_oky1 />"
            };

        }
        class NY2CABinFileConstant : AbstractNY2BinFileConstant
        {
            /// <summary>
            /// These constants are also the fallback for any series GetConstant does not list.
            /// </summary>
            internal override MaskRomId ID => MaskRomId.NY2C;
            /// <summary>
            /// Goes beyond the NY2B list with alarm, oky2, motor recovery, a second toggle pin and
            /// io3 to io5 settings.
            /// </summary>
            internal override List<string> Option { get; } = new List<string>()
            {
                "    <vdd>3.0</vdd>",
                "    <alarm_pin>io1</alarm_pin>",
                "    <pwm_driver>2</pwm_driver>",
                "    <oky_active>high</oky_active>",
                "    <enlvr />",
                "    <lvren1 />",
                "    <lvren2 />",
                "    <lven0 />",
                "    <lven1 />",
                "    <lvep0 />",
                "    <lvep1 />",
                "    <oky_in>oky</oky_in>",
                "    <io1in2>io1</io1in2>",
                "    <io2in2>io2</io2in2>",
                "    <oky2_in>oky2</oky2_in>",
                "    <io3_in>io3</io3_in>",
                "    <io4_in>io4</io4_in>",
                "    <motor_recover_time>6</motor_recover_time>",
                "    <toggle_pin>oky</toggle_pin>",
                "    <toggle2_pin>io5</toggle2_pin>",
                "    <oky_type>input</oky_type>",
                "    <oky_input>1m_cds</oky_input>",
                "    <oky_fix>busyl</oky_fix>",
                "    <oky_output>sink</oky_output>",
                "    <oky_trigger>lur</oky_trigger>",
                "    <io5_type>output</io5_type>",
                "    <io5_input>1m_cds</io5_input>",
                "    <io5_fix>busyl</io5_fix>",
                "    <io5_output>sink</io5_output>",
                "    <io5_trigger>lur</io5_trigger>",
                "    <io1_type>output</io1_type>",
                "    <io1_input>1m_cds</io1_input>",
                "    <io1_fix>busyl</io1_fix>",
                "    <io1_output>sink</io1_output>",
                "    <io1_trigger>lur</io1_trigger>",
                "    <io2_type>output</io2_type>",
                "    <io2_input>1m_cds</io2_input>",
                "    <io2_fix>busyl</io2_fix>",
                "    <io2_output>sink</io2_output>",
                "    <io2_trigger>lur</io2_trigger>",
                "    <io3_type>output</io3_type>",
                "    <io3_input>1m_cds</io3_input>",
                "    <io3_fix>busyl</io3_fix>",
                "    <io3_output>sink</io3_output>",
                "    <io3_trigger>lur</io3_trigger>",
                "    <io4_type>output</io4_type>",
                "    <io4_input>1m_cds</io4_input>",
                "    <io4_fix>busyl</io4_fix>",
                "    <io4_output>sink</io4_output>",
                "    <io4_trigger>lur</io4_trigger>"
            };

            /// <summary>
            /// Range entries for oky2, io1 to io4, power-on, greeting and mtx2 to mtx11, most with
            /// a p1_ twin, and every value is -1.
            /// </summary>
            internal override List<string> Range { get; } = new List<string>()
            {
                "    <oky2_range>-1</oky2_range>",
                "    <io1_sentence>-1</io1_sentence>",
                "    <io1_sentence_oky1 />",
                "    <io2_sentence>-1</io2_sentence>",
                "    <io2_sentence_oky1 />",
                "    <io3_sentence>-1</io3_sentence>",
                "    <io3_sentence_oky1 />",
                "    <io4_sentence>-1</io4_sentence>",
                "    <io4_sentence_oky1 />",
                "    <p1_oky_range>-1</p1_oky_range>",
                "    <p1_oky2_range>-1</p1_oky2_range>",
                "    <p1_io1_sentence>-1</p1_io1_sentence>",
                "    <p1_io1_sentence_oky1 />",
                "    <p1_io2_sentence>-1</p1_io2_sentence>",
                "    <p1_io2_sentence_oky1 />",
                "    <p1_io3_sentence>-1</p1_io3_sentence>",
                "    <p1_io3_sentence_oky1 />",
                "    <p1_io4_sentence>-1</p1_io4_sentence>",
                "    <p1_io4_sentence_oky1 />",
                "    <poweron_sentence>-1</poweron_sentence>",
                "    <poweron_sentence_oky1 />",
                "    <io2_greeting_sentence>-1</io2_greeting_sentence>",
                "    <io2_greeting_sentence_oky1 />",
                "    <p1_poweron_sentence>-1</p1_poweron_sentence>",
                "    <p1_poweron_sentence_oky1 />",
                "    <p1_io2_greeting_sentence>-1</p1_io2_greeting_sentence>",
                "    <p1_io2_greeting_sentence_oky1 />",
                "    <mtx2_sentence>-1</mtx2_sentence>",
                "    <mtx2_sentence_oky1 />",
                "    <mtx3_sentence>-1</mtx3_sentence>",
                "    <mtx3_sentence_oky1 />",
                "    <mtx4_sentence>-1</mtx4_sentence>",
                "    <mtx4_sentence_oky1 />",
                "    <mtx5_sentence>-1</mtx5_sentence>",
                "    <mtx5_sentence_oky1 />",
                "    <mtx6_sentence>-1</mtx6_sentence>",
                "    <mtx6_sentence_oky1 />",
                "    <mtx7_sentence>-1</mtx7_sentence>",
                "    <mtx7_sentence_oky1 />",
                "    <mtx8_sentence>-1</mtx8_sentence>",
                "    <mtx8_sentence_oky1 />",
                "    <mtx9_sentence>-1</mtx9_sentence>",
                "    <mtx9_sentence_oky1 />",
                "    <mtx10_sentence>-1</mtx10_sentence>",
                "    <mtx10_sentence_oky1 />",
                "    <mtx11_sentence>-1</mtx11_sentence>",
                "    <mtx11_sentence_oky1 />",
                "    <p1_mtx2_sentence>-1</p1_mtx2_sentence>",
                "    <p1_mtx2_sentence_oky1 />",
                "    <p1_mtx3_sentence>-1</p1_mtx3_sentence>",
                "    <p1_mtx3_sentence_oky1 />",
                "    <p1_mtx4_sentence>-1</p1_mtx4_sentence>",
                "    <p1_mtx4_sentence_oky1 />",
                "    <p1_mtx5_sentence>-1</p1_mtx5_sentence>",
                "    <p1_mtx5_sentence_oky1 />",
                "    <p1_mtx6_sentence>-1</p1_mtx6_sentence>",
                "    <p1_mtx6_sentence_oky1 />",
                "    <p1_mtx7_sentence>-1</p1_mtx7_sentence>",
                "    <p1_mtx7_sentence_oky1 />",
                "    <p1_mtx8_sentence>-1</p1_mtx8_sentence>",
                "    <p1_mtx8_sentence_oky1 />",
                "    <p1_mtx9_sentence>-1</p1_mtx9_sentence>",
                "    <p1_mtx9_sentence_oky1 />",
                "    <p1_mtx10_sentence>-1</p1_mtx10_sentence>",
                "    <p1_mtx10_sentence_oky1 />",
                "    <p1_mtx11_sentence>-1</p1_mtx11_sentence>",
                "    <p1_mtx11_sentence_oky1 />"
            };

        }
        #endregion
    }
}
