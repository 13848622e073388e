/*
 * Models the PlayV/PlayVS step that takes its voice index from up to four register operands and
 * its play speed from further register operands, and emits it as an M_QCI_PlayV or M_QCI_PlayVS
 * macro call. collectInformation resolves each operand that is set through the operand service and
 * raises the PLAYV_R3 flags (plus the PLAYVS_R3 flags in S mode) for each context the step can run
 * in. validate checks the operands and the loaded voice files. codegen then reads the registers'
 * names and pages. codegen also rewrites PlayStar and PlayEnd in place, so those properties hold
 * clamped values after it runs.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    internal class StepSystemFunctionPlayVR3 : StepSystemFunctionPlayVBase
    {
        /// <summary>
        /// These are the index operands. codegen emits them in reverse order, op4 first, and op1 is
        /// dereferenced whenever fewer than four are given.
        /// </summary>
        private Operand op1;
        private Operand op2;
        private Operand op3;
        private Operand op4;
        /// <summary>
        /// When true, codegen emits 1 in the auto-increment slot; otherwise it emits 0.
        /// </summary>
        private bool autoInc;
        /// <summary>
        /// These are the speed operands. validate requires each one that is set to be an 8-bit
        /// register or register pair, and codegen reads speedOp1 and speedOp2.
        /// </summary>
        private Operand speedOp1;
        private Operand speedOp2;
        private Operand speedOp3;
        private Operand speedOp4;

        /// <summary>
        /// sMode is passed to the base and selects the S variant. It adds the PLAYVS_R3 flags,
        /// names the instruction PlayVS in the split-file error, and picks M_QCI_PlayVS in codegen.
        /// </summary>
        public StepSystemFunctionPlayVR3(bool sMode)
            : base(sMode)
        {
        }

        public Operand Op1 { get { return this.op1; } set { this.op1 = value; } }
        public Operand Op2 { get { return this.op2; } set { this.op2 = value; } }
        public Operand Op3 { get { return this.op3; } set { this.op3 = value; } }
        public Operand Op4 { get { return this.op4; } set { this.op4 = value; } }

        public bool AutoIncrement { get { return this.autoInc; } set { this.autoInc = value; } }
        public Operand PlaySpeedOp1 { get { return this.speedOp1; } set { this.speedOp1 = value; } }
        public Operand PlaySpeedOp2 { get { return this.speedOp2; } set { this.speedOp2 = value; } }
        public Operand PlaySpeedOp3 { get { return this.speedOp3; } set { this.speedOp3 = value; } }
        public Operand PlaySpeedOp4 { get { return this.speedOp4; } set { this.speedOp4 = value; } }

        public override void collectInformation(IServiceProvider provider)
        {
            // Base collection runs first. Then every operand that is set, index or speed, is
            // looked up by the operand service, and unset ones are skipped.
            base.collectInformation(provider);
            IOperandService operandService = provider.GetService<IOperandService>();
            IProgramConfig config = provider.GetService<IProgramConfig>();

            if (this.op1 != null)
                operandService.findOperand(this.op1);
            if (this.op2 != null)
                operandService.findOperand(this.op2);
            if (this.op3 != null)
                operandService.findOperand(this.op3);
            if (this.op4 != null)
                operandService.findOperand(this.op4);

            if (this.speedOp1 != null)
                operandService.findOperand(this.speedOp1);
            if (this.speedOp2 != null)
                operandService.findOperand(this.speedOp2);
            if (this.speedOp3 != null)
                operandService.findOperand(this.speedOp3);
            if (this.speedOp4 != null)
                operandService.findOperand(this.speedOp4);

            // The flags follow the path the step lives in. A background path sets only its own
            // flags, a subroutine sets flags for each context it is used in (possibly several),
            // and anything else counts as foreground.
            if (this.IsBg1)
            {
                config.Set(ConfigId.BG1_PLAYV_R3);
                if (this.SMode)
                    config.Set(ConfigId.BG1_PLAYVS_R3);
            }
            else if (this.IsBg2)
            {
                config.Set(ConfigId.BG2_PLAYV_R3);
                if (this.SMode)
                    config.Set(ConfigId.BG2_PLAYVS_R3);
            }
            else if (this.FgPath is QCodeSubroutine)
            {
                // Example: a subroutine used both in the foreground and in BG2 sets FG_PLAYV_R3
                // and BG2_PLAYV_R3, and in S mode it also sets FG_PLAYVS_R3 and BG2_PLAYVS_R3.
                QCodeSubroutine sPath = this.FgPath as QCodeSubroutine;

                if (sPath.UsedInBg1)
                {
                    config.Set(ConfigId.BG1_PLAYV_R3);
                    if (this.SMode)
                        config.Set(ConfigId.BG1_PLAYVS_R3);
                }

                if (sPath.UsedInBg2)
                {
                    config.Set(ConfigId.BG2_PLAYV_R3);
                    if (this.SMode)
                        config.Set(ConfigId.BG2_PLAYVS_R3);
                }

                if (sPath.UsedInFg)
                {
                    config.Set(ConfigId.FG_PLAYV_R3);
                    if (this.SMode)
                        config.Set(ConfigId.FG_PLAYVS_R3);
                }
            }
            else
            {
                config.Set(ConfigId.FG_PLAYV_R3);
                if (this.SMode)
                    config.Set(ConfigId.FG_PLAYVS_R3);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();
            IOperandService operandService = provider.GetService<IOperandService>();
            IVoiceFileService voiceFileService = provider.GetService<IVoiceFileService>();

            // Base validation runs before the operand checks, so its errors come first in ec.
            base.validate(ec, provider);

            if (this.op1 != null)
                operandService.validateOperand(ec, this.op1);
            if (this.op2 != null)
                operandService.validateOperand(ec, this.op2);
            if (this.op3 != null)
                operandService.validateOperand(ec, this.op3);
            if (this.op4 != null)
                operandService.validateOperand(ec, this.op4);


            // The composed rule is applied to the index operands, listed from op4 down to op1 with
            // unset ones dropped, and its findings are copied into ec. It nests Count, OfType and
            // Or around an ExactOne check on Register or RegisterPair, with counts 2, 4 and 3.
            ParameterRules.Apply(ParameterRules.Count(ParameterRules.OfType(ParameterRules.Or(ParameterRules.Count(ParameterRules.OfType(ParameterRules.Or(ParameterRules.Count(ParameterRules.OfType(ParameterRules.Or(ParameterRules.ExactOne(ParameterRules.OfType(SymbolType.Register, SymbolType.RegisterPair))), SymbolType.Register, SymbolType.RegisterPair), 2)), SymbolType.Register), 4)), SymbolType.Register), 3),
                                                             new[] { this.op4, this.op3, this.op2, this.op1 }.Where(o => o != null)).PopulateTo(ec);

            // Every speed operand that is set must be a register or register pair with a bit width
            // of 8.
            ParameterRules.Apply(ParameterRules.Bitwidth(ParameterRules.OfType(SymbolType.Register, SymbolType.RegisterPair), 8),
                                 new[] { this.speedOp4, this.speedOp3, this.speedOp2, this.speedOp1 }.Where(o => o != null)).PopulateTo(ec);

            // At least one voice file must be loaded. An empty set adds NoVoiceFileUsed, but
            // validation continues.
            if (voiceFileService.AllVoiceFile.Count() == 0)
                ec.Add(this.Location, QCodeErrorId.NoVoiceFileUsed);

            // The scan stops at the first split-enabled voice file, so at most one
            // VoiceFileEnableSplit error is added per step. That error names PlayVS or PlayV
            // according to S mode.
            bool sp = false;

            foreach (var voice in voiceFileService.AllVoiceFile)
            {
                if (voice.EnableSplit)
                {
                    sp = true;
                    break;
                }
            }

            if (sp)
            {
                ec.Add(this.Location, QCodeErrorId.VoiceFileEnableSplit, this.SMode ? "PlayVS" : "PlayV");
            }
        }

        /// <summary>
        /// Builds the argument list in a fixed order: FBG, the channel number, 255, eight index
        /// slots (four page/name pairs), the auto-increment flag, an optional start/end pair, then
        /// four speed values. op1 and speedOp1 are dereferenced without null checks, so both must
        /// be set.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();
            IRegisterService registerService = provider.GetService<IRegisterService>();
            IVoiceFileService voiceFileService = provider.GetService<IVoiceFileService>();

            List<INyasmExpression> lstParam = new List<INyasmExpression>();
            lstParam.Add(this.FBG);
            lstParam.Add(CodegenHelper.AsExpression(this.Channel.NumberValue));
            lstParam.Add(CodegenHelper.AsExpression(255));

            // The index slots are filled from op4 down to op1. When fewer than four registers are
            // given, the missing pairs are filled with RamPageNoUsed and RamNoUsed.
            if (this.op1 != null && this.op2 != null && this.op3 != null && this.op4 != null)
            {
                Register reg1 = registerService.GetRegisterByName(op1.RegisterValue);
                Register reg2 = registerService.GetRegisterByName(op2.RegisterValue);
                Register reg3 = registerService.GetRegisterByName(op3.RegisterValue);
                Register reg4 = registerService.GetRegisterByName(op4.RegisterValue);

                lstParam.AddRange(new INyasmExpression[] {
                    CodegenHelper.AsExpression(reg4.Page),
                    CodegenHelper.AsExpression(op4.RegisterValue),
                    CodegenHelper.AsExpression(reg3.Page),
                    CodegenHelper.AsExpression(op3.RegisterValue),
                    CodegenHelper.AsExpression(reg2.Page),
                    CodegenHelper.AsExpression(op2.RegisterValue),
                    CodegenHelper.AsExpression(reg1.Page),
                    CodegenHelper.AsExpression(op1.RegisterValue) });
            }
            else if (this.op1 != null && this.op2 != null && this.op3 != null)
            {
                // With three registers, op3, op2 and op1 fill the first three pairs and the last
                // pair is left unused.
                Register reg1 = registerService.GetRegisterByName(op1.RegisterValue);
                Register reg2 = registerService.GetRegisterByName(op2.RegisterValue);
                Register reg3 = registerService.GetRegisterByName(op3.RegisterValue);

                lstParam.AddRange(new INyasmExpression[] {
                    CodegenHelper.AsExpression(reg3.Page),
                    CodegenHelper.AsExpression(op3.RegisterValue),
                    CodegenHelper.AsExpression(reg2.Page),
                    CodegenHelper.AsExpression(op2.RegisterValue),
                    CodegenHelper.AsExpression(reg1.Page),
                    CodegenHelper.AsExpression(op1.RegisterValue),
                    FirmwareApi.RamPageNoUsed,
                    FirmwareApi.RamNoUsed });
            }
            else if (this.op1 != null && this.op2 != null)
            {
                // With two operands, the type of op1 decides the layout. For plain registers, op2
                // and op1 take the first two pairs and the last two pairs are unused.
                if(op1.Type== SymbolType.Register)
                {
                    Register reg1 = registerService.GetRegisterByName(op1.RegisterValue);
                    Register reg2 = registerService.GetRegisterByName(op2.RegisterValue);

                    lstParam.AddRange(new INyasmExpression[] {
                        CodegenHelper.AsExpression(reg2.Page),
                        CodegenHelper.AsExpression(op2.RegisterValue),
                        CodegenHelper.AsExpression(reg1.Page),
                        CodegenHelper.AsExpression(op1.RegisterValue),
                        FirmwareApi.RamPageNoUsed,
                        FirmwareApi.RamNoUsed,
                        FirmwareApi.RamPageNoUsed,
                        FirmwareApi.RamNoUsed });
                }
                else if(op1.Type== SymbolType.RegisterPair)
                {
                    // A register pair is looked up through its halves by appending a lowercase h
                    // and l, while the emitted names use an uppercase H and L. The low half
                    // precedes the high half, so two pairs fill all four slots as op2 L, op2 H,
                    // op1 L, op1 H.
                    Register reg1h = registerService.GetRegisterByName(op1.RegisterValue + "h");
                    Register reg1l = registerService.GetRegisterByName(op1.RegisterValue + "l");

                    Register reg2h = registerService.GetRegisterByName(op2.RegisterValue + "h");
                    Register reg2l = registerService.GetRegisterByName(op2.RegisterValue + "l");

                    lstParam.AddRange(new INyasmExpression[] {
                        CodegenHelper.AsExpression(reg2l.Page),
                        CodegenHelper.AsExpression(op2.RegisterValue + "L"),
                        CodegenHelper.AsExpression(reg2h.Page),
                        CodegenHelper.AsExpression(op2.RegisterValue + "H"),
                        CodegenHelper.AsExpression(reg1l.Page),
                        CodegenHelper.AsExpression(op1.RegisterValue + "L"),
                        CodegenHelper.AsExpression(reg1h.Page),
                        CodegenHelper.AsExpression(op1.RegisterValue + "H") });
                }
            }
            else
            {
                // Only op1 is given here. A single register goes into the last slot after three
                // unused pairs, whereas in the multi-register cases the unused pairs trail.
                if (op1.Type == SymbolType.Register)
                {
                    Register reg1 = registerService.GetRegisterByName(op1.RegisterValue);

                    lstParam.AddRange(new INyasmExpression[] {
                        FirmwareApi.RamPageNoUsed,
                        FirmwareApi.RamNoUsed,
                        FirmwareApi.RamPageNoUsed,
                        FirmwareApi.RamNoUsed,
                        FirmwareApi.RamPageNoUsed,
                        FirmwareApi.RamNoUsed,
                        CodegenHelper.AsExpression(reg1.Page),
                        CodegenHelper.AsExpression(op1.RegisterValue) });
                }
                else if (op1.Type == SymbolType.RegisterPair)
                {
                    // A single register pair takes the first two slots, low half then high half,
                    // and the last two pairs are unused.
                    Register reg1h = registerService.GetRegisterByName(op1.RegisterValue + "h");
                    Register reg1l = registerService.GetRegisterByName(op1.RegisterValue + "l");

                    lstParam.AddRange(new INyasmExpression[] {
                        CodegenHelper.AsExpression(reg1l.Page),
                        CodegenHelper.AsExpression(op1.RegisterValue + "L"),
                        CodegenHelper.AsExpression(reg1h.Page),
                        CodegenHelper.AsExpression(op1.RegisterValue + "H"),
                        FirmwareApi.RamPageNoUsed,
                        FirmwareApi.RamNoUsed,
                        FirmwareApi.RamPageNoUsed,
                        FirmwareApi.RamNoUsed });     
                }
            }

            if (this.autoInc)
                lstParam.Add(CodegenHelper.AsExpression(1));
            else
                lstParam.Add(CodegenHelper.AsExpression(0));

            // PlayStar and PlayEnd are emitted, after clamping, only when PlayIndexStarEndOpen is
            // positive. A PlayEnd above the last voice index, or equal to -1, becomes count - 1,
            // and a remaining -1 becomes 0. Example: with 5 voice files, a PlayEnd of 9 or -1
            // becomes 4.
            if (this.PlayIndexStarEndOpen>0)
            {
                if (this.PlayEnd > (voiceFileService.AllVoiceFile.Count() - 1) || this.PlayEnd == -1)
                    this.PlayEnd = voiceFileService.AllVoiceFile.Count() - 1;

                if (this.PlayStar == -1)
                    this.PlayStar = 0;
                // PlayEnd can still be -1 here only when there are no voice files, since count - 1
                // is then -1; it ends up as 0.
                if (this.PlayEnd == -1)
                    this.PlayEnd = 0;

                lstParam.Add(CodegenHelper.AsExpression(this.PlayStar));
                lstParam.Add(CodegenHelper.AsExpression(this.PlayEnd));
            }

            // Without speedOp2, speedOp1 is taken as a register pair and emitted as its low half
            // then its high half. With speedOp2, speedOp2 is emitted first, then speedOp1, each as
            // a single register with its page.
            if (this.speedOp2 == null)
            {
                Register _speed_h = registerService.GetRegisterByName(this.speedOp1.RegisterValue + "h");
                Register _speed_l = registerService.GetRegisterByName(this.speedOp1.RegisterValue + "l");

                lstParam.Add(CodegenHelper.AsExpression(_speed_l.Page));
                lstParam.Add(CodegenHelper.AsExpression(this.speedOp1.RegisterValue + "L"));
                lstParam.Add(CodegenHelper.AsExpression(_speed_h.Page));
                lstParam.Add(CodegenHelper.AsExpression(this.speedOp1.RegisterValue + "H"));
            }
            else
            {
                Register _speed = registerService.GetRegisterByName(this.speedOp1.RegisterValue);
                Register _dir = registerService.GetRegisterByName(this.speedOp2.RegisterValue);

                lstParam.Add(CodegenHelper.AsExpression(_dir.Page));
                lstParam.Add(CodegenHelper.AsExpression(this.speedOp2.RegisterValue));
                lstParam.Add(CodegenHelper.AsExpression(_speed.Page));
                lstParam.Add(CodegenHelper.AsExpression(this.speedOp1.RegisterValue));
            }

            // S mode selects the PlayVS macro, and both macros receive the same argument list.
            if (SMode)
                return new NyasmCommand("M_QCI_PlayVS", lstParam);
            else
                return new NyasmCommand("M_QCI_PlayV", lstParam);
        }
    }
}
