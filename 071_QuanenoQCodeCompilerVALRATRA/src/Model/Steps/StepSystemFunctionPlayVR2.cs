/*
 * Configures and generates the play-voice step in its form where up to four register operands and
 * an explicit speed value are given. collectInformation resolves the operands and sets the
 * firmware config flags for each context the step can run in. validate checks the operands and
 * rejects the step when there are no voice files or when any voice file is split. codegen lays out
 * the operand parameters in a fixed-size argument list and emits PlayV or PlayVS.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Quaneno.Core;
    using Quaneno.QCode.Compiler;
    using Quaneno.QCode.Compiler.CodeGen;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
    using Quaneno.QCode.Compiler.VALRATRA.Services;
    using Quaneno.QCode.Compiler.Util;
    using Quaneno.QCode.Compiler.Validators;

    using Vector = Quaneno.QCode.Compiler.Validators.ParameterRules;

    internal class StepSystemFunctionPlayVR2 : StepSystemFunctionPlayVBase
    {
        /// <summary>
        /// Up to four optional register operands. Null ones are skipped everywhere.
        /// </summary>
        private Operand op1;
        private Operand op2;
        private Operand op3;
        private Operand op4;
        /// <summary>
        /// autoInc is emitted as 1 or 0. speed is converted in codegen, and zero means no speed was
        /// given.
        /// </summary>
        private Boolean autoInc;
        private float speed;

        public StepSystemFunctionPlayVR2(Boolean sMode)
            : base(sMode)
        {
        }

        public Operand Op1
        {
            get { return op1; }
            set { op1 = value; }
        }

        public Operand Op2
        {
            get { return op2; }
            set { op2 = value; }
        }

        public Operand Op3
        {
            get { return op3; }
            set { op3 = value; }
        }

        public Operand Op4
        {
            get { return op4; }
            set { op4 = value; }
        }

        public Boolean AutoIncrement
        {
            get { return autoInc; }
            set { autoInc = value; }
        }

        public float PlaySpeed
        {
            get { return speed; }
            set { speed = value; }
        }

        /// <summary>
        /// Resolves the operands and sets the R2 play flags. Unlike the register-speed form, no
        /// delay or stop flags are set, because split voices are rejected in validate.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);

            var operandService = provider.GetService<IOperandService>();
            var config = provider.GetService<IProgramConfig>();

            if (this.op1 != null) { operandService.findOperand(this.op1); }
            if (this.op2 != null) { operandService.findOperand(this.op2); }
            if (this.op3 != null) { operandService.findOperand(this.op3); }
            if (this.op4 != null) { operandService.findOperand(this.op4); }

            if (this.IsBg1)
            {
                config.Set(ConfigId.BG1_PLAYV_R2);
                if (this.SMode)
                {
                    config.Set(ConfigId.BG1_PLAYVS_R2);
                }
            }
            else if (this.IsBg2)
            {
                config.Set(ConfigId.BG2_PLAYV_R2);
                if (this.SMode)
                {
                    config.Set(ConfigId.BG2_PLAYVS_R2);
                }
            }
            else
            {
                // A subroutine step sets flags for every context that uses the subroutine. Several
                // contexts may apply at once.
                if (this.FgPath is QCodeSubroutine)
                {
                    QCodeSubroutine fgSubr = this.FgPath as QCodeSubroutine;
                    if (fgSubr.UsedInBg1)
                    {
                        config.Set(ConfigId.BG1_PLAYV_R2);
                        if (this.SMode)
                        {
                            config.Set(ConfigId.BG1_PLAYVS_R2);
                        }
                    }

                    if (fgSubr.UsedInBg2)
                    {
                        config.Set(ConfigId.BG2_PLAYV_R2);
                        if (this.SMode)
                        {
                            config.Set(ConfigId.BG2_PLAYVS_R2);
                        }
                    }

                    if (fgSubr.UsedInFg)
                    {
                        config.Set(ConfigId.FG_PLAYV_R2);
                        if (this.SMode)
                        {
                            config.Set(ConfigId.FG_PLAYVS_R2);
                        }
                    }
                }
                else
                {
                    config.Set(ConfigId.FG_PLAYV_R2);
                    if (this.SMode)
                    {
                        config.Set(ConfigId.FG_PLAYVS_R2);
                    }
                }
            }
        }

        /// <summary>
        /// Checks the operands against the register-type rule. A missing voice-file set raises
        /// error 404, and any split voice file raises error 403 with the command name, PlayVS or
        /// PlayV.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var operandService = provider.GetService<IOperandService>();
            var serviceVQFile = provider.GetService<IVoiceFileService>();

            base.validate(ec, provider);

            if (this.op1 != null) { operandService.validateOperand(ec, this.op1); }
            if (this.op2 != null) { operandService.validateOperand(ec, this.op2); }
            if (this.op3 != null) { operandService.validateOperand(ec, this.op3); }
            if (this.op4 != null) { operandService.validateOperand(ec, this.op4); }

            // The rule allows the two register types with a maximum of 16 bits and is applied to
            // every non-null operand.
            Vector.Apply(Vector.BitsMax(Vector.OfType(
                                    SymbolType.SYM_REG_8_RAM,
                                    SymbolType.SYM_REG_16_RAM
                                    ), 16),
                          (new[] { this.op1, this.op2, this.op3, this.op4 }).Where(o => o != null)
                         ).PopulateTo(ec);

            if (serviceVQFile.AllVoiceFile.Count() == 0)
            {
                ec.Add(this.Location, QCodeErrorId.ERROR_404);
            }

            // The whole project is checked, not just the named voice. A single split file causes
            // error 403 once.
            Boolean foundEnableFile = false;
            foreach (var file in serviceVQFile.AllVoiceFile)
            {
                if (file.EnableSplit)
                {
                    foundEnableFile = true;
                    break;
                }
            }

            if (foundEnableFile)
            {
                ec.Add(this.Location, QCodeErrorId.ERROR_403, new[] { SMode?"PlayVS":"PlayV" });
            }
        }

        /// <summary>
        /// Builds the argument list: the background label, channel, interval 0xFF, then the operand
        /// parameters, padding, the auto-increment flag, the speed pair, and a trailing unused
        /// page/address pair.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            IOptionService options = provider.GetService<IOptionService>();
            var registerService = provider.GetService<IRegisterService>();

            List<INyasmExpression> args = new List<INyasmExpression>();
            args.Add(FBG); // BGLabel
            args.Add(CodegenHelper.AsExpression(this.Channel.NumberValue)); // Channel Label

            args.Add(CodegenHelper.AsExpression(0xFF)); // Interval

            // Operands are added in reverse order, op4 first, and each contributes its own codegen
            // parameters.
            foreach (var op in new[]{this.op4,this.op3,this.op2,this.op1 }.Where(o=>o!=null))
            {
                args.AddRange(op.ToCodegenParameters(provider));
            }

            // Pads with unused page/address pairs until at least 11 arguments exist. For example,
            // with no operands the count is 3, and four pairs bring it to 11.
            while (args.Count<11)
            {
                args.Add(FirmwareApi.RamPageNoUsed);
                args.Add(FirmwareApi.RamNoUsed);
            }

            args.Add(this.autoInc ? CodegenHelper.AsExpression(1) : CodegenHelper.AsExpression(0));
            // A nonzero speed is cast to long, which drops any fraction, and converted to a
            // firmware phase value. Zero means no speed was given and emits the constant 3 with an
            // unused page in its page slot.
            if (this.speed != 0)
            {
                int ph = Utility.convertPh((long)this.speed);
                args.Add(FirmwareApi.RamPageNoUsed);
                args.Add(CodegenHelper.AsExpression(ph));
            }
            else
            {
                args.Add(FirmwareApi.RamPageNoUsed);
                args.Add(CodegenHelper.AsExpression(3));
            }
            // Trailing unused page/address pair that closes the argument list.
            args.Add(FirmwareApi.RamPageNoUsed);
            args.Add(FirmwareApi.RamNoUsed);

            if (this.SMode)
            {
                return new NyasmCommand("M_QCI_PlayVS", args);
            }
            else
            {
                return new NyasmCommand("M_QCI_PlayV", args);
            }
        }
    }
}
