/*
 * Plays a named voice file on a voice channel by resolving the voice, checking it and generating
 * Nyasm play commands, either as ordinary step code or inside a sentence. collectInformation and
 * validate both accept a voice given by its bare file name, matched without regard to case, and
 * rewrite VoiceName.Text to that voice file's label, which the later GetVoice lookups then use.
 * validate fills speed from the converted result when none was given, and codegen falls back to
 * the voice file's SampleRate if it is still 0. When the voice file is split into parts, both code
 * generators emit one command per part instead of a single play command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Infos;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Util;
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepSystemFunctionPlayV : StepSystemFunctionPlayVBase
    {
        /// <summary>
        /// Sample rate for playback; 0 means none was given, so validate or codegen fills it from
        /// the voice data.
        /// </summary>
        private int speed = 0;
        /// <summary>
        /// Set to true only by validate, when the resolved voice file reports SupportQIO.
        /// </summary>
        private bool hasQIO = false;

        public StepSystemFunctionPlayV(bool sMode) : base(sMode) { }

        public NameModel VoiceName { get; set; }
        public int Speed { get { return speed; } set { speed = value; } }
        public bool HasQIO { get { return hasQIO; } }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);

            var pc = provider.GetService<IProgramConfig>();
            var voiceFileService = provider.GetService<IVoiceFileService>();
            var errorCollect = provider.GetService<IErrorCollect>();

            // Records whether the resolved voice file is split into parts; only then are the delay
            // and stop configuration flags below needed.
            var split = false;

            // 無拡張子で参照された場合に拡張子付きの名前で保持しておく
            if (!voiceFileService.Contains(VoiceName.Text))
            {
                // No voice is registered under the given name, so compare the name with each voice
                // file's file name and adopt the first match's label.
                foreach (var voice in voiceFileService.AllVoiceFile)
                {
                    // Strips everything up to and including the last slash or backslash, so
                    // "dir/sub/a1.v7x" becomes "a1.v7x" before the case-insensitive comparison.
                    var fileName = new Regex(".*[\\\\/]").Replace(voice.FileName.Text, "");

                    if (fileName.ToLower().Equals(VoiceName.Text.ToLower()))
                    {
                        this.VoiceName.Text = voice.Label;
                        if (voice.EnableSplit)
                        {
                            split = true;
                        }
                        break;
                    }
                }
            }
            else if (voiceFileService.GetVoice(VoiceName.Text).EnableSplit)
            {
                split = true;
                // The SMode warning is raised only when the name matched a registered voice
                // directly, not after the file-name fallback above.
                if (SMode) { errorCollect.Add(Location, QCodeErrorId.WarningSFunctionPlayVSPcm); }
            }

            // Sets the delay and stop flags for the path that runs this step: BG1, BG2, or
            // otherwise the foreground path.
            if (IsBg1)
            {
                if (split)
                {
                    pc.Set(ConfigId.BG1_DELAY);
                    pc.Set(ConfigId.STOPD_BG1);
                }
            }
            else if (IsBg2)
            {
                if (split)
                {
                    pc.Set(ConfigId.BG2_DELAY);
                    pc.Set(ConfigId.STOPD_BG2);
                }
            }
            else
            {
                // A subroutine may be called from several paths, so flags are set for every path
                // it is used in rather than for just one.
                if (FgPath is QCodeSubroutine)
                {
                    var sub = FgPath as QCodeSubroutine;

                    if (sub.UsedInBg1)
                    {
                        if (split)
                        {
                            pc.Set(ConfigId.BG1_DELAY);
                            pc.Set(ConfigId.STOPD_BG1);
                        }
                    }
                    if (sub.UsedInBg2)
                    {
                        if (split)
                        {
                            pc.Set(ConfigId.BG2_DELAY);
                            pc.Set(ConfigId.STOPD_BG2);
                        }
                    }
                    if (sub.UsedInFg)
                    {
                        if (split)
                        {
                            pc.Set(ConfigId.FG_DELAY);
                            pc.Set(ConfigId.STOPD_FG);
                        }
                    }
                }
                else
                {
                    if (split)
                    {
                        pc.Set(ConfigId.FG_DELAY);
                        pc.Set(ConfigId.STOPD_FG);
                    }
                }
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);

            var vfs = provider.GetService<IVoiceFileService>();
            var vcs = provider.GetService<IConvertedResultService>();
            
            bool typeExists = false;

            // A match on the label, ignoring case, ends the search; otherwise the bare file name
            // is compared, and on a match VoiceName is rewritten to that file's label.
            foreach (var vf in vfs.AllVoiceFile)
            {
                if (vf.Label.Equals(VoiceName.Text,StringComparison.OrdinalIgnoreCase))
                {
                    typeExists = true;
                    break;
                }
                else
                {
                    var fileName = new Regex(".*[\\\\/]").Replace(vf.FileName.Text, "");
                    if (fileName.ToLower().Equals(VoiceName.Text.ToLower()))
                    {
                        typeExists = true;
                        VoiceName.Text = vf.Label;
                        break;
                    }
                }
            }

            if (!typeExists)
            {
                // An unknown voice is reported once here, and every later check below is guarded
                // by typeExists so GetVoice is not consulted for it.
                ec.Add(VoiceName.Location, QCodeErrorId.ErrorAccessUndefinedSymbol, VoiceName);
            }
            if (typeExists && vfs.GetVoice(VoiceName.Text).SupportQIO)
            {
                hasQIO = true;
            }
            // A .v7x voice needs a rate from somewhere: this reports an error when neither the
            // step's speed nor the voice file's SampleRate gives one.
            if (typeExists && vfs.GetVoice(VoiceName.Text).FileName.Text.EndsWith(".v7x", StringComparison.OrdinalIgnoreCase) && speed == 0 && vfs.GetVoice(this.VoiceName.Text).SampleRate == 0)
            {
                ec.Add(Location, QCodeErrorId.ErrorNoSampleFreqSpecified);
            }

            // Takes the rate from the converted voice result; a non-zero rate outside 4000 to
            // 44100 is reported, so 48000 errors while 0 passes unchecked and stays 0.
            if (typeExists && speed == 0)
            {
                var voice = vcs[vfs.GetVoice(VoiceName.Text)];
                if (voice != null)
                {
                    speed = voice.SampleRate;
                    if (speed != 0)
                    {
                        if (speed > 44100 || speed < 4000)
                        {
                            ec.Add(Location, QCodeErrorId.ErrorOutOfSamprate);
                        }
                    }
                }
            }
        }

        public override bool SupportsSentence { get { return true; } }

        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);

            var vfs = provider.GetService<IVoiceFileService>();

            var vf = vfs.GetVoice(VoiceName.Text);
            // Counts this use of the voice file; an unresolved name leaves no count.
            if (vf != null) { vf.AddRefCount(); }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var vfs = provider.GetService<IVoiceFileService>();
            var vcs = provider.GetService<IConvertedResultService>();

            List<INyasmExpression> args = new List<INyasmExpression>();

            // Builds the sixteen play arguments in a fixed order; position 4 holds the voice
            // label, which codegenPlayPart replaces per split part.
            args.Add(FBG);
            args.Add(Channel.NumberValue.AsExpression());
            args.Add((255).AsExpression());
            args.Add(FirmwareApi.RamPageNoUsed);
            args.Add(RenderFormat.FormatVoiceLabel(VoiceName.Text).AsExpression());
            args.Add(FirmwareApi.RamPageNoUsed);
            args.Add(FirmwareApi.RamNoUsed);
            args.Add(FirmwareApi.RamPageNoUsed);
            args.Add(FirmwareApi.RamNoUsed);
            args.Add(FirmwareApi.RamPageNoUsed);
            args.Add(FirmwareApi.RamNoUsed);
            args.Add((0).AsExpression());
            // Falls back to the voice file's own SampleRate when validate left speed at 0.
            if (speed == 0) { speed = vfs.GetVoice(VoiceName.Text).SampleRate; }
            args.Add(FirmwareApi.RamPageNoUsed);
            // The rate is passed through Utility.convertPh before it becomes the speed argument.
            args.Add(Utility.convertPh(speed).AsExpression());
            args.Add(FirmwareApi.RamPageNoUsed);
            args.Add(FirmwareApi.RamNoUsed);


            return codegenPlayPart(args.ToArray(), provider);
        }

        private INyasmCode codegenPlayPart(INyasmExpression[] args, IServiceProvider provider)
        {
            var vfs = provider.GetService<IVoiceFileService>();
            var vcs = provider.GetService<IConvertedResultService>();

            var vfo = vfs.GetVoice(VoiceName.Text);

            // An unsplit voice becomes one play command, chosen between the two macros by SMode.
            if (!vfo.EnableSplit)
            {
                if (SMode)
                {
                    return new NyasmCommand("M_QCI_PlayVS", args);
                }
                else
                {
                    return new NyasmCommand("M_QCI_PlayV", args);
                }
            }
            else
            {
                var collect = new NyasmCodeCollection();
                // Split output is produced only for QCodeNywFile voices; any other split voice
                // returns an empty collection.
                if (vfo is QCodeNywFile)
                {
                    if (vfo.EnableSplit)
                    {
                        // Pairs each split part with its position, which becomes the suffix of
                        // that part's label.
                        var parts = (vcs[vfo] as MultipleTargetVoiceInfo).SplitParts.Select((o, i) => new KeyValuePair<int, VoiceSplitPart>(i, o));
                        foreach (var pair in parts)
                        {
                            int i = pair.Key;
                            var part = pair.Value;
                            try
                            {
                                if (part.Type == VoiceSplitPartType.Mute)
                                {
                                    // Mute parts become a delay in whole milliseconds, so 2500 us
                                    // gives 2; split parts always use M_QCI_PlayV, whatever SMode
                                    // is.
                                    collect.AddCode(new NyasmCommand("M_QCI_DelayByDat", FBG, (part.MuteTimeInUs / 1000).AsExpression()));
                                }
                                else if (part.Type == VoiceSplitPartType.Pcm)
                                {
                                    var a = new List<INyasmExpression>();
                                    a.AddRange(args);

                                    // If argument 4 is not an identifier expression, id is null
                                    // and the access below throws into the catch for this part.
                                    var id = a[4] as NyasmIdentifierExpression;

                                    // Each PCM part plays its own label, the voice label plus "_"
                                    // and the part's index, for example index 3 gives label_3.
                                    a[4] = new NyasmIdentifierExpression(id.Identifier + "_" + i.ToString());
                                    collect.AddCode(new NyasmCommand("M_QCI_PlayV", a.ToArray()));
                                }
                                else if (part.Type == VoiceSplitPartType.Repeat)
                                {
                                    // A repeat part plays the label of the earlier part named by
                                    // Repeat.Index instead of a label of its own.
                                    var repeatIndex = part.Repeat.Index;
                                    var a = new List<INyasmExpression>();
                                    a.AddRange(args);

                                    var id = a[4] as NyasmIdentifierExpression;

                                    a[4] = new NyasmIdentifierExpression(id.Identifier + "_" + repeatIndex.ToString());
                                    collect.AddCode(new NyasmCommand("M_QCI_PlayV", a.ToArray()));
                                }
                            }
                            catch (Exception e)
                            {
                                // A part that throws is only printed to the console and skipped,
                                // so the remaining parts are still emitted.
                                Console.WriteLine(e.Message);
                                continue;
                            }
                        }
                    }
                }
                return collect;
            }


        }


        public override INyasmCode codegenForSentence(IServiceProvider provider)
        {
            var vfs = provider.GetService<IVoiceFileService>();
            var vcs = provider.GetService<IConvertedResultService>();

            var vfo = vfs.GetVoice(VoiceName.Text);

            if (!vfo.EnableSplit)
            {
                List<INyasmExpression> args = new List<INyasmExpression>();

                args.Add(RenderFormat.FormatVoiceLabel(VoiceName.Text).AsExpression());
                args.Add(Channel.NumberValue.AsExpression());
                args.Add((255).AsExpression());
                // The sentence form passes 0 in SMode and 1 otherwise as its last argument.
                args.Add(SMode ? (0).AsExpression() : (1).AsExpression());

                return new NyasmCommand("M_STC_PlaySph", args.ToArray());
            }
            else
            {
                var parts = (vcs[vfo] as MultipleTargetVoiceInfo).SplitParts;
                var collect = new NyasmCodeCollection();

                foreach (var pair in parts.Select((o, i) => new KeyValuePair<int, VoiceSplitPart>(i, o)))
                {
                    int i = pair.Key;
                    var part = pair.Value;
                    try
                    {
                        if (part.Type == VoiceSplitPartType.Mute)
                        {
                            // Long mutes are split into delays of at most 4095 ms each, so
                            // 10,000,000 us gives 10000 ms, emitted as 4095, 4095 and 1810; the
                            // do-while still emits one delay of 0 for a mute under 1 ms.
                            int remain = part.MuteTimeInUs / 1000;
                            do
                            {
                                var muteTime = remain > 4095 ? 4095 : remain;
                                collect.AddCode(new NyasmCommand("M_STC_Delay", muteTime.AsExpression()));
                                remain -= muteTime;
                            } while (remain > 0);

                        }
                        else if (part.Type == VoiceSplitPartType.Pcm)
                        {
                            var a = new List<INyasmExpression>();

                            // The part label is the formatted voice label plus "_" and the part
                            // index, the same naming codegenPlayPart uses.
                            a.Add(string.Format("{0}_{1}", RenderFormat.FormatVoiceLabel(VoiceName.Text), i).AsExpression());
                            a.Add(Channel.NumberValue.AsExpression());
                            a.Add((255).AsExpression());
                            a.Add(SMode ? (0).AsExpression() : (1).AsExpression());

                            collect.AddCode(new NyasmCommand("M_STC_PlaySph", a.ToArray()));
                        }
                        else if (part.Type == VoiceSplitPartType.Repeat)
                        {
                            // As in codegenPlayPart, a repeat part reuses the label of the part at
                            // Repeat.Index.
                            var repeatIndex = part.Repeat.Index;
                            var a = new List<INyasmExpression>();

                            a.Add(string.Format("{0}_{1}", RenderFormat.FormatVoiceLabel(VoiceName.Text), repeatIndex).AsExpression());
                            a.Add(Channel.NumberValue.AsExpression());
                            a.Add((255).AsExpression());
                            a.Add(SMode ? (0).AsExpression() : (1).AsExpression());

                            collect.AddCode(new NyasmCommand("M_STC_PlaySph", a.ToArray()));
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                        continue;
                    }
                }
                return collect;
            }
        }
    }
}
