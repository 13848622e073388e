/*
 * Compiles a PlayV step that plays a named voice file on the foreground or a background line.
 * collectInformation looks the voice up by name into targetVoice, which validate and codegen both
 * read, so it must run first. validate fills in the speed of .v5px voices from the converted
 * sample rate and range-checks any speed. codegen builds a positional argument list, and
 * codegenPlayPart makes it one play command or, for a split voice, a sequence of waits and
 * per-part plays.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Infos;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Validators;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    [System.ComponentModel.Browsable(false)]
    internal class StepSystemFunctionPlayV : StepSystemFunctionPlayVBase
    {
        /// <summary>
        /// Play speed in Hz, where 0 means unset; validate and codegen may overwrite it with a
        /// sample rate, so its value changes during compilation.
        /// </summary>
        private int speed;
        /// <summary>
        /// Set by collectInformation, and stays null when no voice file has the given name.
        /// </summary>
        private IQCodeVoiceFile targetVoice;

        public StepSystemFunctionPlayV(bool sMode) 
            : base(sMode) 
        {
        }

        public NameModel VoiceName { get; set; }

        public int Speed
        {
            get { return speed; }
            set { speed = value; }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var programs = provider.GetService<IProgramConfigService>();
            var voices = provider.GetService<IVoiceFileService>();

            // このメソッドではstepnumは求まっていないことに注意

            base.collectInformation(provider);

            bool delayRequired = false;
            // The result is kept even when the lookup fails; validate then reports the null voice
            // as PLAYV_NOTFOUND.
            voices.TryGet(VoiceName.Text, out targetVoice);
            // A split voice is played as parts separated by waits, so the matching DELAY flag is
            // needed for the chosen line.
            if (targetVoice != null && targetVoice.EnableSplit)
            {
                delayRequired = true;
            }

            if (IsBg1)
            {
                programs.Set(ConfigId.BG1_PLAYV);
                if (delayRequired)
                    programs.Set(ConfigId.BG1_DELAY);
            }
            else if (IsBg2)
            {
                programs.Set(ConfigId.BG2_PLAYV);
                if (delayRequired)
                    programs.Set(ConfigId.BG2_DELAY);
            }
            else if (IsFg)
            {
                programs.Set(ConfigId.FG_PLAYV);
                if (delayRequired)
                    programs.Set(ConfigId.FG_DELAY);
            }
        }


        public override void validate(IServiceProvider provider)
        {
            var error = provider.GetService<IErrorCollect>();

            base.validate(provider);

            // PlayV名が存在する？
            if (targetVoice == null)
            {
                error.Add(VoiceName.Location, QCodeErrorId.PLAYV_NOTFOUND, VoiceName);
            }
            else
            {
                // For a .v5px file (suffix compared case-insensitively) with no speed given, speed
                // comes from the converted voice info. For example, a single-target result with
                // SampleRate 16000 sets speed to 16000, and a result of neither info type gives
                // the 8000 default.
                if (targetVoice.FileName.Text.EndsWith(".v5px", StringComparison.OrdinalIgnoreCase) && speed == 0)
                {
                    // A SampleRate of 0 on the voice file means no rate is defined, so the error
                    // is added and speed stays 0.
                    if (targetVoice.SampleRate == 0)
                    {
                        error.Add(Location, QCodeErrorId.VOICE_SAMPLING_RATE_UNDEF);
                    }
                    else
                    {
                        var convertRst = provider.GetService<IConvertedResultService>().GetVoiceInfo(targetVoice.Label);
                        int sampleRate = 8000;
                        if (convertRst is SingleTargetVoiceInfo)
                        {
                            sampleRate = (convertRst as SingleTargetVoiceInfo).SampleRate;
                        }
                        else if (convertRst is MultipleTargetVoiceInfo)
                        {
                            sampleRate = (convertRst as MultipleTargetVoiceInfo).SampleRate;
                        }
                        speed = sampleRate;
                    }
                }

                // A split voice cannot use S mode; only this error covers it, since the split
                // branch of codegenPlayPart never emits M_QCI_PlayVS.
                if (targetVoice.EnableSplit && SMode)
                {
                    error.Add(Location, QCodeErrorId.PLAY_SEAMLESS);
                }
            }

            // A speed of 0 skips this check. Otherwise 4000–44100 inclusive passes, so a filled-in
            // .v5px rate of 2000 is reported here.
            if (speed != 0)
            {
                if (speed > 44100 || 
                    speed < 4000)
                {
                    error.Add(Location, QCodeErrorId.FREQ_OUT_OF_RANGE);
                }
            }
        }

        /// <summary>
        /// Counts one reference to the named voice file when it exists, and adds nothing for an
        /// unknown name.
        /// </summary>
        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);
            var voices = provider.GetService<IVoiceFileService>();
            if(voices.Exists(VoiceName.Text))
            {
                ((IReferenceable)voices.Get(VoiceName.Text)).AddRefCount();
            }
        }


        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The default rate is read as in validate, with 8000 as the fallback; targetVoice must
            // already be non-null here.
            var convertRst = provider.GetService<IConvertedResultService>().GetVoiceInfo(targetVoice.Label);
            int defaultPlaySR = 8000;
            if (convertRst is SingleTargetVoiceInfo)
            {
                defaultPlaySR = (convertRst as SingleTargetVoiceInfo).SampleRate;
            }
            else if (convertRst is MultipleTargetVoiceInfo)
            {
                defaultPlaySR = (convertRst as MultipleTargetVoiceInfo).SampleRate;
            }


            // Order is positional: 0 line, 1 channel, 2–3 constants, 4 voice label, 5–7 unused RAM
            // slots, 8 search mode, 9 pitch, 10 converted speed, 11 unused RAM. codegenPlayPart
            // replaces index 4 for split parts.
            List<INyasmExpression> args = new List<INyasmExpression>();
            args.Add(FBG);
            args.Add(VoiceChannelHelper.GetChannelExpression(this.Channel, provider));
            args.Add(CodegenHelper.AsExpression(255));          // # 指定
            args.Add(CodegenHelper.AsExpression(1));  // # 指定
            args.Add(CodegenHelper.AsExpression(RenderFormat.FormatVoiceLabel(targetVoice.Label)));     // ラベル
            args.Add(FirmwareApi.RamNoUsed);
            args.Add(FirmwareApi.RamNoUsed);
            args.Add(FirmwareApi.RamNoUsed);
            args.Add(CodegenHelper.AsExpression(0)); // 検索モード:0固定
            // With no speed set, the default rate is used and written back to the field.
            if (speed == 0)
            {
                speed = defaultPlaySR;
            }
            args.Add(CodegenHelper.AsExpression(1));    // ピッチ
            args.Add(CodegenHelper.AsExpression(Utility.convertSampleRate(speed))); // 再生速度
            args.Add(FirmwareApi.RamNoUsed);

            return codegenPlayPart(args.ToArray(), provider);
        }

        private INyasmCode codegenPlayPart(INyasmExpression[] args, IServiceProvider provider)
        {
            if (targetVoice.EnableSplit == false)
            {
                if (SMode)
                    return new NyasmCommand("M_QCI_PlayVS", args);
                return new NyasmCommand("M_QCI_PlayV", args);
            }
            else
            {
                var rst = new NyasmCodeCollection();
                // Only WAV and NYW voices produce split code; any other voice type returns an
                // empty collection.
                if (targetVoice is QCodeWavFile || targetVoice is QCodeNywFile)
                {
                    // split wav file
                    var allParts = (provider.GetService<IConvertedResultService>().GetVoiceInfo(targetVoice.Label) as MultipleTargetVoiceInfo).SplitParts;
                    for (int i = 0; i < allParts.Count(); i++)
                    {
                        var part = allParts.ElementAt(i);
                        try
                        {
                            // Mute parts become waits in whole milliseconds: a MuteTimeInUs of
                            // 2500 gives length 2, because integer division drops the remainder.
                            if (part.Type == VoiceSplitPartType.Mute)
                            {
                                // 長さミリ秒に変換
                                int length = part.MuteTimeInUs / 1000;
                                rst.AddCode(new NyasmCommand("M_QCI_DelayByDat",
                                    FBG,
                                    CodegenHelper.AsExpression(length)));
                            }
                            else if (part.Type == VoiceSplitPartType.Audio)
                            {
                                // Audio parts copy args and append "_" plus the loop index to the
                                // label identifier at index 4, so part 3 plays the formatted label
                                // followed by "_3".
                                var replacedArgs = new List<INyasmExpression>(args);
                                var ifExpr = (replacedArgs[4] as NyasmIdentifierExpression);
                                replacedArgs[4] = new NyasmIdentifierExpression(ifExpr.Identifier + "_" + i);
                                rst.AddCode(new NyasmCommand("M_QCI_PlayV", replacedArgs));
                            }
                            else if (part.Type == VoiceSplitPartType.RepeatCounter)
                            {
                                // A repeat part uses part.Repeat.Index as the suffix instead of
                                // its own position, so it plays the same label as the part with
                                // that index.
                                int repeatCount = part.Repeat.Index;


                                var replacedArgs = new List<INyasmExpression>(args);
                                var ifExpr = (replacedArgs[4] as NyasmIdentifierExpression);
                                replacedArgs[4] = new NyasmIdentifierExpression(ifExpr.Identifier + "_" + repeatCount);
                                rst.AddCode(new NyasmCommand("M_QCI_PlayV", replacedArgs));
                            }
                        }
                        catch (Exception e)
                        {
                            // A failure on one part is printed to the console and that part is
                            // left out, while later parts are still generated.
                            Console.WriteLine(e.Message);
                        }
                    }
                }
                return rst;
            }
        }
   }
}
