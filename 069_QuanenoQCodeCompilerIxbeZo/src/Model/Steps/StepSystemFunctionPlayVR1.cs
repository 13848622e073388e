/*
 * Compiles a PlayV variant whose play speed is read from registers instead of a constant.
 * collectInformation resolves the speed operands, looks up the voice into targetVoice, and sets
 * PLAYV_SR_BY_IDX and any delay flags. validate checks the operands and reports a missing voice.
 * codegen builds arguments through prepareCodegenParameters, once for a plain voice or once per
 * audio or repeat part of a split voice, and codegenPlayBody wraps each list in a play command.
 * collectInformation must run first, because validate and codegen both read targetVoice.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Infos;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    [System.ComponentModel.Browsable(false)]
    internal class StepSystemFunctionPlayVR1 : StepSystemFunctionPlayVBase
    {
        /// <summary>
        /// When speedOp2 is null, speedOp1 alone supplies both speed arguments; otherwise the two
        /// arguments are speedOp2 followed by speedOp1.
        /// </summary>
        private Operand speedOp1, speedOp2;
        private string voiceName = "";
        private IQCodeVoiceFile targetVoice;

        public StepSystemFunctionPlayVR1(bool sMode) 
            : base(sMode)
        {
        }

        public string VoiceName 
        {
            get { return voiceName; }
            set { voiceName = value; }
        }

        public Operand PlaySpeedOp1 
        { 
            get { return speedOp1; } 
            set { speedOp1 = value; } 
        }

        public Operand PlaySpeedOp2 
        {
            get { return speedOp2; } 
            set { speedOp2 = value; } 
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var op = provider.GetService<IOperandService>();
            var programs = provider.GetService<IProgramConfigService>();
            var voices = provider.GetService<IVoiceFileService>();

            base.collectInformation(provider);

            // Null operands are skipped, so only the speed operands actually given are resolved by
            // the operand service.
            if (speedOp1 != null)
                op.FindOperand(speedOp1);
            if (speedOp2 != null)
                op.FindOperand(speedOp2);

            // voiceNameのVoiceFileを特定
            voices.TryGet(voiceName, out targetVoice);
            bool delayRequired = false;
            if (targetVoice != null && targetVoice.EnableSplit)
            {
                delayRequired = true;
            }

            // Set for every step of this kind, whatever the output line or split state.
            programs.Set(ConfigId.PLAYV_SR_BY_IDX);


            // Only the DELAY flags are set here, since the PLAYV line flags come from the base.
            if (IsBg1)
            {
                if (delayRequired)
                    programs.Set(ConfigId.BG1_DELAY);
            }
            else if (IsBg2)
            {
                if (delayRequired)
                    programs.Set(ConfigId.BG2_DELAY);
            }
            else if (IsFg)
            {
                if (delayRequired)
                    programs.Set(ConfigId.FG_DELAY);
            }
        }


        public override void validate(IServiceProvider provider)
        {
            var error = provider.GetService<IErrorCollect>();
            var op = provider.GetService<IOperandService>();

            base.validate(provider);

            if (speedOp1 != null)
                op.ValidateOperand(provider, speedOp1);
            if (speedOp2 != null)
                op.ValidateOperand(provider, speedOp2);

            // The non-null speed operands, speedOp2 before speedOp1, must be registers or register
            // pairs and pass the 8-bit width rule.
            ParameterRules.Apply(
                ParameterRules.Bitwidth(
                    ParameterRules.OfType(SymbolType.Register, SymbolType.RegisterPair),
                    8),
                new Operand[] { speedOp2, speedOp1 }.
                Where(o => o != null)).PopulateTo(error);


            // The missing voice is reported at the step location; codegen expects a found voice.
            if (targetVoice == null)
            {
                error.Add(Location, QCodeErrorId.PLAYV_NOTFOUND, voiceName);
            }
        }

        /// <summary>
        /// Builds the twelve positional play arguments. voicename is the raw label and is formatted
        /// here, so split parts pass the label plus "_" plus an index.
        /// </summary>
        private IEnumerable<INyasmExpression> prepareCodegenParameters(
            IRegisterService registers, string voicename, IServiceProvider provider)
        {
            List<INyasmExpression> args = new List<INyasmExpression>();
            args.Add(FBG);
            args.Add(VoiceChannelHelper.GetChannelExpression(this.Channel, provider));
            args.Add(CodegenHelper.AsExpression(255));                          // #
            args.Add(CodegenHelper.AsExpression(1));                  // #
            args.Add(CodegenHelper.AsExpression(RenderFormat.FormatVoiceLabel(voicename)));                     // ラベル
            args.Add(FirmwareApi.RamNoUsed);
            args.Add(FirmwareApi.RamNoUsed);
            args.Add(FirmwareApi.RamNoUsed);
            args.Add(CodegenHelper.AsExpression(0));                                            // 検索モード:0固定
            // Pitch is 0 in this variant, while the constant-speed PlayV passes 1.
            args.Add(CodegenHelper.AsExpression(0));                                            // ピッチ
            // With one operand, "L" and then "H" are appended to its register name, so a register
            // named X yields XL and XH as the last two arguments.
            if (this.speedOp2 == null)
            {
                //群１レジスタ
                var reg1Value = registers.GetRegisterByName(speedOp1.RegisterValue + "h");
                var reg2Value = registers.GetRegisterByName(speedOp1.RegisterValue + "l");
                //合成１６進はインラインアセンブラで受けない
                args.Add(CodegenHelper.AsExpression(speedOp1.RegisterValue + "L"));  // 再生速度
                args.Add(CodegenHelper.AsExpression(speedOp1.RegisterValue + "H"));
            }
            else
            {
                //群２レジスタ
                var reg1Value = registers.GetRegisterByName(speedOp1.RegisterValue);
                var reg2Value = registers.GetRegisterByName(speedOp2.RegisterValue);
                // inline 受けは LMB[3],LMB[2] なので直列で並べる。
                args.Add(CodegenHelper.AsExpression(speedOp2.RegisterValue));  // 再生速度
                args.Add(CodegenHelper.AsExpression(speedOp1.RegisterValue));
            }

            return args;
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var registers = provider.GetService<IRegisterService>();
            var convert = provider.GetService<IConvertedResultService>();

            // A split voice expands to one entry per split part: a wait for each mute part and a
            // play of the indexed label for each audio or repeat part.
            if (targetVoice.EnableSplit)
            {
                var allParts = (convert.GetVoiceInfo(targetVoice.Label) as MultipleTargetVoiceInfo).SplitParts;
                var rst = new NyasmCodeCollection();

                for (int i = 0; i < allParts.Count(); i++)
                {
                    var part = allParts.ElementAt(i);
                    try
                    {
                        if (part.Type == VoiceSplitPartType.Mute)
                        {
                            // 長さミリ秒に変換
                            int length = part.MuteTimeInUs / 1000;
                            // Mute time goes from microseconds to whole milliseconds, so 1500 µs
                            // becomes 1.
                            rst.AddCode(
                                new NyasmCommand("M_QCI_DelayByDat",
                                    FBG,
                                    CodegenHelper.AsExpression(length)));
                        }
                        else if (part.Type == VoiceSplitPartType.Audio)
                        {
                            rst.AddCode(
                                codegenPlayBody(
                                    prepareCodegenParameters(registers, targetVoice.Label + "_" + i, provider)
                                )
                            );
                        }
                        else if (part.Type == VoiceSplitPartType.RepeatCounter)
                        {
                            // A repeat part uses part.Repeat.Index as the suffix instead of the
                            // loop position, so it plays the same label as the part with that
                            // index.
                            int repeatCount = part.Repeat.Index;
                            rst.AddCode(
                                codegenPlayBody(
                                    prepareCodegenParameters(registers, targetVoice.Label + "_" + repeatCount, provider)
                                )
                            );
                        }
                    }
                    catch (Exception e)
                    {
                        // An exception on one part is printed to the console and that part is
                        // skipped, while the loop goes on to the next part.
                        Console.WriteLine(e.Message);
                    }
                }
                return rst;
            }
            // A non-split voice yields a single play command with the label unchanged.
            return
                codegenPlayBody(
                    prepareCodegenParameters(registers, targetVoice.Label, provider)
                );
        }

        /// <summary>
        /// S mode selects M_QCI_PlayVS and otherwise M_QCI_PlayV, and both use the same arguments.
        /// </summary>
        private INyasmCode codegenPlayBody(IEnumerable<INyasmExpression> args)
        {
            if (SMode)
                return new NyasmCommand("M_QCI_PlayVS", args);
            return new NyasmCommand("M_QCI_PlayV", args);
        }
    }
}
