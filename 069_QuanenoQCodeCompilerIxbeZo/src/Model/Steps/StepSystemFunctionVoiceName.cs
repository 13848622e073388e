/*
 * Compiles a step that plays a named voice file into firmware macro calls. collectInformation must
 * run first: it looks up the voice through IVoiceFileService, caches it in targetVoice, and sets
 * the program configs the step's foreground or background path needs. validate then reports errors
 * for non-NY5 mode, an invalid channel, or an unknown voice name. codegen builds a fixed list of
 * twelve M_QCI_PlayV arguments. For a split voice, codegenPlayPart turns that list into one delay
 * or play command per split part, taken from the converted voice info.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Infos;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal class StepSystemFunctionVoiceName : StepSystemFunction, IUsageRestrictedStep, INY4plusStep
    {
        /// <summary>
        /// Set in collectInformation from the voice name. It stays null when the name is unknown,
        /// which validate reports as INVALID_VOICE_NAME; codegen reads its Label.
        /// </summary>
        private IQCodeVoiceFile targetVoice;

        public bool SupportsNY4plus
        {
            get
            {
                return true;
            }
        }

        public Operand Channel { get; set; }

        public string VoiceName { get; set; }

        public bool HasQIO { get; private set; }

        public override void collectInformation(IServiceProvider provider)
        {
            var programConfigs = provider.GetService<IProgramConfigService>();
            var voiceService = provider.GetService<IVoiceFileService>();
            // VOICE_FREQ is set for every voice step. One of the three PLAYV configs follows,
            // chosen by path, and the matching DELAY config is set only for a split voice, because
            // split playback emits M_QCI_DelayByDat for its mute parts.
            programConfigs.Set(ConfigId.VOICE_FREQ);
            targetVoice = voiceService.Get(VoiceName);
            bool voiceIsSplitted = false;
            if (targetVoice != null)
            {
                voiceIsSplitted = targetVoice.EnableSplit;
            }

            if (IsBg1)
            {
                programConfigs.Set(ConfigId.BG1_PLAYV);
                if (voiceIsSplitted)
                {
                    programConfigs.Set(ConfigId.BG1_DELAY);
                }
            }
            else if (IsBg2)
            {
                programConfigs.Set(ConfigId.BG2_PLAYV);
                if (voiceIsSplitted)
                {
                    programConfigs.Set(ConfigId.BG2_DELAY);
                }
            }
            else
            {
                programConfigs.Set(ConfigId.FG_PLAYV);
                if (voiceIsSplitted)
                {
                    programConfigs.Set(ConfigId.FG_DELAY);
                }
            }
        }

        public override void validate(IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();
            var voiceService = provider.GetService<IVoiceFileService>();
            var ec = provider.GetService<IErrorCollect>();
            // Outside NY5-compatible mode only the legacy error is reported, and the channel and
            // voice-name checks are skipped.
            if (!optionService.NY5Compatible)
            {
                ec.Add(Location, QCodeErrorId.LEGACY_TWSEQ_X_NY5MODE);
                return;
            }

            // A missing channel is allowed; codegen then uses VoiceChannelHelper's default
            // channel.
            if (Channel != null)
            {
                ParameterRules.Apply(ParameterRules.IsChannel(Info.SupportedVoiceChannels, Info.VoiceChannelsText_NumberOrChannel), new Operand[] { this.Channel }).PopulateTo(ec);
            }

            if (targetVoice == null)
            {
                ec.Add(Location, QCodeErrorId.INVALID_VOICE_NAME, VoiceName);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();
            // The twelve arguments have fixed positions: 0 is the FBG flag, 1 the channel and 4
            // the formatted voice label. codegenPlayPart rewrites position 4 for each split part,
            // so the label must stay at that index.
            var args = new INyasmExpression[]
            {
                this.FBG,
                VoiceChannelHelper.GetChannelExpression(this.Channel, provider),
                CodegenHelper.AsExpression(255),
                FirmwareApi.Direct,
                CodegenHelper.AsExpression(RenderFormat.FormatVoiceLabel(this.targetVoice.Label)),
                FirmwareApi.RamNoUsed,
                FirmwareApi.RamNoUsed,
                FirmwareApi.RamNoUsed,
                CodegenHelper.AsExpression(0),
                CodegenHelper.AsExpression(3),
                CodegenHelper.AsExpression(0),
                CodegenHelper.AsExpression(0),
            };

            var result = new NyasmCodeCollection();

            result.AddCode(codegenPlayPart(args, provider));

            return result;
        }

        /// <summary>
        /// If voice has no split: 
        ///   M_QCI_PlayV
        /// If voice has split:
        ///   M_QCI_DelayByDat / M_QCI_PlayV / M_QCI_PlayV / ...
        /// </summary>
        private INyasmCode codegenPlayPart(IEnumerable<INyasmExpression> args, IServiceProvider provider)
        {
            var voiceService = provider.GetService<IVoiceFileService>();
            // An unsplit voice plays as a single M_QCI_PlayV with the shared arguments unchanged.
            if (!voiceService.Get(this.VoiceName).EnableSplit)
            {
                return new NyasmCommand("M_QCI_PlayV", args);
            }

            var code = new NyasmCodeCollection();

            // Parts
            var converted = provider.GetService<IConvertedResultService>();
            // Split parts come from the converted voice info, looked up by label, and each part is
            // paired with its position in the list.
            var tvi = converted.GetVoiceInfo(targetVoice.Label) as MultipleTargetVoiceInfo;


            var parts = tvi.SplitParts.Select((o, i) => new KeyValuePair<int, VoiceSplitPart>(i, o));


            foreach (var part in parts)
            {
                var i = part.Key;
                var o = part.Value;
                try
                {
                    switch (o.Type)
                    {
                        case VoiceSplitPartType.MUTE:
                            // M_QCI_DelayByDat(para0, para1)
                            int ms = 15;
                            // The mute time is stored in microseconds and is divided by 1,000,000
                            // before calcArgs, which updates ms by reference from its starting
                            // value of 15; for example, 2,000,000 microseconds is passed as 2.
                            StepSystemFunctionDelay.calcArgs(o.MuteTimeInUs / 1000000, ref ms);
                            code.AddCode(
                                new NyasmCommand(
                                    "M_QCI_DelayByDat",
                                    this.FBG,
                                    CodegenHelper.AsExpression(ms)));
                            break;
                        case VoiceSplitPartType.VOICE:
                            // M_QCI_PlayV(para0, para1, para2, 遠端檔名, para4, para5, para6, para7, para8, para9, para10, para11)
                            //如果該檔案是音樂的話，後面子名稱/檔名就需要明確指出 E.G. 15 --> 15_0, 15_1
                            var currentParam = new List<INyasmExpression>(args);

                            // The position i counts every split part, mute parts included. So
                            // parts VOICE, MUTE, VOICE on label 7 play the sub-files 7_0 and 7_2.
                            currentParam[4] = CodegenHelper.AsExpression(string.Format("{0}_{1}", args.ToList()[4].ToString(), i));

                            code.AddCode(
                                new NyasmCommand(
                                    "M_QCI_PlayV",
                                    currentParam));
                            break;
                        case VoiceSplitPartType.VOICE_REPEAT:
                            // A repeat part names the sub-file of an earlier part by Repeat.Index
                            // instead of its own position, so Repeat.Index 0 on label 7 plays 7_0
                            // again.
                            int repeatIndex = o.Repeat.Index;
                            // M_QCI_PlayV(para0, para1, para2, 遠端檔名, para4, para5, para6, para7, para8, para9, para10, para11)
                            //如果該檔案是音樂的話，後面子名稱/檔名就需要明確指出 E.G. 15 --> 15_0, 15_1
                            var repeatParam = new List<INyasmExpression>(args);

                            repeatParam[4] = CodegenHelper.AsExpression(string.Format("{0}_{1}", args.ToList()[4].ToString(), repeatIndex));

                            code.AddCode(
                                new NyasmCommand(
                                    "M_QCI_PlayV",
                                    repeatParam));
                            break;
                        default:
                            break;
                    }
                }
                catch (System.Exception exc)
                {
                    System.Console.WriteLine(exc.Message);
                }
            }

            return code;
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                // The button and mail event and condition paths in which this step may not appear.
                return new PathType[]
                {
                        PathType.BtnEventBg1,
                        PathType.BtnCondBg1,
                        PathType.BtnEventBg2,
                        PathType.BtnCondBg2,
                        PathType.BtnEventFb,
                        PathType.BtnCondFb,
                        PathType.MailEventBg1,
                        PathType.MailCondBg1,
                        PathType.MailEventBg2,
                };
            }
        }
    }
}
