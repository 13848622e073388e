/*
 * Represents one play-voice step whose register arguments come from up to four operands and whose
 * playback speed is a fixed number, and turns it into a single firmware call. collectInformation
 * resolves the operands and switches on the program-wide flags for the BG1, BG2 or FG variant of
 * the call. validate checks the operands and the voice file list. codegen builds the argument list
 * and picks the command name. codegen also writes clamped PlayStar and PlayEnd values back onto
 * the step, so those properties can change after it runs.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    //play v 複合的指令
    class StepSystemFunctionPlayVR2: StepSystemFunctionPlayV
    {

        /// <summary>
        /// Register operands for the call, any of which may be null. codegen tests op1..op4, then
        /// op1..op3, then op1..op2 in that order, so an operand set after a null one is not
        /// emitted; for example, op1, op2 and op4 set gives the two-operand layout.
        /// </summary>
        Operand op1, op2, op3, op4;
        /// <summary>
        /// Emitted by codegen as the literal 1 when set and 0 otherwise.
        /// </summary>
        bool autoInc;
        /// <summary>
        /// Playback speed as a plain number. codegen converts it with Utility.convertSampleRate,
        /// but emits a literal 0 instead when the speed is exactly 0.
        /// </summary>
        float speed;
        /// <summary>
        /// sMode is passed to the base step and surfaces as SMode, which selects the PlayVS forms
        /// of the config flags and command names.
        /// </summary>
        public StepSystemFunctionPlayVR2(bool sMode): base(sMode)
        {

        }
        public Operand Op1 { get { return op1; } set { op1 = value; } }
        public Operand Op2 { get { return op2; } set { op2 = value; } }

        public Operand Op3 { get { return op3; } set { op3 = value; } }

        public Operand Op4 { get { return op4; } set { op4 = value; } }

        public bool AutoIncrement { get { return autoInc; } set { autoInc = value; } }

        public float PlaySpeed { get { return speed; } set { speed = value; } } 


        /// <summary>
        /// Resolves each set operand through the operand service, then records in the program
        /// config which variants of this call the program needs. Flags are only ever set to true
        /// here, never cleared, so several steps can add to the same config.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            var pc = provider.GetService<IProgramConfig>();
            var os = provider.GetService<IOperandService>();

            if (op1 != null)
                os.findOperand(op1);

            if (op2 != null)
                os.findOperand(op2);

            if (op3 != null)
                os.findOperand(op3);

            if (op4 != null)
                os.findOperand(op4);

            // IsBg1 is tested before IsBg2, so a step flagged as both only marks the BG1 flags.
            // The SMode flag is set in addition to the plain one, not instead of it.
            if (IsBg1)
            {
                pc.hasBg1PlayVR2 = true;

                if (SMode)
                    pc.hasBg1PlayVSR2 = true;

                return;
            }
            else if (IsBg2)
            {
                pc.hasBg2PlayVR2 = true;

                if (SMode)
                    pc.hasBg2PlayVSR2 = true;

                return;
            }
            else if (FgPath is QCodeSubroutine)
            {
                // A subroutine step can be reached from more than one context, so UsedInBg1,
                // UsedInBg2 and UsedInFg are each checked on their own, and any combination of the
                // three flag sets may be marked.
                var sub = FgPath as QCodeSubroutine;

                if (sub.UsedInBg1)
                {
                    pc.hasBg1PlayVR2 = true;

                    if (SMode)
                        pc.hasBg1PlayVSR2 = true;
                }

                if (sub.UsedInBg2)
                {
                    pc.hasBg2PlayVR2 = true;

                    if (SMode)
                        pc.hasBg2PlayVSR2 = true;
                }

                if (sub.UsedInFg)
                {
                    pc.hasFgPlayVR2 = true;

                    if (SMode)
                        pc.hasFgPlayVSR2 = true;
                }
            }
            else
            {
                // Non-subroutine code outside BG1 and BG2 counts as foreground.
                pc.hasFgPlayVR2 = true;

                if (SMode)
                    pc.hasFgPlayVSR2 = true;
            }

        }

        /// <summary>
        /// Adds errors to ec rather than throwing. It runs the per-operand checks and the shared
        /// register rule, then reports a missing voice file or any voice file with splitting
        /// enabled.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            var os = provider.GetService<IOperandService>();
            var vs = provider.GetService<IVoiceFileService>();

            if (op1 != null)
                os.validateOperand(ec, op1);

            if (op2 != null)
                os.validateOperand(ec, op2);

            if (op3 != null)
                os.validateOperand(ec, op3);

            if (op4 != null)
                os.validateOperand(ec, op4);

            // Each register operand must be a register or 8-bit register of at most 16
            // bits; the list is built in reverse order and nulls are dropped before the rule runs.
            ParameterRules
            .Apply(ParameterRules.BitsMax(ParameterRules.OfType(SymbolType.Register, SymbolType.Register8), 16),
                   new Operand[] { op4, op3, op2, op1 }.Where(o => o != null)).PopulateTo(ec);


            // With no voice files the error is added here, and the split loop below runs zero
            // times.
            if (!vs.AllVoiceFile.Any())
                ec.Add(Location, QCodeErrorId.VoiceFileNotFound);

            // Stops at the first voice file with EnableSplit, so the error is added at most once,
            // naming PlayVS or PlayV according to SMode.
            bool isSplit = false;

            foreach (var v in vs.AllVoiceFile)
            {
                if (v.EnableSplit)
                {
                    isSplit = true;
                    break;
                }
            }
            if (isSplit)
            {
                ec.Add(Location, QCodeErrorId.VoiceFileNotsupportPlayb, this.SMode ? "PlayVS" : "PlayV");
            }

        }

        /// <summary>
        /// Builds the arguments in a fixed order: an optional channel, four page/register pairs,
        /// the auto-increment flag, an optional start and end index, then the speed. The command
        /// name is chosen last from the step's context and SMode.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var otp = provider.GetService<IOptionService>();
            // Computed on every call but only emitted when speed is non-zero.
            int hw_speed = Utility.convertSampleRate(this.speed);
            List<INyasmExpression> expList = new List<INyasmExpression>();

            // The channel argument is present only when the target body supports PlayVChannel;
            // otherwise the list starts with the register pairs.
            if (otp.Body.Supports(HardwareFunction.PlayVChannel))
            {
                // Stays -1 when there is no Channel or its value is outside 0 to 3. For example,
                // channel 2 emits 2 and channel 5 emits -1.
                int val = -1;
                if (Channel != null)
                {
                    switch (Channel.NumberValue)
                    {
                        case 0:
                            val = 0;
                            break;
                        case 1:
                            val = 1;
                            break;
                        case 2:
                            val = 2;
                            break;
                        case 3:
                            val = 3;
                            break;
                    }
                }
                expList.Add(CodegenHelper.AsExpression(val));
            }


            // Every filled layout has four page/register pairs. Unused pairs are PageNoUsed and
            // RamNoUsed placed at the front, so the last given operand always lands in the last
            // pair. With all four operands, op1 through op4 fill the pairs in order.
            if (op1 != null && op2 != null && op3 != null && op4 != null)
            {
                var reg = regService.GetRegisterByName(op1.RegisterValue);
                var reg2 = regService.GetRegisterByName(op2.RegisterValue);
                var reg3 = regService.GetRegisterByName(op3.RegisterValue);
                var reg4 = regService.GetRegisterByName(op4.RegisterValue);
                expList.AddRange(
                    new[] {
                        CodegenHelper.AsPageExpression(reg.Page),
                        CodegenHelper.AsExpression(op1.RegisterValue),
                        CodegenHelper.AsPageExpression(reg2.Page),
                        CodegenHelper.AsExpression(op2.RegisterValue),
                        CodegenHelper.AsPageExpression(reg3.Page),
                        CodegenHelper.AsExpression(op3.RegisterValue),
                        CodegenHelper.AsPageExpression(reg4.Page),
                        CodegenHelper.AsExpression(op4.RegisterValue) });

            }
            else if (op1 != null && op2 != null && op3 != null)
            {
                // Three operands: one unused pair, then op1, op2 and op3.
                var reg = regService.GetRegisterByName(op1.RegisterValue);
                var reg2 = regService.GetRegisterByName(op2.RegisterValue);
                var reg3 = regService.GetRegisterByName(op3.RegisterValue);
                expList.AddRange(
                     new[] {
                        FirmwareApi.PageNoUsed,
                        FirmwareApi.RamNoUsed,
                        CodegenHelper.AsPageExpression(reg.Page),
                        CodegenHelper.AsExpression(op1.RegisterValue),
                        CodegenHelper.AsPageExpression(reg2.Page),
                        CodegenHelper.AsExpression(op2.RegisterValue),
                        CodegenHelper.AsPageExpression(reg3.Page),
                        CodegenHelper.AsExpression(op3.RegisterValue) });


            }

            else if (op1 != null && op2 != null)
            {

                // With two operands, a register takes one pair each, while an 8-bit
                // register is split into its high and low byte registers, filling all four pairs. Any
                // other type adds no pairs.
                if (op1.Type == SymbolType.Register)
                {
                    var reg = regService.GetRegisterByName(op1.RegisterValue);
                    var reg2 = regService.GetRegisterByName(op2.RegisterValue);

                    expList.AddRange(
                         new[] {
                            FirmwareApi.PageNoUsed,
                            FirmwareApi.RamNoUsed,
                            FirmwareApi.PageNoUsed,
                            FirmwareApi.RamNoUsed,
                            CodegenHelper.AsPageExpression(reg.Page),
                            CodegenHelper.AsExpression(op1.RegisterValue),
                            CodegenHelper.AsPageExpression(reg2.Page),
                            CodegenHelper.AsExpression(op2.RegisterValue)
                         });
                }
                else if (op1.Type == SymbolType.Register8)
                {
                    var reg = regService.GetRegisterByName(op1.RegisterValue + "h");
                    var reg3 = regService.GetRegisterByName(op1.RegisterValue + "l");
                    var reg2 = regService.GetRegisterByName(op2.RegisterValue + "h");
                    var reg4 = regService.GetRegisterByName(op2.RegisterValue + "l");
                    expList.AddRange(
                            new[] {
                            CodegenHelper.AsPageExpression(reg.Page),
                            CodegenHelper.AsExpression(op1.RegisterValue + "H"),
                            CodegenHelper.AsPageExpression(reg3.Page),
                            CodegenHelper.AsExpression(op1.RegisterValue + "L"),
                            CodegenHelper.AsPageExpression(reg2.Page),
                            CodegenHelper.AsExpression(op2.RegisterValue + "H"),
                            CodegenHelper.AsPageExpression(reg4.Page),
                            CodegenHelper.AsExpression(op2.RegisterValue + "L")});


                }



            }
            else
            {
                // Only op1 is used here. A Register takes the last pair after three unused ones,
                // while a Register8 is split into its h and l registers for the last two pairs;
                // any other type adds no pairs.
                if (op1.Type == SymbolType.Register)
                {

                    var reg = regService.GetRegisterByName(op1.RegisterValue);

                    expList.AddRange(
                        new[] {
                            FirmwareApi.PageNoUsed,
                            FirmwareApi.RamNoUsed,
                            FirmwareApi.PageNoUsed,
                            FirmwareApi.RamNoUsed,
                            FirmwareApi.PageNoUsed,
                            FirmwareApi.RamNoUsed,
                            CodegenHelper.AsPageExpression(reg.Page),
                            CodegenHelper.AsExpression(op1.RegisterValue)
                        });

                }

                else if (op1.Type == SymbolType.Register8)
                {

                    // Lookups use lowercase h and l suffixes, while the emitted symbols use
                    // uppercase H and L. For an operand X, this looks up Xh and Xl and emits XH
                    // and XL.
                    var reg = regService.GetRegisterByName(op1.RegisterValue + "h");
                    var reg2 = regService.GetRegisterByName(op1.RegisterValue + "l");

                    expList.AddRange(
                        new[] {
                            FirmwareApi.PageNoUsed,
                            FirmwareApi.RamNoUsed,
                            FirmwareApi.PageNoUsed,
                            FirmwareApi.RamNoUsed,
                            CodegenHelper.AsPageExpression(reg.Page),
                            CodegenHelper.AsExpression(op1.RegisterValue + "H"),
                            CodegenHelper.AsPageExpression(reg2.Page),
                            CodegenHelper.AsExpression(op1.RegisterValue + "L")
                        });
                }
            }



            if (autoInc)
                expList.Add(CodegenHelper.AsExpression(1));
            else
                expList.Add(CodegenHelper.AsExpression(0));

            // The start and end indices are emitted only when PlayIndexStarEndOpen is positive,
            // and a value of -1 is replaced by a default below.
            if (PlayIndexStarEndOpen > 0)
            {

                var p_service = provider.GetService<IVoiceFileService>();
                // PlayEnd is clamped to the last voice file index, and -1 also becomes that index.
                // With 5 voice files, PlayEnd 9 or -1 both become 4, and PlayEnd 2 stays 2.
                if (PlayEnd > (p_service.AllVoiceFile.Count() - 1) || PlayEnd == -1)
                {

                    PlayEnd = (p_service.AllVoiceFile.Count() - 1);

                }

                if (PlayStar == -1)
                {

                    PlayStar = 0;
                }

                // After the clamp, PlayEnd can only still be -1 when there are no voice files,
                // since the count minus one is then -1; it is raised to 0.
                if (PlayEnd == -1)
                {
                    PlayEnd = 0;
                }

                // These are the values written back to PlayStar and PlayEnd, so a later read of
                // the step sees the clamped range.
                expList.Add(CodegenHelper.AsExpression(PlayStar));
                expList.Add(CodegenHelper.AsExpression(PlayEnd));


            }


            if (speed != 0)
                expList.Add(CodegenHelper.AsExpression(hw_speed));
            else
                expList.Add(CodegenHelper.AsExpression(0));

            // The prefix comes from the context (IsBg1 first, then IsBg2, else FG) and the middle
            // part from SMode. This gives six names, such as BG2_PlayVS_R2 or FG_PlayV_R2.
            if (IsBg1)
            {
                if (SMode)
                    return new NyasmCommand("BG1_PlayVS_R2", expList);
                else
                    return new NyasmCommand("BG1_PlayV_R2", expList);

            }
            else if (IsBg2)
            {
                if (SMode)
                    return new NyasmCommand("BG2_PlayVS_R2", expList);
                else
                    return new NyasmCommand("BG2_PlayV_R2", expList);
            }
            else
            {
                if (SMode)
                    return new NyasmCommand("FG_PlayVS_R2", expList);
                else
                    return new NyasmCommand("FG_PlayV_R2", expList);
            }


        }



    }
}
