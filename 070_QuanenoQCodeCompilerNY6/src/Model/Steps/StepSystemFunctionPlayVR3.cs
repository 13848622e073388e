/*
 * Turns a PlayV or PlayVS R3 step into compiler data: collectInformation registers the operands
 * and sets config ids for each path that can run the step, validate checks the channel, operand
 * widths and voice list, and codegen emits one M_QCI_PlayV or M_QCI_PlayVS command. The sMode flag
 * goes to the base constructor and is read back as SMode; it picks the S variant in both the
 * config ids and the command name. Command arguments come in a fixed order: FBG, channel, the
 * literal 255, four page/register pairs, the auto-increment flag, an optional start/end pair, and
 * two speed page/register pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Infos;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepSystemFunctionPlayVR3 : StepSystemFunctionPlayVBase
    {
        public StepSystemFunctionPlayVR3(bool sMode)
            : base(sMode)
        {
        }

        /// <summary>
        /// Register operands that fill the four page/register slots of the command. codegen chooses
        /// its branch by how many of them are set, counting up from op1.
        /// </summary>
        private Operand op1;
        private Operand op2;
        private Operand op3;
        private Operand op4;
        /// <summary>
        /// Emitted as 1 or 0 right after the four register pairs.
        /// </summary>
        private bool autoInc;
        /// <summary>
        /// Speed operands. codegen reads speedOp1 and speedOp2, and splits speedOp1 into low and
        /// high halves when speedOp2 is null.
        /// </summary>
        private Operand speedOp1;
        private Operand speedOp2;
        private Operand speedOp3;
        private Operand speedOp4;

        public Operand Op1 { get { return op1; } set { op1 = value; } }
        public Operand Op2 { get { return op2; } set { op2 = value; } }
        public Operand Op3 { get { return op3; } set { op3 = value; } }
        public Operand Op4 { get { return op4; } set { op4 = value; } }
        public bool AutoIncrement { get { return autoInc; } set { autoInc = value; } }
        public Operand PlaySpeedOp1 { get { return speedOp1; } set { speedOp1 = value; } }
        public Operand PlaySpeedOp2 { get { return speedOp2; } set { speedOp2 = value; } }
        public Operand PlaySpeedOp3 { get { return speedOp3; } set { speedOp3 = value; } }
        public Operand PlaySpeedOp4 { get { return speedOp4; } set { speedOp4 = value; } }

        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService os = provider.GetService<IOperandService>();
            IProgramConfigService pc = provider.GetService<IProgramConfigService>();
            IVoiceFileService vc = provider.GetService<IVoiceFileService>();
            IConvertedResultService results = provider.GetService<IConvertedResultService>();

            base.collectInformation(provider);

            // Each operand that is set goes to FindOperand and nulls are skipped, so steps with
            // fewer registers or a single speed operand use the same code.
            if (op1 != null)
                os.FindOperand(op1);
            if (op2 != null)
                os.FindOperand(op2);
            if (op3 != null)
                os.FindOperand(op3);
            if (op4 != null)
                os.FindOperand(op4);

            if (speedOp1 != null)
                os.FindOperand(speedOp1);
            if (speedOp2 != null)
                os.FindOperand(speedOp2);
            if (speedOp3 != null)
                os.FindOperand(speedOp3);
            if (speedOp4 != null)
                os.FindOperand(speedOp4);

            // A BG1 or BG2 path sets only its own id. A subroutine sets one id for each kind of
            // path it is used in, up to all three. Any other path counts as FG. SMode adds the
            // PLAYVS id on top of the PLAYV id; it does not replace it.
            if (IsBg1)
            {
                pc.Set(ConfigId.BG1_PLAYV_R3);
                if (SMode) pc.Set(ConfigId.BG1_PLAYVS_R3);
            }
            else if (IsBg2)
            {
                pc.Set(ConfigId.BG2_PLAYV_R3);
                if (SMode) pc.Set(ConfigId.BG2_PLAYVS_R3);
            }
            else if (FgPath is QCodeSubroutine)
            {
                QCodeSubroutine sub = (FgPath as QCodeSubroutine);
                if (sub.UsedInBg1)
                {
                    pc.Set(ConfigId.BG1_PLAYV_R3);
                    if (SMode) pc.Set(ConfigId.BG1_PLAYVS_R3);
                }
                if (sub.UsedInBg2)
                {
                    pc.Set(ConfigId.BG2_PLAYV_R3);
                    if (SMode) pc.Set(ConfigId.BG2_PLAYVS_R3);
                }
                if (sub.UsedInFg)
                {
                    pc.Set(ConfigId.FG_PLAYV_R3);
                    if (SMode) pc.Set(ConfigId.FG_PLAYVS_R3);
                }
            }
            else
            {
                pc.Set(ConfigId.FG_PLAYV_R3);
                if (SMode) pc.Set(ConfigId.FG_PLAYVS_R3);
            }

            // Mixed-voice channel ids are set only when a channel is given and at least one voice
            // file has a converted result with factor CVFACTOR_N6B1. A voice with no converted
            // result counts as no match.
            if (vc.Items.Any(o => { IConvertedVoiceInfo cv = results[o]; if (cv != null && cv.ConvertedFactor == VoiceEncodingFactor.CVFACTOR_N6B1) return true; return false; }) && Channel != null)
            {
                // Only channels 0 to 5 have an id here; any other channel number sets nothing.
                switch (Channel.NumberValue)
                {
                    case 0: pc.Set(ConfigId.VOICE_MIXED_CH0); break;
                    case 1: pc.Set(ConfigId.VOICE_MIXED_CH1); break;
                    case 2: pc.Set(ConfigId.VOICE_MIXED_CH2); break;
                    case 3: pc.Set(ConfigId.VOICE_MIXED_CH3); break;
                    case 4: pc.Set(ConfigId.VOICE_MIXED_CH4); break;
                    case 5: pc.Set(ConfigId.VOICE_MIXED_CH5); break;
                }
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOperandService os = provider.GetService<IOperandService>();
            IVoiceFileService vc = provider.GetService<IVoiceFileService>();

            base.validate(ec, provider);

            // A missing channel is reported, but validation goes on, so later errors are still
            // collected.
            if (Channel == null)            
                ec.Add(Location, QCodeErrorId.CHANNEL_SHOULD_BE_SET);            

            if (op1 != null) os.ValidateOperand(op1);
            if (op2 != null) os.ValidateOperand(op2);
            if (op3 != null) os.ValidateOperand(op3);
            if (op4 != null) os.ValidateOperand(op4);

            // General or macro register operands may be at most 16 bits wide. Nulls are dropped
            // first, so only the given operands are checked, from op4 down to op1.
            ParameterRules.Apply(ParameterRules.BitsMax(
                ParameterRules.OfType(SymbolType.GeneralizedRegister, SymbolType.MacroRegister), 16),
                new Operand[] { op4, op3, op2, op1 }.Where(o => o != null)).PopulateTo(ec);

            // Speed operands of register type must have a bit width of 8.
            ParameterRules.Apply(ParameterRules.Bitwidth(
                ParameterRules.OfType(SymbolType.GeneralizedRegister, SymbolType.MacroRegister), 8),
                new Operand[] { speedOp4, speedOp3, speedOp2, speedOp1 }.Where(o => o != null)).PopulateTo(ec);

            // At least one voice file is needed. No voice may have splitting enabled, and the
            // split error names PlayVS or PlayV to match SMode.
            if (!vc.Any()) ec.Add(Location, QCodeErrorId.SOME_VOICE_MISSING);

            if (vc.Items.Any(o => o.EnableSplit)) ec.Add(Location, QCodeErrorId.CANNOT_ENABLE_SPLIT, SMode ? "PlayVS" : "PlayV");
        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen(IServiceProvider provider)
        {
            IRegisterService rs = provider.GetService<IRegisterService>();
            IVoiceFileService vc = provider.GetService<IVoiceFileService>();

            List<INyasmExpression> exps = new List<INyasmExpression>();
            exps.Add(FBG);
            exps.Add(Channel.NumberValue.AsExpression());

            exps.Add(255.AsExpression());

            // Every branch emits exactly four page/register pairs: the given registers from the
            // highest-numbered one down, then RamPageNoUsed/RamNoUsed padding. For example, op1 to
            // op3 give pairs for op3, op2 and op1, then one unused pair.
            if (op1 != null && op2 != null && op3 != null && op4 != null)
            {
                Register r1 = rs.GetRegisterByName(op1.RegisterValue);
                Register r2 = rs.GetRegisterByName(op2.RegisterValue);
                Register r3 = rs.GetRegisterByName(op3.RegisterValue);
                Register r4 = rs.GetRegisterByName(op4.RegisterValue);

                exps.AddRange(new INyasmExpression[]
                {
                    r4.Page.AsExpression(), op4.RegisterValue.AsExpression(),
                    r3.Page.AsExpression(), op3.RegisterValue.AsExpression(),
                    r2.Page.AsExpression(), op2.RegisterValue.AsExpression(),
                    r1.Page.AsExpression(), op1.RegisterValue.AsExpression(),
                });
            }
            else if (op1 != null && op2 != null && op3 != null)
            {
                Register r1 = rs.GetRegisterByName(op1.RegisterValue);
                Register r2 = rs.GetRegisterByName(op2.RegisterValue);
                Register r3 = rs.GetRegisterByName(op3.RegisterValue);

                exps.AddRange(new INyasmExpression[]
                {
                    r3.Page.AsExpression(), op3.RegisterValue.AsExpression(),
                    r2.Page.AsExpression(), op2.RegisterValue.AsExpression(),
                    r1.Page.AsExpression(), op1.RegisterValue.AsExpression(),
                    FirmwareApi.RamPageNoUsed,FirmwareApi.RamNoUsed
                });
            }
            else if (op1 != null && op2 != null)
            {
                // With two operands, general registers give two pairs plus two unused pairs. Macro
                // registers fill all four slots, each operand giving its low half and then its
                // high half.
                if (op1.Type == SymbolType.GeneralizedRegister)
                {
                    Register r1 = rs.GetRegisterByName(op1.RegisterValue);
                    Register r2 = rs.GetRegisterByName(op2.RegisterValue);

                    exps.AddRange(new INyasmExpression[]
                    {
                        r2.Page.AsExpression(), op2.RegisterValue.AsExpression(),
                        r1.Page.AsExpression(), op1.RegisterValue.AsExpression(),
                        FirmwareApi.RamPageNoUsed,FirmwareApi.RamNoUsed,
                        FirmwareApi.RamPageNoUsed,FirmwareApi.RamNoUsed
                    });
                }
                else if (op1.Type == SymbolType.MacroRegister)
                {
                    // Lookups use lowercase h/l suffixes, but the emitted names use uppercase L/H.
                    // For a macro register named R0, the code looks up R0h and R0l and emits R0L,
                    // then R0H.
                    Register h1 = rs.GetRegisterByName(op1.RegisterValue + "h");
                    Register l1 = rs.GetRegisterByName(op1.RegisterValue + "l");
                    Register h2 = rs.GetRegisterByName(op2.RegisterValue + "h");
                    Register l2 = rs.GetRegisterByName(op2.RegisterValue + "l");

                    exps.AddRange(new INyasmExpression[]
                    {
                        l2.Page.AsExpression(), (op2.RegisterValue + "L").AsExpression(),
                        h2.Page.AsExpression(), (op2.RegisterValue + "H").AsExpression(),
                        l1.Page.AsExpression(), (op1.RegisterValue + "L").AsExpression(),
                        h1.Page.AsExpression(), (op1.RegisterValue + "H").AsExpression(),
                    });
                }
            }
            else if (op1.Type == SymbolType.GeneralizedRegister)
            {
                // One general register fills the first slot and leaves three unused.
                Register r1 = rs.GetRegisterByName(op1.RegisterValue);

                exps.AddRange(new INyasmExpression[]
                    {
                        r1.Page.AsExpression(), op1.RegisterValue.AsExpression(),
                        FirmwareApi.RamPageNoUsed,FirmwareApi.RamNoUsed,
                        FirmwareApi.RamPageNoUsed,FirmwareApi.RamNoUsed,
                        FirmwareApi.RamPageNoUsed,FirmwareApi.RamNoUsed
                    });
            }
            else if (op1.Type == SymbolType.MacroRegister)
            {
                // One macro register fills two slots, low half first, and leaves two unused.
                Register h1 = rs.GetRegisterByName(op1.RegisterValue + "h");
                Register l1 = rs.GetRegisterByName(op1.RegisterValue + "l");

                exps.AddRange(new INyasmExpression[]
                    {
                        l1.Page.AsExpression(), (op1.RegisterValue + "L").AsExpression(),
                        h1.Page.AsExpression(), (op1.RegisterValue + "H").AsExpression(),
                        FirmwareApi.RamPageNoUsed,FirmwareApi.RamNoUsed,
                        FirmwareApi.RamPageNoUsed,FirmwareApi.RamNoUsed
                    });
            }


            if (AutoIncrement)
                exps.Add(1.AsExpression());
            else
                exps.Add(0.AsExpression());

            // The start/end pair is emitted only when PlayIndexStarEndOpen is positive, and the
            // clamped values are written back to PlayStart and PlayEnd. With 5 voices, an end of 9
            // or -1 becomes 4 and a start of -1 becomes 0. With no voices the end first becomes
            // -1, and the last check turns it into 0.
            if (PlayIndexStarEndOpen > 0)
            {
                if (PlayEnd > vc.Count - 1 || PlayEnd == -1)
                    PlayEnd = vc.Count - 1;                                
                if (PlayStart == -1)
                    PlayStart = 0;
                if (PlayEnd == -1)
                    PlayEnd = 0;

                exps.Add(PlayStart.AsExpression());
                exps.Add(PlayEnd.AsExpression());
            }

            // With no second speed operand, speedOp1 is looked up with lowercase suffixes and
            // emitted as low and high halves with uppercase ones. Otherwise speedOp2's pair comes
            // before speedOp1's, the same reversed order as the play registers.
            if (speedOp2 == null)
            {
                Register rh = rs.GetRegisterByName(speedOp1.RegisterValue + "h");
                Register rl = rs.GetRegisterByName(speedOp1.RegisterValue + "l");
                exps.Add(rl.Page.AsExpression());
                exps.Add((speedOp1.RegisterValue + "L").AsExpression());
                exps.Add(rh.Page.AsExpression());
                exps.Add((speedOp1.RegisterValue + "H").AsExpression());
            }
            else
            {
                Register ro1 = rs.GetRegisterByName(speedOp1.RegisterValue);
                Register ro2 = rs.GetRegisterByName(speedOp2.RegisterValue);
                exps.Add(ro2.Page.AsExpression());
                exps.Add((speedOp2.RegisterValue).AsExpression());
                exps.Add(ro1.Page.AsExpression());
                exps.Add((speedOp1.RegisterValue).AsExpression());
            }

            if (SMode)
                return new NyasmCommand("M_QCI_PlayVS", exps);
            else
                return new NyasmCommand("M_QCI_PlayV", exps);
        }
    }
}
