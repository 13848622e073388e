/*
 * Writes and compiles the QCode script for the NY6 chip. `GenerateQc` first rejects sample rates
 * above 41600 in six-channel mode. It then writes options, a deduplicated list of encoded voice
 * files, six trigger inputs, a key path carrying the channel mode, a `Check_Play` switch and one
 * `SSn` sentence per project sentence, adding a noise-filter command wherever the filter setting
 * changes. Sentence steps refer to audio through V labels collected during the voice-file pass, so
 * that pass must come first. `QCodeBuild` runs the compiler tool, forwards its progress, maps ROM
 * overflow, a missing tool and cancellation to error results, and always deletes the `htm` file
 * beside the script.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Nyw;
using Quaneno.Audio.Split;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Tools.QCode;
using Quaneno.Util;
using Quaneno.VoiceEncoder.Core.Factory;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Quaneno.VoiceEncoder.Core
{
    /// <summary>
    /// NY6ファイル生成用クラス
    /// </summary>
    internal class NY6BinFileGenerater : AbstractBinFileGenerater
    {
        #region プロパティ

        /// <summary>
        /// NY6 QCodeの必要バージョン
        /// </summary>
        protected override ProductVersion QCodeMinVersion => new ProductVersion("5", "10", "0", "00");

        /// <summary>
        /// NY6 NYASMの必要バージョン
        /// </summary>
        protected override ProductVersion NYASMMinVersion => new ProductVersion("2", "17", "0", "00");

        #endregion // プロパティ

        #region 文字列生成メソッド

        /// <summary>
        /// 音声エンコードファクター文字列取得
        /// </summary>
        /// <param name="type">音声エンコードファクター</param>
        /// <returns>音声エンコードファクター文字列</returns>
        protected override string FactorString(VoiceEncodingFactor type)
        {
            // Only PCM adds an extra flag; every other factor contributes an empty string.
            switch (type)
            {
                case VoiceEncodingFactor.PCM:
                    return " /PCM";
                default:
                    return String.Empty;
            }
        }

        #endregion // 文字列生成メソッド

        #region 生成関連メソッド

        /// <summary>
        /// QCodeファイル生成
        /// </summary>
        /// <param name="project">プロジェクト情報</param>
        /// <param name="qcFilePath">QCodeファイルパス</param>
        /// <param name="exportTypes">エクスポートタイプ</param>
        /// <param name="warningMessage">警告ハンドラ</param>
        /// <returns>処理結果</returns>
        protected override BuildResult GenerateQc(
            VoiceEncoderProject project, string qcFilePath, ExportTypes exportTypes, System.Action<System.IO.ErrorEventArgs> warningMessage)
        {
            try
            {
                // A missing or differently typed NY6 option makes the direct cast throw, which is
                // reported as the default message.
                NY6InformationOption option = (NY6InformationOption)project.Info.Options[ChipSeries.NY6];
                IList<Section> searchSectionList = SearchDownloadStep(project);
                // The channel-mode check runs before the file is opened, so a rejected project
                // creates no new script.
                if (option.ChMode.Value == ChModeTypes.ChMode6)
                {
                    // ch=6の場合のチェック
                    if (searchSectionList.Any(section => section.SampleRate > 41600))
                    {
                        // Any single section above 41600 rejects the whole build with this
                        // message, even if other sections would pass.
                        return new BuildResult(MessageFactory.GetMaessage(Collection.ErrorCode.E0017, "CH Mode", "6", "4.0", "41.6"));
                    }
                }
                using (StreamWriter sw = new StreamWriter(new FileStream(qcFilePath, FileMode.Create), Encoding.UTF8))
                {

                    // オプション情報
                    sw.WriteLine("[Option]");
                    sw.WriteLine("ICBody = " + EnumEx.GetDescription(MaskRomId.NY6));
                    sw.WriteLine("Client = Quaneno");
                    sw.WriteLine("Voltage = 3.0V");
                    if (option.PWM.Enabled)
                    {
                        sw.WriteLine("PWM Current = " + PWMString(option.PWM.Value));
                    }
                    // Unlike PWM, the voice output line is always written.
                    sw.WriteLine("Voice Output = " + VoiceOutputString(option.VoiceOutput.Value));
                    sw.WriteLine("");

                    // Vファイル情報
                    sw.WriteLine("[Voice File]");
                    // Same mapping scheme as in the other chip family: source to label, and
                    // encoded path to label so that shared paths reuse one label.
                    Dictionary<Quaneno.Audio.Core.IRawAudioSource, string> contentsDictionary = new Dictionary<Quaneno.Audio.Core.IRawAudioSource, string>();
                    Dictionary<string, string> sectionDictionary = new Dictionary<string, string>();
                    {
                        int id = 0;
                        foreach (var item in searchSectionList)
                        {
                            if (item.Split.Value)
                            {
                                var nyw = item.RawAudioSource as NywFile;
                                List<SplitSection> splitFiles = new List<SplitSection>();
                                // Keeps voice parts with a `FilePath` not yet in `splitFiles`.
                                // Lazy evaluation lets the check see parts added earlier in the
                                // same loop.
                                foreach (var file in nyw.SplitSection.Where(file => file.Type == Quaneno.Audio.Nyw.SectionType.Voice)
                                    .Select(file => new { file, hasSplitFile = splitFiles.Any(thisSplitFile => thisSplitFile.FilePath == file.FilePath) })
                                    .Where(e => !e.hasSplitFile).Select(e => e.file))
                                {
                                    splitFiles.Add(file);
                                }
                                foreach (var split in splitFiles)
                                {
                                    // Example: part `x.wav` maps to `x.v6x`. The first occurrence
                                    // writes a new V line and advances `id`; repeats reuse its
                                    // label.
                                    if (!sectionDictionary.ContainsKey(Path.ChangeExtension(split.FilePath, "v6x")))
                                    {
                                        sw.WriteLine(string.Format("V{0} = {1}", id, Path.ChangeExtension(split.FilePath, "v6x")));
                                        sectionDictionary.Add(Path.ChangeExtension(split.FilePath, "v6x"), string.Format("V{0}", id));
                                        id++;
                                    }
                                    contentsDictionary.Add(split.WavFile, sectionDictionary[Path.ChangeExtension(split.FilePath, "v6x")]);
                                }
                            }
                            else
                            {
                                // Unsplit sections use the literal `v6x` extension, so split and
                                // unsplit entries share one path namespace.
                                if (!sectionDictionary.ContainsKey(Path.ChangeExtension(item.Path.Value, "v6x")))
                                {
                                    sw.WriteLine(string.Format("V{0} = {1}", id, Path.ChangeExtension(item.Path.Value, "v6x")));
                                    sectionDictionary.Add(Path.ChangeExtension(item.Path.Value, "v6x"), string.Format("V{0}", id));
                                    id++;
                                }
                                contentsDictionary.Add(item.RawAudioSource, sectionDictionary[Path.ChangeExtension(item.Path.Value, "v6x")]);
                            }
                        }
                    }

                    sw.WriteLine();
                    sw.WriteLine("[I/O]");
                    List<string> cncontact = new List<string>();
                    {
                        int id = 0;
                        // Without an `IMicronMaskRom` body no pin lines are written and
                        // `cncontact` stays empty.
                        if (MaskRomManager.GetBody(MaskRomId.NY6) is IMicronMaskRom maskRom)
                        {
                            foreach (var port in maskRom.Pins)
                            {
                                // Every pin is written with identical input attributes, and only
                                // the first six also get trigger names TR1–TR6.
                                if (id < 6)
                                {
                                    // 入力ポートの場合
                                    sw.WriteLine(string.Format("{0}.{1}  = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:low, Busy:low]", port.Port, port.Feet));
                                    cncontact.Add(string.Format("TR{0}", id + 1));
                                }
                                else
                                {
                                    sw.WriteLine(string.Format("{0}.{1} = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:low, Busy:low]", port.Port, port.Feet));
                                }
                                id++;
                            }
                        }
                    }
                    // Unlike IxbeZo, one global resistor setting is written, even when the mask
                    // ROM body is missing.
                    sw.WriteLine("Input_Resistor = weak");
                    sw.WriteLine("");
                    sw.WriteLine("[Input State]");
                    sw.WriteLine("KEY1:" + "    " + String.Join("    ", cncontact));
                    sw.WriteLine("");

                    // `sentences` is advanced at the end of each sentence, so labels run SS1, SS2
                    // and so on in project order.
                    int sentences = 0;
                    sw.WriteLine("[Path]");
                    string volume = VolumeString(option.Volume.Value);
                    string chmode = ChannelModeString(option.ChMode.Value);
                    // Slots are {0} channel mode, {1} volume and {2} sentence count. X0 is the
                    // current index and X1 the count.
                    string path = string.Format(
                        "PowerOn:ChMode({0}),Vol={1},X0=0,X1={2}, KEY1", chmode, volume, project.Sentences.Count);
                    sw.WriteLine(path);
                    sw.WriteLine();
                    sw.WriteLine("TR1:Stop,Check_Play");
                    sw.WriteLine();
                    // Decrementing X0 from 0 gives 0xFF, which wraps to X1-1. With 4 sentences, 0
                    // goes to 3.
                    sw.WriteLine("TR2:Stop,X0--,X0!=0xFF?Check_Play,X0=X1-1,Check_Play");
                    sw.WriteLine();
                    // Incrementing onto X1 wraps to 0. With 4 sentences, 3 goes to 0.
                    sw.WriteLine("TR3:Stop,X0++,X0!=X1?Check_Play,X0=0,Check_Play");
                    sw.WriteLine();
                    sw.WriteLine("TR4:Stop");
                    sw.WriteLine();
                    sw.WriteLine("TR5:Vol++");
                    sw.WriteLine();
                    sw.WriteLine("TR6:Vol--");
                    sw.WriteLine();
                    sw.Write("Check_Play:Switch(X0)=[");
                    for (int i = 0; i < project.Sentences.Count; i++)
                    {
                        // Here the switch jumps straight to the `SSn` sentence labels, with no
                        // separate S table.
                        sw.Write(string.Format("SS{0}", i + 1));
                        if (i != project.Sentences.Count - 1)
                        {
                            sw.Write(",");
                        }
                    }
                    sw.Write("],Stop");
                    sw.WriteLine();
                    foreach (var item in project.Sentences)
                    {
                        int i = 0;
                        sw.Write("SS{0}:", sentences + 1);
                        // `noiseFilter` holds the last prefix written in this sentence. It is
                        // reset for each sentence, so the first step always states the filter.
                        string noiseFilter = string.Empty;
                        foreach (var s in item)
                        {
                            // ステップ数が５の倍数の時に改行
                            if (i != 0 && (i % 5) == 0) sw.Write("\n     ");

                            bool addnoiseFilter = false;
                            // The prefix is written on the first step and afterwards only when the
                            // setting changes. For On, On, Off, `NoiseFilter_On,` comes before
                            // step 0 and `NoiseFilter_Off,` before step 2. A null filter counts as
                            // off, since `??` binds tighter than `?:`.
                            if (i == 0)
                            {
                                noiseFilter = s.Section.Value.NoiseFilter?.Value ?? false ? "NoiseFilter_On," : "NoiseFilter_Off,";
                                addnoiseFilter = true;
                            }
                            else if (noiseFilter != (s.Section.Value.NoiseFilter?.Value ?? false ? "NoiseFilter_On," : "NoiseFilter_Off,"))
                            {
                                noiseFilter = s.Section.Value.NoiseFilter?.Value ?? false ? "NoiseFilter_On," : "NoiseFilter_Off,";
                                addnoiseFilter = true;
                            }

                            switch (s.Section.Value.SectionType)
                            {
                                case SectionType.Voice:
                                    if (s.Section.Value.Split.Value)
                                    {
                                        var sectionInfo = s.Section.Value.RawAudioSource as NywFile;
                                        // The prefix is placed before the opening brace, so it
                                        // runs once and is not repeated with the group.
                                        sw.Write(addnoiseFilter ? noiseFilter : string.Empty);
                                        if ((int)(s.Time.Value) != 0) sw.Write("{");
                                        foreach (var section in sectionInfo.SplitSection)
                                        {
                                            if (section.Type == Quaneno.Audio.Nyw.SectionType.Voice)
                                            {
                                                // Parts play on channel CH0, looked up by `WavFile`
                                                // from the voice-file pass.
                                                sw.Write(string.Format(" playV(CH0,${0})", contentsDictionary[section.WavFile]));
                                            }
                                            else if (section.Mute >= 1000 * 1000)
                                            {
                                                // Part mutes are in microseconds. For example,
                                                // 3,000,000 gives `delay(3s)`, 2,500,000 goes to
                                                // `FractionalDelay(2.5)`, and 40,000 gives
                                                // `delay(40ms)`.
                                                sw.Write((section.Mute % (1000 * 1000)) == 0 ?
                                                    string.Format(" delay({0}s)", section.Mute / (1000 * 1000)) :
                                                    FractionalDelay(section.Mute / (1000.0 * 1000.0)));
                                            }
                                            else
                                            {
                                                sw.Write(string.Format(" delay({0}ms)", section.Mute / 1000));
                                            }
                                            // A comma goes after every part except the one at the
                                            // last index.
                                            sw.Write(sectionInfo.SplitSection.ToList().IndexOf(section) != sectionInfo.SplitSection.Length - 1 ? "," : String.Empty);
                                        }

                                        // `}}` prints one closing brace, followed by ` * ` and the
                                        // repeat count.
                                        if ((int)(s.Time.Value) != 0) sw.Write("}} * {0}", TimeString(s.Time.Value));
                                    }
                                    else
                                    {
                                        // The prefix sits inside the step text after its leading
                                        // space. With repetition, `{{` and `}}` print literal
                                        // braces, for example ` NoiseFilter_On,{ playV(CH0,$V0)
                                        // }*` followed by the count and a space.
                                        var str = ((int)(s.Time.Value) == 0) ?
                                            string.Format(" {1}playV(CH0,${0}) ", contentsDictionary[s.Section.Value.RawAudioSource], addnoiseFilter ? noiseFilter : string.Empty) :
                                            string.Format(" {2}{{ playV(CH0,${0}) }}*{1} ", contentsDictionary[s.Section.Value.RawAudioSource], TimeString(s.Time.Value), addnoiseFilter ? noiseFilter : string.Empty);
                                        sw.Write(str);
                                    }
                                    sw.Write(i != item.Count() - 1 ? "," : "\n");
                                    break;
                                case SectionType.Mute:
                                    // Mute steps write the filter prefix like voice steps, so the
                                    // recorded state always matches the script.
                                    sw.Write(addnoiseFilter ? noiseFilter : string.Empty);
                                    // Step mutes are in milliseconds. For example, 2000 gives
                                    // `delay(2s)`, 1250 goes to `FractionalDelay(1.25)`, and 300
                                    // gives `delay(300ms)`.
                                    if (s.MuteLength.Value >= 1000)
                                    {
                                        sw.Write((s.MuteLength.Value % 1000) == 0 ?
                                            string.Format(" delay({0}s)", s.MuteLength.Value / 1000) :
                                            FractionalDelay(s.MuteLength.Value / 1000.0));
                                    }
                                    else
                                    {
                                        sw.Write(string.Format(" delay({0}ms)", s.MuteLength.Value));
                                    }
                                    // A comma follows every step but the last, which ends the
                                    // line.
                                    sw.Write(i != item.Count() - 1 ? "," : "\n");

                                    break;
                            }
                            i++;
                        }
                        // An empty sentence gets its line ended here, because the step loop never
                        // wrote the newline.
                        if (item.Count() < 1)
                        {
                            sw.WriteLine();
                        }
                        sentences++;
                    }
                    sw.WriteLine();
                }
            }
            catch
            {
                return new BuildResult(GenerateDefaultMessage(exportTypes));
            }

            // An empty string reports success, and only when the script file exists.
            return new BuildResult(File.Exists(qcFilePath) ? string.Empty : GenerateDefaultMessage(exportTypes));
        }

        /// <summary>
        /// ツール検証
        /// </summary>
        /// <param name="project">VoiceEncoderProject</param>
        protected override void VerifyTool(VoiceEncoderProject project, bool download = false) => base.VerifyTool(project, false);

        /// <summary>
        /// QCodeファイルビルド
        /// </summary>
        /// <param name="project">プロジェクト情報</param>
        /// <param name="qcPath">ビルドするQCodeファイルパス</param>
        /// <param name="toolName">QCodeに設定するツール名</param>
        /// <param name="warningMessage">警告メッセージハンドラ</param>
        /// <param name="cancellationToken">キャンセルトークン</param>
        /// <param name="handler">進捗ハンドラ</param>
        /// <returns>処理結果</returns>
        protected override BuildResult QCodeBuild(
            VoiceEncoderProject project, string qcPath, string toolName, System.Action<System.IO.ErrorEventArgs> warningMessage, CancellationToken cancellationToken, IProgressHandler handler)
        {
            // The `finally` block runs on success, failure and cancellation alike.
            try
            {
                IToolInfo tool;
                // The result starts as success and is replaced only by the ROM-size message
                // handler.
                BuildResult result = new BuildResult("");

                // ビルドスレッドへのカルチャ変更の引き継ぎ
                var cultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;

                // If the compiler tool is not registered, nothing runs and E000E is returned.
                if (ToolInfoManager.TryGetInfo(ToolId.QCodeCompiler, out tool))
                {
                    var invokeParameter = new QCodeCompilerInvokeParameter(qcPath) { ToolName = toolName };
                    // The handler applies the caller's captured culture on whichever thread raises
                    // the event, before any message text is produced.
                    EventHandler<QCodeConsoleMessage> MessageHandler = (sender, e) =>
                    {
                        // ビルドスレッドへのカルチャ変更の引き継ぎ
                        System.Threading.Thread.CurrentThread.CurrentCulture = cultureInfo;
                        System.Threading.Thread.CurrentThread.CurrentUICulture = cultureInfo;

                        // On ROM overflow the result becomes E0007 and progress is set to 100. The
                        // tool is still allowed to finish.
                        if (e.MsgText == "OVER_ROM_SIZE")
                        {
                            result = new BuildResult(MessageFactory.GetMaessage(Collection.ErrorCode.E0007));
                            handler?.ProgressChange(100, OptionFactory.GetOptionText(project.Info.Chip.Value, BuildFileStatusType));
                        }
                    };

                    // Tool progress is scaled into 0–99 with integer arithmetic, for example 50 to
                    // 49. This keeps 100 for the overflow case.
                    EventHandler<Quaneno.Tools.Nyasm.NyasmConsoleProgress> progressHandler = (sender, e) =>
                        handler?.ProgressChange(e.Progress * 99 / 100, OptionFactory.GetOptionText(project.Info.Chip.Value, BuildFileStatusType));

                    invokeParameter.Message += MessageHandler;
                    invokeParameter.ProgressChange += progressHandler;
                    // Cancelling kills the tool process, which lets `WaitForExit` return.
                    cancellationToken.Register(() => tool.Kill());

                    // `Invoke` starts the tool and `WaitForExit` blocks until it ends, so the
                    // handlers below are detached only after all output has arrived.
                    tool.Invoke(invokeParameter);
                    tool.WaitForExit();

                    invokeParameter.Message -= MessageHandler;
                    invokeParameter.ProgressChange -= progressHandler;

                    // Cancellation is checked after exit and takes priority over any ROM-size
                    // result.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return new BuildResult(MessageFactory.GetMaessage(Collection.ErrorCode.E0016));
                    }

                    return result;
                }

                return new BuildResult(MessageFactory.GetMaessage(Collection.ErrorCode.E000E));
            }
            catch
            {
                // Any exception, including one thrown by the tool calls, is reported as E000E.
                return new BuildResult(MessageFactory.GetMaessage(Collection.ErrorCode.E000E));
            }
            finally
            {
                // The `htm` file beside the script is deleted through `OptionFactory` whatever the
                // outcome.
                OptionFactory.SecurityDeleteFilePath(Path.ChangeExtension(qcPath, "htm"));
            }
        }

        #endregion // 生成関連メソッド
    }
}
