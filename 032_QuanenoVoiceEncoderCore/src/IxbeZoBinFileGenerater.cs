/*
 * Writes a QCode script for the IxbeZo chip into `qcFilePath`. The script has an option block, a
 * numbered list of encoded voice files, pin directions taken from the mask ROM, six trigger
 * inputs, one `SSn` sentence per project sentence and a fixed key path that moves register X0
 * through the sentences. `GenerateQc` writes the voice list before the sentences because sentence
 * steps refer to audio only through the V labels recorded in `contentsDictionary`. Any exception
 * while writing becomes the default generation message, and success is judged by whether the file
 * exists afterwards. `VerifyTool` adds a newer compiler requirement when PWM is set to Ultra.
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
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace Quaneno.VoiceEncoder.Core
{
    /// <summary>
    /// NY5+ファイル生成用クラス
    /// </summary>
    internal class IxbeZoBinFileGenerater : AbstractBinFileGenerater
    {
        /// <summary>
        /// NY5+ QCodeの必要バージョン
        /// </summary>
        protected override ProductVersion QCodeMinVersion => new ProductVersion("6", "60", "0", "00");

        /// <summary>
        /// NY5+ NYASMの必要バージョン
        /// </summary>
        protected override ProductVersion NYASMMinVersion => new ProductVersion("2", "29", "0", "00");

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
            // The whole write is guarded so that a bad cast, a null source or a duplicate key ends
            // in the default message instead of an exception.
            try
            {
                // The writer owns the `FileStream` and disposes it at the end of the `using`
                // block. `FileMode.Create` replaces any earlier script at the same path.
                using (StreamWriter sw = new StreamWriter(new FileStream(qcFilePath, FileMode.Create), Encoding.UTF8))
                {
                    // The direct cast throws if the IxbeZo option is missing or of another type;
                    // the catch turns that into the default generation message.
                    IxbeZoInformationOption option = (IxbeZoInformationOption)project.Info.Options[ChipSeries.IxbeZo];
                    // オプション情報
                    sw.WriteLine("[Option]");
                    sw.WriteLine("ICBody = " + EnumEx.GetDescription(MaskRomId.IxbeZo));
                    sw.WriteLine("Client = Quaneno");
                    sw.WriteLine("Voltage = 3.0V");
                    // The PWM line is written only when the option is enabled. Otherwise the key
                    // is left out of the block entirely.
                    if (option.PWM.Enabled)
                    {
                        sw.WriteLine("PWM Current = " + PWMString(option.PWM.Value));
                    }
                    sw.WriteLine("");

                    // Vファイル情報
                    sw.WriteLine("[Voice File]");
                    // Each listed section produces one V entry, or one entry per distinct voice
                    // part when it is split.
                    IList<Section> searchSectionList = SearchDownloadStep(project);
                    // `contentsDictionary` maps an audio source to its V label for the sentence
                    // pass. `sectionDictionary` maps an encoded file path to its label, so sources
                    // that share one encoded path reuse a label. `Add` on `contentsDictionary`
                    // throws if the same source is met twice, and the catch turns that into the
                    // default message.
                    Dictionary<Quaneno.Audio.Core.IRawAudioSource, string> contentsDictionary = new Dictionary<Quaneno.Audio.Core.IRawAudioSource, string>();
                    Dictionary<string, string> sectionDictionary = new Dictionary<string, string>();
                    {
                        // `id` counts distinct encoded paths only, giving V0, V1 and so on. A path
                        // seen again does not advance it.
                        int id = 0;
                        foreach (var item in searchSectionList)
                        {
                            // For a split section, `as` yields null when the source is not a
                            // `NywFile`, so the next access throws into the catch.
                            if (item.Split.Value)
                            {
                                var nyw = item.RawAudioSource as NywFile;
                                List<SplitSection> splitFiles = new List<SplitSection>();
                                // The query keeps voice parts and drops any whose `FilePath` is
                                // already in `splitFiles`. Because LINQ is evaluated lazily while
                                // the loop adds to `splitFiles`, the check sees earlier additions.
                                // For example, parts a, b, a yield a, b.
                                foreach (var file in nyw.SplitSection.Where(file => file.Type == Quaneno.Audio.Nyw.SectionType.Voice)
                                    .Select(file => new { file, hasSplitFile = splitFiles.Any(thisSplitFile => thisSplitFile.FilePath == file.FilePath) })
                                    .Where(e => !e.hasSplitFile).Select(e => e.file))
                                {
                                    splitFiles.Add(file);
                                }
                                foreach (var split in splitFiles)
                                {
                                    // Example: part path `x.wav` becomes `x.v5px`. The first time
                                    // it is seen it is written as `V3 = x.v5px` and stored; later
                                    // parts with that path reuse V3.
                                    if (!sectionDictionary.ContainsKey(Path.ChangeExtension(split.FilePath, "v5px")))
                                    {
                                        sw.WriteLine(string.Format("V{0} = {1}", id, Path.ChangeExtension(split.FilePath, "v5px")));
                                        sectionDictionary.Add(Path.ChangeExtension(split.FilePath, "v5px"), string.Format("V{0}", id));
                                        id++;
                                    }
                                    contentsDictionary.Add(split.WavFile, sectionDictionary[Path.ChangeExtension(split.FilePath, "v5px")]);
                                }
                            }
                            else
                            {
                                // Unsplit sections take their encoded extension from the IxbeZo
                                // file type rather than a literal.
                                var ext = EnumEx.GetFileTypeExtension(FileType.IxbeZoVoiceEncodedFile);
                                if (!sectionDictionary.ContainsKey(Path.ChangeExtension(item.Path.Value, ext)))
                                {
                                    sw.WriteLine(string.Format("V{0} = {1}", id, Path.ChangeExtension(item.Path.Value, ext)));
                                    sectionDictionary.Add(Path.ChangeExtension(item.Path.Value, ext), string.Format("V{0}", id));
                                    id++;
                                }
                                contentsDictionary.Add(item.RawAudioSource, sectionDictionary[Path.ChangeExtension(item.Path.Value, ext)]);
                            }
                        }
                    }
                    sw.WriteLine("[I/O]");
                    List<string> cncontact = new List<string>();
                    {
                        int id = 0;
                        // When the mask ROM body is not an `IMicronMaskRom`, no pin lines and no
                        // `Input_Resistor` line are written. `cncontact` also stays empty, so
                        // `KEY1` lists no triggers.
                        if (MaskRomManager.GetBody(MaskRomId.IxbeZo) is IMicronMaskRom maskRom)
                        {
                            List<string> resistors = new List<string>();
                            foreach (var port in maskRom.Pins)
                            {
                                // Pins are taken in order: the first six are inputs and every
                                // later one is an output.
                                if (id < 6)
                                {
                                    // 入力ポートの場合
                                    sw.WriteLine(string.Format("{0}.{1}  = [Direction:Input, InputType:pull-high, Trigger:low]", port.Port, port.Feet));
                                }
                                else
                                {
                                    sw.WriteLine(string.Format("{0}.{1} = [Direction:Output, Current:normal, Initial:low, Busy:low]", port.Port, port.Feet));
                                }

                                if (id < 6)
                                {
                                    resistors.Add(string.Concat(port.Port, ".", port.Feet, ":weak"));
                                    // The names TR1–TR6 match the trigger handlers written in
                                    // `[Path]`, so the pin order decides which pin does what.
                                    cncontact.Add(string.Concat("TR", id + 1));
                                }
                                id++;
                            }
                            // Example with two inputs: `Input_Resistor = [PA.0:weak, PA.1:weak]`.
                            sw.WriteLine("Input_Resistor = [" + string.Join(", ", resistors) + "]");
                        }
                    }

                    sw.WriteLine("");

                    sw.WriteLine("[Input State]");
                    // Trigger names are joined with four spaces after `KEY1:`.
                    sw.WriteLine("KEY1:" + "    " + String.Join("    ", cncontact));
                    sw.WriteLine("");

                    // 文章番号
                    int sentences = 0;

                    // 文章情報
                    sw.WriteLine("[Sentence]");
                    foreach (var item in project.Sentences)
                    {
                        int i = 0;
                        // The pre-increment numbers sentences from SS1, matching the `SS{n}`
                        // references in the table at the end.
                        sw.Write("SS" + (++sentences) + ": ");
                        foreach (var s in item)
                        {
                            // ステップ数が５の倍数の時に改行
                            if (i != 0 && (i % 5) == 0) sw.Write("\n     ");
                            // A step whose section type is neither voice nor mute writes nothing,
                            // not even a separator.
                            switch (s.Section.Value.SectionType)
                            {
                                case SectionType.Voice:
                                    // A split voice step expands into its parts in stored order.
                                    // Voice parts play and the gaps between them become delays.
                                    if (s.Section.Value.Split.Value)
                                    {
                                        var sectionInfo = s.Section.Value.RawAudioSource as NywFile;
                                        // Only the integer part of `Time` decides repetition, so a
                                        // value below 1 plays once with no braces.
                                        if ((int)(s.Time.Value) != 0) sw.Write("{");
                                        foreach (var section in sectionInfo.SplitSection)
                                        {
                                            if (section.Type == Quaneno.Audio.Nyw.SectionType.Voice)
                                            {
                                                // The lookup uses the part's `WavFile`, which the
                                                // voice-file pass registered under the same key.
                                                sw.Write(" playV(ch2,$" + contentsDictionary[section.WavFile] + ")");
                                            }
                                            else if (section.Mute >= 1000 * 1000)
                                            {
                                                // Part mutes are in microseconds. For example,
                                                // 2,000,000 gives `delay(2s)`, 1,500,000 goes to
                                                // `FractionalDelay(1.5)`, and 250,000 gives
                                                // `delay(250ms)` by integer division.
                                                sw.Write((section.Mute % (1000 * 1000)) == 0 ?
                                                    string.Format(" delay({0}s)", section.Mute / (1000 * 1000)) :
                                                    FractionalDelay(section.Mute / (1000.0 * 1000.0)));
                                            }
                                            else
                                            {
                                                sw.Write(string.Format(" delay({0}ms)", section.Mute / 1000));
                                            }
                                            // A comma goes after every part except the one at the
                                            // last index, so the part list reads as one
                                            // comma-separated group.
                                            sw.Write(sectionInfo.SplitSection.ToList().IndexOf(section) != sectionInfo.SplitSection.Length - 1 ? "," : String.Empty);
                                        }

                                        // In the format string, `}}` is an escaped brace. The
                                        // output is `} * ` followed by the repeat count from
                                        // `TimeString`.
                                        if ((int)(s.Time.Value) != 0) sw.Write("}} * {0}", TimeString(s.Time.Value));
                                    }
                                    else
                                    {
                                        // An unsplit voice plays its one mapped label, wrapped in
                                        // `{ … } * n` only when the integer part of `Time` is
                                        // non-zero.
                                        sw.Write((int)(s.Time.Value) == 0 ?
                                        " playV(ch2,$" + contentsDictionary[s.Section.Value.RawAudioSource] + ")" :
                                        "{ playV(ch2,$" + contentsDictionary[s.Section.Value.RawAudioSource] + ") } * " + TimeString(s.Time.Value));
                                    }
                                    // Steps are separated by commas, and the last step ends the
                                    // line. `Count()` enumerates the sentence again on each step.
                                    sw.Write(i != item.Count() - 1 ? "," : "\n");
                                    break;
                                case SectionType.Mute:
                                    // Step mutes are in milliseconds. For example, 3000 gives
                                    // `delay(3s)`, 1500 goes to `FractionalDelay(1.5)`, and 400
                                    // gives `delay(400ms)`.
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
                                    sw.Write(i != item.Count() - 1 ? "," : "\n");
                                    break;
                            }
                            i++;
                        }
                        // An empty sentence never writes the closing newline in the loop, so it is
                        // added here.
                        if (item.Count() < 1)
                        {
                            sw.WriteLine();
                        }

                    }
                    sw.WriteLine("");
                    string volume = VolumeString(option.Volume.Value);

                    // "   X1  =   文章数"
                    // "   Vol =   音量"
                    // "KEY1    By　start常時"
                    //----Path情報開始ここから-----
                    sw.WriteLine("[Path]");
                    // Format slot {1} is the volume and {0} is the sentence count. X0 holds the
                    // current sentence index and X1 the count.
                    sw.WriteLine("PowerOn:Vol={1},X0=0,X1={0}, KEY1", project.Sentences.Count, volume);
                    sw.WriteLine();
                    //"Start By VoiceStart " "表の一項目目"
                    sw.WriteLine("TR1:Stop,Check_Play");
                    sw.WriteLine();
                    //"X0--表の一項目目" "SS=表の二項目目" "ボリューム" "SS -1" "=文章数-1"
                    sw.WriteLine("TR2:Stop,X0--,X0!=0xFF?Check_Play,X0=X1-1,Check_Play");
                    sw.WriteLine();
                    //"X0++" "表の二項目目" "SS+1" "SS=文章数"
                    sw.WriteLine("TR3:Stop,X0++,X0!=X1?Check_Play,X0=0,Check_Play");
                    sw.WriteLine();
                    //"Stop" "By中断入力"
                    sw.WriteLine("TR4:Stop");
                    sw.WriteLine();
                    //"By音量+" "表の三校目"
                    sw.WriteLine("TR5:Vol++");
                    sw.WriteLine();
                    //"音量ー" "表の四項目目"
                    sw.WriteLine("TR6:Vol--");
                    sw.WriteLine();
                    //-----------Path情報終了ここまで-----------
                    //--------------Check情報開始ここから--------------
                    sw.Write("Check_Play:Switch(X0)=[");
                    // The switch lists S1…Sn in order, so X0 = k jumps to S(k+1). With no
                    // sentences the list is written as `[],Stop`.
                    for (int i = 0; i < project.Sentences.Count; i++)
                    {
                        sw.Write(string.Format("S{0}", i + 1));
                        if (i != project.Sentences.Count - 1)
                        {
                            sw.Write(",");
                        }
                    }

                    sw.Write("],Stop");
                    sw.WriteLine();
                    /*"Check_Play:Switch(X0)=" "[S1,S2,S3,S14]"　　"X0番目のSxへ移動"*/
                    //---------------Check情報終了ここまで-----------
                    //---------------table情報開始ここから--------------
                    for (int i = 0; i < project.Sentences.Count; i++)
                    {
                        // Each S label plays the sentence with the same number.
                        sw.WriteLine(string.Format("S{0}:PlayS($SS{1})", i + 1, i + 1));
                    }
                }
            }
            catch
            {
                // A failure discards the partly written file's result and reports only the default
                // generation message.
                return new BuildResult(GenerateDefaultMessage(exportTypes));
            }

            // An empty message string stands for success.
            return new BuildResult(File.Exists(qcFilePath) ? string.Empty : this.GenerateDefaultMessage(exportTypes));
        }

        /// <summary>
        /// ツール検証
        /// </summary>
        /// <param name="project">VoiceEncoderProject</param>
        protected override void VerifyTool(VoiceEncoderProject project, bool download = false)
        {
            // The base checks run first, and the Ultra rule only adds to them.
            base.VerifyTool(project, download);

            // PWMがUltraの場合
            if ((project.Info.Options[ChipSeries.IxbeZo] as IxbeZoInformationOption)?.PWM.Value == PWMTypes.Ultra)
            {
                // Because `as` is used, a missing or foreign option gives null and no extra
                // message. Ultra PWM raises the compiler requirement to 6.70.
                this.ShowToolUpdateMessage(
                    new System.Tuple<ToolId, ProductVersion>(ToolId.QCodeCompiler, new ProductVersion("6", "70", "0", "00")));
            }
        }
    }
}
