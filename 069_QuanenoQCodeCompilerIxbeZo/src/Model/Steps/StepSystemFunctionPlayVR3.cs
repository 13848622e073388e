/*
 * Builds the voice-play command for a step whose voice index comes from one to four register
 * operands and whose play speed comes from one or two register operands. collectInformation
 * resolves every operand that is set and marks both PLAYV_BY_IDX and PLAYV_SR_BY_IDX. validate
 * requires a channel and applies BitsMax 16 to the index operands and Bitwidth 8 to the speed
 * operands. It also rejects a program with no voice files or with split-enabled files. codegen
 * emits a header, the index block, an auto-increment flag, an optional start/end range clamped to
 * the voice file count, a zero, and two speed entries.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Validators;
using System.Linq;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionPlayVR3 : StepSystemFunctionPlayVBase
    {

        /// <summary>
        /// sMode selects between the PlayV and PlayVS command names in codegen and in the
        /// split-audio error.
        /// </summary>
        public StepSystemFunctionPlayVR3(bool sMode)
            : base(sMode)
        {
        }

        /// <summary>
        /// Fill the index operands from op1 upward, because codegen tests op1, then op1+op2, and so
        /// on. Its single-operand branches read op1.Type without a null check.
        /// </summary>
        private Operand op1;

        public Operand Op1
        {
            get { return op1; }
            set { op1 = value; }
        }
        private Operand op2;

        public Operand Op2
        {
            get { return op2; }
            set { op2 = value; }
        }
        private Operand op3;

        public Operand Op3
        {
            get { return op3; }
            set { op3 = value; }
        }
        private Operand op4;

        public Operand Op4
        {
            get { return op4; }
            set { op4 = value; }
        }

        private bool autoInc;

        public bool AutoIncrement
        {
            get { return autoInc; }
            set { autoInc = value; }
        }


        /// <summary>
        /// codegen always reads speedOp1, so it must be set. When speedOp2 is null, speedOp1 is
        /// emitted as a split low/high register pair. When both are set, each takes one slot.
        /// </summary>
        private Operand speedOp1;
        private Operand speedOp2;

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
            IOperandService operandService = provider.GetService<IOperandService>();
            IProgramConfigService configService = provider.GetService<IProgramConfigService>();
            base.collectInformation(provider);

            if (op1 != null)
            {
                operandService.FindOperand(op1);
            }
            if (op2 != null)
            {
                operandService.FindOperand(op2);
            }
            if (op3 != null)
            {
                operandService.FindOperand(op3);
            }
            if (op4 != null)
            {
                operandService.FindOperand(op4);
            }
            if (speedOp1 != null)
            {
                operandService.FindOperand(speedOp1);
            }
            if (speedOp2 != null)
            {
                operandService.FindOperand(speedOp2);
            }
            configService.Set(ConfigId.PLAYV_BY_IDX);
            // Both flags are set whenever the step exists, whether or not any operand is present.
            configService.Set(ConfigId.PLAYV_SR_BY_IDX);
        }


        public override void validate(IServiceProvider provider)
        {
            IErrorCollect errors = provider.GetService<IErrorCollect>();
            IOperandService operandService = provider.GetService<IOperandService>();
            var voiceFileService = provider.GetService<IVoiceFileService>();
            base.validate(provider);
            // This step reports a missing channel here, before any operand checks.
            if (this.Channel == null)
            {
                errors.Add(Location, QCodeErrorId.PlayV_MissingChannel);
            }
            if (op1 != null)
            {
                operandService.ValidateOperand(provider, op1);
            }
            if (op2 != null)
            {
                operandService.ValidateOperand(provider, op2);
            }
            if (op3 != null)
            {
                operandService.ValidateOperand(provider, op3);
            }
            if (op4 != null)
            {
                operandService.ValidateOperand(provider, op4);
            }
            // The index operands go from op4 down to op1 with nulls dropped, matching the order
            // codegen emits.
            ParameterRules.BitsMax(ParameterRules.OfType(SymbolType.VARW, SymbolType.VARD), 16)
                .Apply(new[] { op4, op3, op2, op1 }.Where(o => o != null))
                .PopulateTo(errors);

            // The rule applies only to speed operands of type VARW or VARD. speedOp2 is checked
            // before speedOp1, the same order codegen emits them when both are set.
            ParameterRules.Bitwidth(ParameterRules.OfType(SymbolType.VARW, SymbolType.VARD), 8)
                .Apply(new[] { speedOp2, speedOp1 }.Where(o => o != null))  //反向
                .PopulateTo(errors);


            // Reports PlayV_FNF when there are no voice files. The range clamping in codegen reads
            // the same service's Count.
            if (!voiceFileService.Any())
            {
                errors.Add(Location, QCodeErrorId.PlayV_FNF);
            }
            if (voiceFileService.Items.Any(o => o.EnableSplit))
            {
                errors.Add(Location, QCodeErrorId.PlayV_SplitAudioNotSupport_None, (SMode) ? "PlayVS" : "PlayV");
            }


        }
        /// <summary>
        /// The layout is: the FBG header, channel, 255 and 0, then four index slots and the
        /// auto-increment flag. Start and end follow only when PlayIndexStarEndOpen &gt; 0. Then
        /// come a 0 and two speed entries.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            IRegisterService regService = provider.GetService<IRegisterService>();
            IVoiceFileService voiceFileService = provider.GetService<IVoiceFileService>();
            List<INyasmExpression> param = new List<INyasmExpression>();
            param.Add(base.FBG);
            param.Add(VoiceChannelHelper.GetChannelExpression(this.Channel, provider));
            param.Add(CodegenHelper.AsExpression(255));
            param.Add(CodegenHelper.AsExpression(0));

            // Four operands are emitted in reverse, op4 first, and each register is looked up by
            // name beforehand.
            if (op1 != null && op2 != null && op3 != null && op4 != null)
            {
                regService.GetRegisterByName(op1.RegisterValue);
                regService.GetRegisterByName(op2.RegisterValue);
                regService.GetRegisterByName(op3.RegisterValue);
                regService.GetRegisterByName(op4.RegisterValue);

                param.AddRange(new[] { 
                    CodegenHelper.AsExpression(op4.RegisterValue),
                            CodegenHelper.AsExpression(op3.RegisterValue),
                            CodegenHelper.AsExpression(op2.RegisterValue),
                            CodegenHelper.AsExpression(op1.RegisterValue) 
                });
            }
            else if (op1 != null && op2 != null && op3 != null)
            {
                // Three operands fill three slots in reverse order, and RamNoUsed fills the
                // fourth.
                regService.GetRegisterByName(op1.RegisterValue);
                regService.GetRegisterByName(op2.RegisterValue);
                regService.GetRegisterByName(op3.RegisterValue);

                param.AddRange(new[] { 
                    CodegenHelper.AsExpression(op3.RegisterValue),
                            CodegenHelper.AsExpression(op2.RegisterValue),
                            CodegenHelper.AsExpression(op1.RegisterValue), 
                            FirmwareApi.RamNoUsed

                });
            }
            else if (op1 != null && op2 != null)
            {
                // With two operands, op1's type alone decides the layout: a VARW takes one slot
                // per operand, and a VARD takes two.
                if (op1.Type == SymbolType.VARW)
                {
                    regService.GetRegisterByName(op1.RegisterValue);
                    regService.GetRegisterByName(op2.RegisterValue);


                    param.AddRange(new[] { 
                       CodegenHelper.AsExpression(op2.RegisterValue),
                            CodegenHelper.AsExpression(op1.RegisterValue),
                            FirmwareApi.RamNoUsed,
                            FirmwareApi.RamNoUsed

                    });
                }
                else if (op1.Type == SymbolType.VARD)
                {
                    // Registers are looked up as name+"h" and name+"l" but emitted as name+"L" and
                    // name+"H". For example, op1 "a" and op2 "b" give bL, bH, aL, aH.
                    regService.GetRegisterByName(op1.RegisterValue + "h");
                    regService.GetRegisterByName(op1.RegisterValue + "l");
                    regService.GetRegisterByName(op2.RegisterValue + "h");
                    regService.GetRegisterByName(op2.RegisterValue + "l");
                    param.AddRange(new[] { 
                        CodegenHelper.AsExpression(op2.RegisterValue+"L"),
                            CodegenHelper.AsExpression(op2.RegisterValue+"H"),
                            CodegenHelper.AsExpression(op1.RegisterValue+"L"),
                            CodegenHelper.AsExpression(op1.RegisterValue+"H"),

                    });
                }
            }
            else if (op1.Type == SymbolType.VARW)
            {
                // Reached when op2 is null. A VARW op1 takes one slot, followed by three
                // RamNoUsed.
                regService.GetRegisterByName(op1.RegisterValue);


                param.AddRange(new[] { 
                       CodegenHelper.AsExpression(op1.RegisterValue),
                            FirmwareApi.RamNoUsed,
                            FirmwareApi.RamNoUsed,
                            FirmwareApi.RamNoUsed

                });
            }
            else if (op1.Type == SymbolType.VARD)
            {
                // A VARD op1 emits its low half, then its high half, then two RamNoUsed.
                regService.GetRegisterByName(op1.RegisterValue + "h");
                regService.GetRegisterByName(op1.RegisterValue + "l");
                param.AddRange(new[] { 
                        CodegenHelper.AsExpression(op1.RegisterValue+"L"),
                            CodegenHelper.AsExpression(op1.RegisterValue+"H"),
                            FirmwareApi.RamNoUsed,
                            FirmwareApi.RamNoUsed,

                });
            }

            // The flag is emitted as 1 or 0.
            if (autoInc)
            {
                param.Add(CodegenHelper.AsExpression(1));
            }
            else
            {
                param.Add(CodegenHelper.AsExpression(0));
            }

            // The clamp writes back into PlayStart and PlayEnd, so the step's own properties
            // change. With 5 voice files, a PlayEnd of 9 or -1 becomes 4, and a PlayStart of -1
            // becomes 0.
            if (PlayIndexStarEndOpen > 0)
            {
                if (PlayEnd > voiceFileService.Count - 1 || PlayEnd == -1)  //-1 會造成 runtime 啟動失敗
                    PlayEnd = voiceFileService.Count - 1;

                if (PlayStart == -1)
                    PlayStart = 0;

                // This is only reached with -1 when there are no voice files. Then Count - 1 gives
                // -1 above, and PlayEnd ends at 0.
                if (PlayEnd == -1)
                    PlayEnd = 0;


                param.Add(CodegenHelper.AsExpression(PlayStart));
                param.Add(CodegenHelper.AsExpression(PlayEnd));
            }

            // The constant 0 is emitted whether or not the start/end range was added.
            param.Add(CodegenHelper.AsExpression(0));


            // With one speed operand, its register is split into an emitted low half and high
            // half. With two, speedOp2 comes before speedOp1, as in validate.
            if (this.speedOp2 == null)
            {

                regService.GetRegisterByName(speedOp1.RegisterValue + "h");
                regService.GetRegisterByName(speedOp1.RegisterValue + "l");

                param.Add(CodegenHelper.AsExpression(speedOp1.RegisterValue + "L"));
                param.Add(CodegenHelper.AsExpression(speedOp1.RegisterValue + "H"));
            }
            else
            {
                regService.GetRegisterByName(speedOp1.RegisterValue);
                regService.GetRegisterByName(speedOp2.RegisterValue);

                param.Add(CodegenHelper.AsExpression(speedOp2.RegisterValue));
                param.Add(CodegenHelper.AsExpression(speedOp1.RegisterValue));
            }


            // SMode picks M_QCI_PlayVS; otherwise M_QCI_PlayV is used, with the same parameters.
            if (SMode == false)
                return new NyasmCommand("M_QCI_PlayV", param);
            else
                return new NyasmCommand("M_QCI_PlayVS", param);
        }


    }
}
