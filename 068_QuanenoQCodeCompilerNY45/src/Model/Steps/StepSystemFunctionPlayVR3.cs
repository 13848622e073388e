/*
 * Represents a play-voice step like the R2 form, but with its playback speed read from one or two
 * register operands instead of a fixed number. collectInformation resolves all set operands,
 * including the speed ones, and marks the R3 flags in the program config for each context the step
 * can run in. validate checks the operands, their register types and widths, and the voice files.
 * codegen builds the argument list and the command name. As in the R2 form, codegen writes clamped
 * PlayStar and PlayEnd values back onto the step.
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
    class StepSystemFunctionPlayVR3:StepSystemFunctionPlayV
    {
        /// <summary>
        /// Register operands for the address part of the call. codegen tests op1..op4, then
        /// op1..op3, then op1..op2 in that order, so an operand set after a null one is left out;
        /// for example, op1, op2 and op4 give the two-operand layout.
        /// </summary>
        Operand op1, op2, op3, op4;
        bool autoInc;
        /// <summary>
        /// Registers holding the playback speed. With speedOp2 null, speedOp1 alone is split into
        /// its h and l registers; otherwise each gives one page/register pair.
        /// </summary>
        Operand speedOp1, speedOp2;
        /// <summary>
        /// sMode goes to the base step as SMode, which picks the PlayVS flags and command names.
        /// </summary>
        public StepSystemFunctionPlayVR3(bool sMode) : base(sMode)
        {
        }
        public Operand Op1 { get { return op1; } set { op1 = value; } }
        public Operand Op2 { get { return op2; } set { op2 = value; } }

        public Operand Op3 { get { return op3; } set { op3 = value; } }

        public Operand Op4 { get { return op4; } set { op4 = value; } }

        public bool AutoIncrement { get { return autoInc; } set { autoInc = value; } }

        public Operand PlaySpeedOp1 { get { return speedOp1; } set { speedOp1 = value; } }

        public Operand PlaySpeedOp2 { get { return speedOp2; } set { speedOp2 = value; } }

        /// <summary>
        /// Resolves the four address operands and the two speed operands when they are set, then
        /// marks which R3 variants of the call the program config needs. Flags are only set to
        /// true, never cleared.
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

            if (speedOp1 != null)
                os.findOperand(speedOp1);

            if (speedOp2 != null)
                os.findOperand(speedOp2);

            // IsBg1 wins over IsBg2. Each of these two branches returns right after marking its
            // flags, and the SMode flag is added on top of the plain one.
            if (IsBg1)
            {
                pc.hasBg1PlayVR3 = true;

                if (SMode)
                    pc.hasBg1PlayVSR3 = true;

                return;
            }
            else if (IsBg2)
            {
                pc.hasBg2PlayVR3 = true;

                if (SMode)
                    pc.hasBg2PlayVSR3 = true;

                return;
            }
            else if (FgPath is QCodeSubroutine)
            {
                // A subroutine may run in several contexts, so UsedInBg1, UsedInBg2 and UsedInFg
                // are each checked, and any mix of the three flag sets can be marked.
                var sub = FgPath as QCodeSubroutine;

                if (sub.UsedInBg1)
                {
                    pc.hasBg1PlayVR3 = true;

                    if (SMode)
                        pc.hasBg1PlayVSR3 = true;
                }

                if (sub.UsedInBg2)
                {
                    pc.hasBg2PlayVR3 = true;

                    if (SMode)
                        pc.hasBg2PlayVSR3 = true;
                }

                if (sub.UsedInFg)
                {
                    pc.hasFgPlayVR3 = true;

                    if (SMode)
                        pc.hasFgPlayVSR3 = true;
                }
            }
            else
            {
                // Non-subroutine code outside BG1 and BG2 is foreground.
                pc.hasFgPlayVR3 = true;

                if (SMode)
                    pc.hasFgPlayVSR3 = true;
            }



        }

        /// <summary>
        /// Reports through ec without throwing. Beyond the checks the R2 form makes, it also
        /// validates the speed operands and their width.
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

            if (speedOp1 != null)
                os.validateOperand(ec, speedOp1);

            if (speedOp2 != null)
                os.validateOperand(ec, speedOp2);


            ParameterRules
                .Apply(ParameterRules.BitsMax(ParameterRules.OfType(SymbolType.Register, SymbolType.Register8), 16),
                       new Operand[] { op4, op3, op2, op1 }.Where(o => o != null)).PopulateTo(ec);

            // The speed operands, when set, must be Register or Register8 and pass a bit-width
            // rule of 8; nulls are dropped before the rule runs.
            ParameterRules
               .Apply(ParameterRules.Bitwidth(ParameterRules.OfType(SymbolType.Register, SymbolType.Register8), 8),
                      new Operand[] { speedOp2, speedOp1 }.Where(o => o != null)).PopulateTo(ec);


            // No voice files gives VoiceFileNotFound, and the split loop then has nothing to scan.
            if (!vs.AllVoiceFile.Any())
                ec.Add(Location, QCodeErrorId.VoiceFileNotFound);

            bool isSplit = false;

            // The first voice file with EnableSplit ends the scan, and the error is added once,
            // naming PlayVS or PlayV according to SMode.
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
        /// Emits arguments in this order: an optional channel, four page/register pairs for the
        /// address, the auto-increment flag, an optional start and end index, then two
        /// page/register pairs for the speed. The command name is chosen from the context and
        /// SMode.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var otp = provider.GetService<IOptionService>();
            List<INyasmExpression> expList = new List<INyasmExpression>();

           

            // Unlike the R2 form, Channel.NumberValue is emitted as is, with no mapping of
            // out-of-range values to -1.
            if (otp.Body.Supports(HardwareFunction.PlayVChannel))
                expList.Add(CodegenHelper.AsExpression(Channel.NumberValue));

            // Unused address pairs are PageNoUsed and RamNoUsed placed at the front, so the last
            // given operand sits in the last pair. With four operands, they fill the pairs in
            // order.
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
                // Three operands: one unused pair followed by op1, op2 and op3.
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

                // The branch is chosen by op1's type alone. A Register gives one pair per operand
                // after two unused pairs, a Register8 fills all four pairs, and any other type
                // adds none.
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
                    // The 8-bit register case builds four pairs from two registers, looking up
                    // lowercase h and l registers and emitting uppercase H and L symbols.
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
                // Single-operand case. A Register goes in the last pair after three unused ones,
                // while a Register8 is split into its h and l registers for the last two pairs.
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
                        CodegenHelper.AsExpression(op1.RegisterValue) });

                }

                else if (op1.Type == SymbolType.Register8)
                {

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
                        CodegenHelper.AsExpression(op1.RegisterValue + "L") });
                }
            }



            // 1 when auto-increment is set, else 0.
            if (autoInc)
                expList.Add(CodegenHelper.AsExpression(1));
            else
                expList.Add(CodegenHelper.AsExpression(0));

            // Start and end are emitted only when PlayIndexStarEndOpen is positive, and are
            // clamped the same way as in the R2 form.
            if (PlayIndexStarEndOpen > 0)
            {

                var v_service = provider.GetService<IVoiceFileService>();
                // A PlayEnd above the last voice file index, or a PlayEnd of -1, becomes that
                // index; with 3 voice files, PlayEnd 7 becomes 2. A PlayStar of -1 becomes 0
                // below.
                if (PlayEnd > (v_service.AllVoiceFile.Count() - 1) || PlayEnd == -1)
                {

                    PlayEnd = (v_service.AllVoiceFile.Count() - 1);

                }

                if (PlayStar == -1)
                {

                    PlayStar = 0;
                }

                // PlayEnd can only still be -1 here when there are no voice files, because the
                // count minus one is then -1.
                if (PlayEnd == -1)
                {
                    PlayEnd = 0;
                }

                expList.Add(CodegenHelper.AsExpression(PlayStar));
                expList.Add(CodegenHelper.AsExpression(PlayEnd));


            }

            // The speed always takes two pairs. With only speedOp1, its h and l registers fill
            // them: for an operand X, Xh and Xl are looked up and XH and XL are emitted.
            if (speedOp2 == null)
            {
                var reg = regService.GetRegisterByName(speedOp1.RegisterValue + "h");
                var reg2 = regService.GetRegisterByName(speedOp1.RegisterValue + "l");

                expList.Add(CodegenHelper.AsPageExpression(reg.Page));
                expList.Add(CodegenHelper.AsExpression(speedOp1.RegisterValue + "H"));
                expList.Add(CodegenHelper.AsPageExpression(reg2.Page));
                expList.Add(CodegenHelper.AsExpression(speedOp1.RegisterValue + "L"));
            }

            else
            {
                // With both speed operands, speedOp1 and speedOp2 each fill one pair, in that
                // order.
                var reg = regService.GetRegisterByName(speedOp1.RegisterValue);
                var reg2 = regService.GetRegisterByName(speedOp2.RegisterValue);

                expList.Add(CodegenHelper.AsPageExpression(reg.Page));
                expList.Add(CodegenHelper.AsExpression(speedOp1.RegisterValue));
                expList.Add(CodegenHelper.AsPageExpression(reg2.Page));
                expList.Add(CodegenHelper.AsExpression(speedOp2.RegisterValue));
            }

            // The prefix is BG1, BG2 or FG, checked in that order, and SMode picks PlayVS over
            // PlayV, giving names such as BG1_PlayV_R3.
            if (IsBg1)
            {
                if (SMode)
                    return new NyasmCommand("BG1_PlayVS_R3", expList);
                else
                    return new NyasmCommand("BG1_PlayV_R3", expList);

            }
            else if (IsBg2)
            {
                if (SMode)
                    return new NyasmCommand("BG2_PlayVS_R3", expList);
                else
                    return new NyasmCommand("BG2_PlayV_R3", expList);
            }
            else
            {
                // The foreground commands receive the list as an array, while the BG1 and BG2
                // commands above receive the list itself.
                if (SMode)
                    return new NyasmCommand("FG_PlayVS_R3", expList.ToArray());
                else
                    return new NyasmCommand("FG_PlayV_R3", expList.ToArray());
            }
        }


    }
}
