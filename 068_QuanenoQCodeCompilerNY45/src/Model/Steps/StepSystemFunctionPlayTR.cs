/*
 * Represents the register form of PlayT, which passes one to four variable operands and an
 * auto-increment flag to the firmware. Collecting information resolves each operand and sets the
 * PlayTR flags for the step's path. It also sets the PlayTS flags when the step is in S mode, or
 * when a Wait*N call was already flagged on the same path. Validation checks the operands, applies
 * a 16-bit rule to variable and stereo variable operands, and requires at least one tone file.
 * Code generation packs the operands into four page/address slots, appends the auto-increment flag
 * and optional start/end tone indices, then picks the command by path and S mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    /// <summary>
    /// Extends StepSystemFunctionPlayT, whose collectInformation and validate run first in the
    /// overrides below. IsBg1, IsBg2, SMode, PlayStar, PlayEnd and PlayIndexStarEndOpen are
    /// inherited rather than declared here.
    /// </summary>
    class StepSystemFunctionPlayTR : StepSystemFunctionPlayT
    {
        /// <summary>
        /// Operands are filled from Op1 upward, and codegen chooses its argument layout by how many
        /// leading operands are non-null.
        /// </summary>
        private Operand op1;
        private Operand op2;
        private Operand op3;
        private Operand op4;
        /// <summary>
        /// Emitted as a trailing 1 or 0 argument after the operand slots.
        /// </summary>
        private Boolean autoInc;

        /// <summary>
        /// sMode goes to the base and is read back through SMode to choose the S variants of flags
        /// and commands.
        /// </summary>
        public StepSystemFunctionPlayTR(Boolean sMode)
            : base(sMode) { }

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

        /// <summary>
        /// Base information is collected first. Then each non-null operand is passed to
        /// findOperand, and null operands are skipped.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);

            var config = provider.GetService<IProgramConfig>();
            var os = provider.GetService<IOperandService>();

            if (op1 != null)
                os.findOperand(op1);

            if (op2 != null)
                os.findOperand(op2);

            if (op3 != null)
                os.findOperand(op3);

            if (op4 != null)
                os.findOperand(op4);

            // The path cases are exclusive, tested as BG1, then BG2, then subroutine, else FG. In
            // S mode both PlayTS and PlayTSR are flagged. Otherwise PlayTS is flagged only if a
            // WaitAN, WaitDN, WaitMN, WaitTN or WaitVN flag is already set on that path. For
            // example, a BG1 PlayTR processed after a BG1 WaitTN sets hasBg1PlayTS but leaves
            // hasBg1PlayTSR as it was.
            if (IsBg1)
            {
                config.hasBg1PlayTR = true;

                if (SMode)
                {
                    config.hasBg1PlayTS = true;
                    config.hasBg1PlayTSR = true;
                }
                else
                {
                    if (config.hasBg1WaitAN || config.hasBg1WaitDN ||
                        config.hasBg1WaitMN || config.hasBg1WaitTN ||
                        config.hasBg1WaitVN)
                        config.hasBg1PlayTS = true;
                }
            }
            else if (IsBg2)
            {
                config.hasBg2PlayTR = true;

                if (SMode)
                {
                    config.hasBg2PlayTS = true;
                    config.hasBg2PlayTSR = true;
                }
                else
                {
                    if (config.hasBg2WaitAN || config.hasBg2WaitDN ||
                        config.hasBg2WaitMN || config.hasBg2WaitTN ||
                        config.hasBg2WaitVN)
                        config.hasBg2PlayTS = true;
                }
            }
            else if (FgPath is QCodeSubroutine)
            {
                QCodeSubroutine subro = FgPath as QCodeSubroutine;


                if (subro.UsedInBg1)
                {
                    config.hasBg1PlayTR = true;

                    if (SMode)
                    {
                        config.hasBg1PlayTS = true;
                        config.hasBg1PlayTSR = true;
                    }
                    else
                    {
                        if (config.hasBg1WaitAN || config.hasBg1WaitDN ||
                            config.hasBg1WaitMN || config.hasBg1WaitTN ||
                            config.hasBg1WaitVN)
                            config.hasBg1PlayTS = true;
                    }
                }

                if (subro.UsedInBg2)
                {
                    config.hasBg2PlayTR = true;

                    if (SMode)
                    {
                        config.hasBg2PlayTS = true;
                        config.hasBg2PlayTSR = true;
                    }
                    else
                    {
                        if (config.hasBg2WaitAN || config.hasBg2WaitDN ||
                            config.hasBg2WaitMN || config.hasBg2WaitTN ||
                            config.hasBg2WaitVN)
                            config.hasBg2PlayTS = true;
                    }
                }

                if (subro.UsedInFg)
                {
                    config.hasFgPlayTR = true;

                    if (SMode)
                    {
                        config.hasFgPlayTS = true;
                        config.hasFgPlayTSR = true;
                    }
                    else
                    {
                        if (config.hasFgWaitAN || config.hasFgWaitDN ||
                            config.hasFgWaitMN || config.hasFgWaitTN ||
                            config.hasFgWaitVN)
                            config.hasFgPlayTS = true;
                    }
                }
            }
            else
            {
                config.hasFgPlayTR = true;

                if (SMode)
                {
                    config.hasFgPlayTS = true;
                    config.hasFgPlayTSR = true;
                }
                else
                {
                    if (config.hasFgWaitAN || config.hasFgWaitDN ||
                        config.hasFgWaitMN || config.hasFgWaitTN ||
                        config.hasFgWaitVN)
                        config.hasFgPlayTS = true;
                }
            }


        }

        /// <summary>
        /// Base validation runs first, then each non-null operand is validated through the operand
        /// service on its own.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);

            var os = provider.GetService<IOperandService>();
            var ts = provider.GetService<IToneFileService>();

            if (op1 != null)
                os.validateOperand(ec, op1);
            if (op2 != null)
                os.validateOperand(ec, op2);
            if (op3 != null)
                os.validateOperand(ec, op3);
            if (op4 != null)
                os.validateOperand(ec, op4);

            // The rule built from OfType(Variable, StereoVariable) and BitsMax(..., 16) is applied
            // to the non-null operands, listed from op4 down to op1. Its findings are copied into
            // ec.
            ParameterRules.Apply(
                ParameterRules.BitsMax(
                    ParameterRules.OfType(SymbolType.Variable, SymbolType.StereoVariable),
                    16),
                    new[] { op4, op3, op2, op1 }.Where(o => o != null)).PopulateTo(ec);


            // This error is independent of the operands: it fires whenever the tone file service
            // lists no tone files at all.
            if (!ts.AllToneFiles.Any())
            {
                ec.Add(Location, QCodeErrorId.SemanticAudioNoTones);
            }

        }

        /// <summary>
        /// The argument list is four page/address pairs (eight entries), then the auto-increment
        /// flag, then optionally the start and end indices.
        /// </summary>
        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();

            List<INyasmExpression> args = new List<INyasmExpression>();

            // Operands fill the slots from the end. With fewer operands, the leading pairs become
            // PageNoUsed/RamNoUsed, so op1 to opN occupy the last N pairs. For example, three
            // operands give one unused pair followed by r1, r2 and r3.
            if (op1 != null && op2 != null && op3 != null && op4 != null)
            {
                // Each register is fetched by the operand's RegisterValue name. Its Page feeds the
                // page slot, and the name itself is the address slot.
                var r1 = registerService.GetRegisterByName(op1.RegisterValue);
                var r2 = registerService.GetRegisterByName(op2.RegisterValue);
                var r3 = registerService.GetRegisterByName(op3.RegisterValue);
                var r4 = registerService.GetRegisterByName(op4.RegisterValue);

                args.Add(CodegenHelper.AsPageExpression(r1.Page));
                args.Add(CodegenHelper.AsExpression(op1.RegisterValue));
                args.Add(CodegenHelper.AsPageExpression(r2.Page));
                args.Add(CodegenHelper.AsExpression(op2.RegisterValue));
                args.Add(CodegenHelper.AsPageExpression(r3.Page));
                args.Add(CodegenHelper.AsExpression(op3.RegisterValue));
                args.Add(CodegenHelper.AsPageExpression(r4.Page));
                args.Add(CodegenHelper.AsExpression(op4.RegisterValue));

            }
            else if (op1 != null && op2 != null && op3 != null)
            {

                var r1 = registerService.GetRegisterByName(op1.RegisterValue);
                var r2 = registerService.GetRegisterByName(op2.RegisterValue);
                var r3 = registerService.GetRegisterByName(op3.RegisterValue);

                args.Add(FirmwareApi.PageNoUsed);
                args.Add(FirmwareApi.RamNoUsed);
                args.Add(CodegenHelper.AsPageExpression(r1.Page));
                args.Add(CodegenHelper.AsExpression(op1.RegisterValue));
                args.Add(CodegenHelper.AsPageExpression(r2.Page));
                args.Add(CodegenHelper.AsExpression(op2.RegisterValue));
                args.Add(CodegenHelper.AsPageExpression(r3.Page));
                args.Add(CodegenHelper.AsExpression(op3.RegisterValue));
            }
            else if (op1 != null && op2 != null)
            {
                // With two operands, the layout depends only on op1's type. A stereo variable
                // needs two pairs, one for its high half and one for its low half, so two stereo
                // operands fill all four pairs with no unused slots.
                if (op1.Type == SymbolType.Variable)
                {
                    var r1 = registerService.GetRegisterByName(op1.RegisterValue);
                    var r2 = registerService.GetRegisterByName(op2.RegisterValue);

                    args.Add(FirmwareApi.PageNoUsed);
                    args.Add(FirmwareApi.RamNoUsed);
                    args.Add(FirmwareApi.PageNoUsed);
                    args.Add(FirmwareApi.RamNoUsed);
                    args.Add(CodegenHelper.AsPageExpression(r1.Page));
                    args.Add(CodegenHelper.AsExpression(op1.RegisterValue));
                    args.Add(CodegenHelper.AsPageExpression(r2.Page));
                    args.Add(CodegenHelper.AsExpression(op2.RegisterValue));

                }
                else if (op1.Type == SymbolType.StereoVariable)
                {
                    // Each stereo operand is split into its high and low registers, and the high
                    // pair is emitted before the low pair.
                    var r1h = registerService.GetRegisterByName(op1.RegisterValue + "h");
                    var r1l = registerService.GetRegisterByName(op1.RegisterValue + "l");
                    var r2h = registerService.GetRegisterByName(op2.RegisterValue + "h");
                    var r2l = registerService.GetRegisterByName(op2.RegisterValue + "l");

                    args.Add(CodegenHelper.AsPageExpression(r1h.Page));
                    args.Add(CodegenHelper.AsExpression(op1.RegisterValue + "H"));
                    args.Add(CodegenHelper.AsPageExpression(r1l.Page));
                    args.Add(CodegenHelper.AsExpression(op1.RegisterValue + "L"));
                    args.Add(CodegenHelper.AsPageExpression(r2h.Page));
                    args.Add(CodegenHelper.AsExpression(op2.RegisterValue + "H"));
                    args.Add(CodegenHelper.AsPageExpression(r2l.Page));
                    args.Add(CodegenHelper.AsExpression(op2.RegisterValue + "L"));
                }
            }
            else if (op1.Type == SymbolType.Variable)
            {
                var r1 = registerService.GetRegisterByName(op1.RegisterValue);

                args.Add(FirmwareApi.PageNoUsed);
                args.Add(FirmwareApi.RamNoUsed);
                args.Add(FirmwareApi.PageNoUsed);
                args.Add(FirmwareApi.RamNoUsed);
                args.Add(FirmwareApi.PageNoUsed);
                args.Add(FirmwareApi.RamNoUsed);
                args.Add(CodegenHelper.AsPageExpression(r1.Page));
                args.Add(CodegenHelper.AsExpression(op1.RegisterValue));
            }
            else if (op1.Type == SymbolType.StereoVariable)
            {
                var r1h = registerService.GetRegisterByName(op1.RegisterValue + "h");
                var r1l = registerService.GetRegisterByName(op1.RegisterValue + "l");

                args.Add(FirmwareApi.PageNoUsed);
                args.Add(FirmwareApi.RamNoUsed);
                args.Add(FirmwareApi.PageNoUsed);
                args.Add(FirmwareApi.RamNoUsed);
                args.Add(CodegenHelper.AsPageExpression(r1h.Page));
                args.Add(CodegenHelper.AsExpression(op1.RegisterValue + "H"));
                args.Add(CodegenHelper.AsPageExpression(r1l.Page));
                args.Add(CodegenHelper.AsExpression(op1.RegisterValue + "L"));
            }

            // The flag is appended after the operand slots, so with a matched layout the list
            // holds nine entries before any index arguments.
            if (autoInc)
                args.Add(CodegenHelper.AsExpression(1));
            else
                args.Add(CodegenHelper.AsExpression(0));

            // Start and end indices are added only when PlayIndexStarEndOpen is positive. PlayEnd
            // is clamped to the last tone index, and -1 also means the last tone: with 5 tone
            // files, PlayEnd 9 or -1 becomes 4. With no tone files, the clamp yields -1, which the
            // next check turns into 0. A PlayStar of -1 becomes 0. These assignments overwrite the
            // step's own PlayStar and PlayEnd.
            if (this.PlayIndexStarEndOpen > 0)
            {

                var toneProvider = provider.GetService<IToneFileService>();
                if ((PlayEnd > toneProvider.AllToneFiles.Count() - 1) || (PlayEnd == -1))
                {
                    PlayEnd = toneProvider.AllToneFiles.Count() - 1;
                }

                if (PlayStar == -1)
                    PlayStar = 0;
                if (PlayEnd == -1)
                    PlayEnd = 0;

                args.Add(CodegenHelper.AsExpression(PlayStar));
                args.Add(CodegenHelper.AsExpression(PlayEnd));
            }

            // The path is chosen first: BG1, then BG2, else FG, with subroutines included in FG.
            // The _PlayTS_R form is used in S mode and _PlayT_R otherwise. All four commands take
            // the same argument list.
            if (IsBg1)
            {
                if (SMode)
                    return new NyasmCommand("BG1_PlayTS_R", args);
                
                return new NyasmCommand("BG1_PlayT_R", args);
            }

            if (IsBg2)
            {
                if (SMode)
                    return new NyasmCommand("BG2_PlayTS_R", args);

                return new NyasmCommand("BG2_PlayT_R", args);
            }

            if (SMode)
                return new NyasmCommand("FG_PlayTS_R", args);

            return new NyasmCommand("FG_PlayT_R", args);
        }
    }
}
