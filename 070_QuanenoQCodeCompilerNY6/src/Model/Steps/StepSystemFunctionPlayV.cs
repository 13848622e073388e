/*
 * Compiles a voice-play step into Nyasm code. collectInformation resolves the named voice through
 * IVoiceFileService into targetVoice, then sets firmware config flags for split voices and
 * mixed-encoded channels. validate reports an unresolved voice and checks speed, first filling
 * speed from the converted sample rate for a .v5x file that has none. codegen and
 * codegenForSentence read targetVoice and speed and, for a split voice, emit one command per split
 * piece. targetVoice is dereferenced in codegen without a null check, so collectInformation must
 * run first and the voice must have resolved; speed is changed in place by both validate and
 * codegen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.NY6.Infos;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    /// <summary>
    /// Adds voice lookup, speed handling and split-voice expansion on top of the per-path and
    /// per-channel flag handling in StepSystemFunctionPlayVBase.
    /// </summary>
    internal class StepSystemFunctionPlayV : StepSystemFunctionPlayVBase
    {
        /// <summary>
        /// Zero means no speed was given: validate may fill it from a .v5x conversion, and codegen
        /// otherwise replaces it with the converted sample rate, so after codegen it is never zero.
        /// </summary>
        private int speed;
        /// <summary>
        /// Becomes true only in collectInformation, when the resolved voice supports QIO; nothing
        /// here sets it back to false.
        /// </summary>
        private bool hasQIO;
        /// <summary>
        /// Null when TryGet finds no voice with VoiceName's text; validate turns that into a
        /// VoiceNotFound error.
        /// </summary>
        private IQCodeVoiceFile targetVoice;

        /// <summary>
        /// sMode is stored by the base class and chooses the M_QCI_PlayVS command and the 0
        /// sentence flag instead of M_QCI_PlayV and 1.
        /// </summary>
        public StepSystemFunctionPlayV(bool sMode) : base(sMode) { }

        public NameModel VoiceName { get; set; }
        public int Speed { get { return speed; } set { speed = value; } }
        public bool HasQIO { get { return hasQIO; } }

        /// <summary>
        /// Resolves targetVoice, then sets DELAY and STOPD flags for the path when the voice is
        /// split, and VOICE_MIXED_CHn flags when its conversion is MIXED; base flags are set before
        /// any of this.
        /// </summary>
        override public void collectInformation(IServiceProvider provider)
        {
            var programConfig = provider.GetService<IProgramConfigService>();
            var resService = provider.GetService<IVoiceFileService>();
            var convertedResultService = provider.GetService<IConvertedResultService>();

            base.collectInformation(provider);

            bool enableSplit = false;
            bool isMixed = false;
            // Only the returned targetVoice is checked, so an unknown name simply leaves every
            // flag in this method unset.
            resService.TryGet(VoiceName.Text, out targetVoice);
            if (targetVoice != null)
            {
                if (targetVoice.EnableSplit) enableSplit = true;
                if (targetVoice.SupportQIO) hasQIO = true;
                // The cast yields null when the converted result is not an IConvertedVoiceInfo,
                // and such a voice is then treated as not mixed.
                var cvi = convertedResultService[targetVoice] as IConvertedVoiceInfo;
                if (cvi != null)
                {
                    if (cvi.ConvertedFactor == Quaneno.Core.VoiceEncodingFactor.MIXED)
                        isMixed = true;
                }
            }

            if (IsBg1)
            {
                if (enableSplit)
                {
                    programConfig.Set(ConfigId.BG1_DELAY);
                    programConfig.Set(ConfigId.STOPD_BG1);
                }
            }
            else if (IsBg2)
            {
                if (enableSplit)
                {
                    programConfig.Set(ConfigId.BG2_DELAY);
                    programConfig.Set(ConfigId.STOPD_BG2);
                }
            }
            else
            {
                // A subroutine may be called from several paths, so each path it is used in gets
                // its own DELAY and STOPD pair.
                if (FgPath is QCodeSubroutine)
                {
                    var subr = FgPath as QCodeSubroutine;
                    if (subr.UsedInBg1)
                    {
                        if (enableSplit)
                        {
                            programConfig.Set(ConfigId.BG1_DELAY);
                            programConfig.Set(ConfigId.STOPD_BG1);
                        }
                    }
                    if (subr.UsedInBg2)
                    {
                        if (enableSplit)
                        {
                            programConfig.Set(ConfigId.BG2_DELAY);
                            programConfig.Set(ConfigId.STOPD_BG2);
                        }
                    }
                    if (subr.UsedInFg)
                    {
                        if (enableSplit)
                        {
                            programConfig.Set(ConfigId.FG_DELAY);
                            programConfig.Set(ConfigId.STOPD_FG);
                        }
                    }
                }
                else
                {
                    if (enableSplit)
                    {
                        programConfig.Set(ConfigId.FG_DELAY);
                        programConfig.Set(ConfigId.STOPD_FG);
                    }
                }
            }

            // Only channels 0 to 5 have a mixed flag; any other channel number sets nothing here
            // and is left to the base validate channel rule.
            if (Channel != null)
            {
                switch (Channel.NumberValue)
                {
                    case 0:
                        if (isMixed)
                        {
                            programConfig.Set(ConfigId.VOICE_MIXED_CH0);
                        }
                        break;
                    case 1:
                        if (isMixed)
                        {
                            programConfig.Set(ConfigId.VOICE_MIXED_CH1);
                        }
                        break;
                    case 2:
                        if (isMixed)
                        {
                            programConfig.Set(ConfigId.VOICE_MIXED_CH2);
                        }
                        break;
                    case 3:
                        if (isMixed)
                        {
                            programConfig.Set(ConfigId.VOICE_MIXED_CH3);
                        }
                        break;
                    case 4:
                        if (isMixed)
                        {
                            programConfig.Set(ConfigId.VOICE_MIXED_CH4);
                        }
                        break;
                    case 5:
                        if (isMixed)
                        {
                            programConfig.Set(ConfigId.VOICE_MIXED_CH5);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Base validation runs first, so a missing channel is reported before the voice and speed
        /// checks.
        /// </summary>
        override public void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);

            bool resolved = targetVoice != null;
            if (!resolved)
            {
                ec.Add(this.VoiceName.Location, QCodeErrorId.VoiceNotFound, this.VoiceName);
            }

            // Applies only to a resolved .v5x file (matched case-insensitively) with no explicit
            // speed; a sample rate of zero on the file is reported as missing speed info.
            if (resolved && targetVoice.FileName.Text.EndsWith(".v5x", StringComparison.OrdinalIgnoreCase) && speed == 0)
            {
                if (targetVoice.SampleRate == 0)
                {
                    ec.Add(Location, QCodeErrorId.SPEED_INFO_FROM_V5X_FILE_NOT_FOUND);
                }
                else
                {
                    // Reads the sample rate from the converted result rather than from the file
                    // object. For example, a converted rate of 16000 becomes speed 16000, which
                    // then passes the range check below.
                    var cvi = provider.GetService<IConvertedResultService>()[targetVoice] as SingleTargetVoiceInfo;
                    speed = cvi.SampleRate;
                }
            }

            //speed
            if (speed != 0)
            {
                // Accepts 4000 to 44100 inclusive: 3999 and 44101 are errors, while 4000 and 44100
                // pass.
                if (speed > 44100 || speed < 4000)
                {
                    ec.Add(Location, QCodeErrorId.SPEED_OUT_OF_RANGE);
                }
            }
        }

        override public bool SupportsSentence { get { return true; } }

        /// <summary>
        /// Looks the voice up by name again instead of using targetVoice, so the count is raised
        /// whenever the name exists, even if collectInformation did not run.
        /// </summary>
        override public void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);
            var rs = provider.GetService<IVoiceFileService>();
            if (rs.Exists(VoiceName.Text))
            {
                ((IReferenceable)rs.Get(VoiceName.Text)).AddRefCount();
            }
        }

        /// <summary>
        /// Builds the fixed positional argument list for M_QCI_PlayV(S). The sample rate fs is 8000
        /// unless the converted result is a single or multiple target info, whose SampleRate then
        /// wins.
        /// </summary>
        override public INyasmCode codegen(IServiceProvider provider)
        {
            var cvi = provider.GetService<IConvertedResultService>()[targetVoice];
            int fs = 8000;
            if (cvi is SingleTargetVoiceInfo)
            {
                fs = (cvi as SingleTargetVoiceInfo).SampleRate;
            }
            else if (cvi is MultipleTargetVoiceInfo)
            {
                fs = (cvi as MultipleTargetVoiceInfo).SampleRate;
            }
            // Positions matter: index 4 holds the voice label, which codegenPlayPart replaces for
            // each split piece, so inserting or reordering entries here breaks split output.
            var codegenArgs = new List<INyasmExpression>();
            codegenArgs.AddRange(new INyasmExpression[]
            {
                FBG,
                CodegenHelper.AsExpression(Channel.NumberValue),
                CodegenHelper.AsExpression(255),
                FirmwareApi.RamPageNoUsed,
                CodegenHelper.AsExpression(RenderFormat.FormatVoiceLabel(targetVoice.Label)),
                FirmwareApi.RamPageNoUsed,
                FirmwareApi.RamNoUsed,
                FirmwareApi.RamPageNoUsed,
                FirmwareApi.RamNoUsed,
                FirmwareApi.RamPageNoUsed,
                FirmwareApi.RamNoUsed,
                CodegenHelper.AsExpression(0),
            });
            // An unset speed takes fs. For example, a MultipleTargetVoiceInfo at 22050 gives speed
            // 22050, which is passed through convertNY6Ph; the field keeps this value afterwards.
            if (speed == 0)
            {
                speed = fs;
            }
            codegenArgs
                .AddRange(new INyasmExpression[]
                {
                    FirmwareApi.RamPageNoUsed,
                    CodegenHelper.AsExpression(Utility.convertNY6Ph(speed)),
                    FirmwareApi.RamPageNoUsed,
                    FirmwareApi.RamNoUsed,
                });
            return codegenPlayPart(codegenArgs.ToArray(), provider);
        }

        /// <summary>
        /// A non-split voice gives one PlayV or PlayVS command. A split voice gives a collection
        /// with one command per piece, and these piece commands always use M_QCI_PlayV whatever
        /// SMode is.
        /// </summary>
        private INyasmCode codegenPlayPart(INyasmExpression[] args, IServiceProvider provider)
        {
            if (!targetVoice.EnableSplit)
            {
                if (SMode)
                    return new NyasmCommand("M_QCI_PlayVS", args);
                else
                    return new NyasmCommand("M_QCI_PlayV", args);
            }
            // 分割音声の場合
            var codeCollection = new NyasmCodeCollection();
            // Wav and nyw files are expanded the same way; a split voice of any other file type
            // returns an empty collection.
            if (targetVoice is QCodeWavFile)
            {
                var pieces = (provider.GetService<IConvertedResultService>()[targetVoice] as MultipleTargetVoiceInfo).SplitParts;
                // A Voice piece's label takes its own list position as suffix, while a Repeat
                // piece points back to an earlier piece's suffix. Example: [Voice, Delay 250000
                // us, Repeat index 0] gives PlayV label_0, DelayByDat 250, PlayV label_0.
                for (int i = 0; i < pieces.Count(); i++)
                {
                    var piece = pieces.ElementAt(i);
                    try
                    {
                        if (piece.Type == VoiceSplitPartType.Delay)
                        {
                            // Integer division truncates to whole milliseconds, so 1500 us becomes
                            // 1 and anything under 1000 us becomes 0.
                            codeCollection.AddCode(new NyasmCommand("M_QCI_DelayByDat",
                                FBG,
                                CodegenHelper.AsExpression(piece.MuteTimeInUs / 1000)
                                ));
                        }
                        else if (piece.Type == VoiceSplitPartType.Voice)
                        {
                            // Each piece works on a copy of args, so changing index 4 never leaks
                            // into the shared array that later pieces also copy.
                            var args2 = new List<INyasmExpression>(args);
                            var labelExpr = args2[4] as NyasmIdentifierExpression;
                            args2[4] = new NyasmIdentifierExpression(labelExpr.Identifier + "_" + i);
                            codeCollection.AddCode(new NyasmCommand("M_QCI_PlayV", args2));
                        }
                        else if (piece.Type == VoiceSplitPartType.Repeat)
                        {
                            var repeatIndex = piece.Repeat.Index;
                            var args2 = new List<INyasmExpression>(args);
                            var labelExpr = args2[4] as NyasmIdentifierExpression;
                            args2[4] = new NyasmIdentifierExpression(labelExpr.Identifier + "_" + repeatIndex);
                            codeCollection.AddCode(new NyasmCommand("M_QCI_PlayV", args2));
                        }
                    }
                    catch (Exception e)
                    {
                        // An exception is printed and only that piece is skipped; the remaining
                        // pieces are still generated.
                        System.Console.WriteLine(e.Message);
                    }
                }
            }
            else if (targetVoice is QCodeNywFile)
            {
                // Same expansion as the wav branch: delays become DelayByDat in ms, voice pieces
                // use their own position as suffix, and repeat pieces use the referenced index.
                var pieces = (provider.GetService<IConvertedResultService>()[targetVoice] as MultipleTargetVoiceInfo).SplitParts;
                for (int i = 0; i < pieces.Count(); i++)
                {
                    var piece = pieces.ElementAt(i);
                    try
                    {
                        if (piece.Type == VoiceSplitPartType.Delay)
                        {
                            codeCollection.AddCode(new NyasmCommand("M_QCI_DelayByDat",
                                FBG,
                                CodegenHelper.AsExpression(piece.MuteTimeInUs / 1000)
                                ));
                        }
                        else if (piece.Type == VoiceSplitPartType.Voice)
                        {
                            var args2 = new List<INyasmExpression>(args);
                            var labelExpr = args2[4] as NyasmIdentifierExpression;
                            args2[4] = new NyasmIdentifierExpression(labelExpr.Identifier + "_" + i);
                            codeCollection.AddCode(new NyasmCommand("M_QCI_PlayV", args2));
                        }
                        else if (piece.Type == VoiceSplitPartType.Repeat)
                        {
                            var repeatIndex = piece.Repeat.Index;
                            var args2 = new List<INyasmExpression>(args);
                            var labelExpr = args2[4] as NyasmIdentifierExpression;
                            args2[4] = new NyasmIdentifierExpression(labelExpr.Identifier + "_" + repeatIndex);
                            codeCollection.AddCode(new NyasmCommand("M_QCI_PlayV", args2));
                        }
                    }
                    catch (Exception e)
                    {
                        System.Console.WriteLine(e.Message);
                    }
                }
            }
            return codeCollection;
        }

        /// <summary>
        /// Sentence form: M_STC_PlaySph with the label built from VoiceName's text (not
        /// targetVoice.Label), the channel, 255, and 0 in S mode or 1 otherwise; split voices
        /// expand piece by piece as in codegen.
        /// </summary>
        override public INyasmCode codegenForSentence(IServiceProvider provider)
        {
            var vm = provider.GetService<IVoiceFileService>();
            var cvs = provider.GetService<IConvertedResultService>();
            INyasmCode result = null;

            if (!targetVoice.EnableSplit)
            {
                var args = new List<INyasmExpression>();
                args.Add(CodegenHelper.AsExpression(RenderFormat.FormatVoiceLabel(VoiceName.Text)));
                args.Add(CodegenHelper.AsExpression(Channel.NumberValue));
                args.Add(CodegenHelper.AsExpression(255));
                args.Add(SMode ? CodegenHelper.AsExpression(0) : CodegenHelper.AsExpression(1));
                result = new NyasmCommand("M_STC_PlaySph", args);
            }
            else
            {


                var convinfo = cvs[targetVoice] as MultipleTargetVoiceInfo;
                //warning ここの順序は重要だからハズムな
                var pieces = convinfo.SplitParts;
                var codeCollection = new NyasmCodeCollection();
                // Pairs each piece with its list position, which becomes the label suffix for
                // Voice pieces.
                foreach (var union in pieces.Select((o, i) => new { Index = i, Value = o }))
                {
                    var index = union.Index;
                    var piece = union.Value;
                    try
                    {
                        if (piece.Type == VoiceSplitPartType.Delay)
                        {
                            // M_STC_Delay takes at most 4095 ms, so long delays are chunked.
                            // Example: 10000000 us is 10000 ms, which becomes 4095, 4095 and 1810.
                            // Because of do-while, a zero delay still emits one M_STC_Delay 0.
                            var muteTimeRemainInMs = piece.MuteTimeInUs / 1000;
                            do
                            {
                                var muteTimeInMs = muteTimeRemainInMs > 4095 ? 4095 : muteTimeRemainInMs;
                                codeCollection.AddCode(new NyasmCommand("M_STC_Delay",
                                CodegenHelper.AsExpression(muteTimeInMs)
                                ));
                                muteTimeRemainInMs = muteTimeRemainInMs - muteTimeInMs;
                            } while (muteTimeRemainInMs > 0);
                        }
                        else if (piece.Type == VoiceSplitPartType.Voice)
                        {
                            var args = new List<INyasmExpression>();
                            // The label is the formatted voice name plus "_" plus the piece
                            // position, matching the per-piece labels used by codegen.
                            args.Add(CodegenHelper.AsExpression(string.Format("{0}_{1}", RenderFormat.FormatVoiceLabel(VoiceName.Text), index)));
                            args.Add(CodegenHelper.AsExpression(Channel.NumberValue));
                            args.Add(CodegenHelper.AsExpression(255));
                            args.Add(SMode ? CodegenHelper.AsExpression(0) : CodegenHelper.AsExpression(1));
                            codeCollection.AddCode(new NyasmCommand("M_STC_PlaySph", args));
                        }
                        else if (piece.Type == VoiceSplitPartType.Repeat)
                        {
                            // A repeat replays an earlier piece's label by its index instead of
                            // creating a new one.
                            var repeatIndex = piece.Repeat.Index;
                            var args = new List<INyasmExpression>();
                            args.Add(CodegenHelper.AsExpression(string.Format("{0}_{1}", RenderFormat.FormatVoiceLabel(VoiceName.Text), repeatIndex)));
                            args.Add(CodegenHelper.AsExpression(Channel.NumberValue));
                            args.Add(CodegenHelper.AsExpression(255));
                            args.Add(SMode ? CodegenHelper.AsExpression(0) : CodegenHelper.AsExpression(1));
                            codeCollection.AddCode(new NyasmCommand("M_STC_PlaySph", args));
                        }
                    }
                    catch (Exception e)
                    {
                        System.Console.WriteLine(e.Message);
                    }
                }
                result = codeCollection;
            }

            return result;
        }
    }
}
