/*
 * Defines a register-driven variant of the PlayM step that takes up to four operands plus an
 * auto-increment flag. collectInformation registers the operands with the operand service and sets
 * the PlayMR, PlayMS and PlayMSR flags for each path the step runs in. validate checks the
 * operands, a 16-bit limit and that an MDB exists. codegen builds eight page and register
 * arguments padded with unused markers, adds the auto-increment flag and an optional start and end
 * range, then picks the BG1, BG2 or FG command in its S or plain form.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    /// <summary>
    /// Extends StepSystemFunctionPlayM and calls the base collectInformation and validate first, so
    /// the base checks and flags always apply before this class adds its own.
    /// </summary>
    class StepSystemFunctionPlayMR : StepSystemFunctionPlayM
    {
        /// <summary>
        /// codegen picks its argument layout from how many of Op1 to Op4 are set, counting up from
        /// Op1. Op2 is only used when Op1 is set, Op3 when Op1 and Op2 are set, and so on.
        /// </summary>
        private Operand op1;
        private Operand op2;
        private Operand op3;
        private Operand op4;
        /// <summary>
        /// Appended after the register arguments as 1 when true and 0 when false.
        /// </summary>
        private bool autoInc;

        /// <summary>
        /// sMode goes to the base class; the SMode value read later chooses between the S command
        /// names and flags and the plain ones.
        /// </summary>
        public StepSystemFunctionPlayMR(bool sMode) : base(sMode) { }

        public Operand Op1
        {
            get { return op1; }
            set {
                op1 = value;
            }
        }


        public Operand Op2
        {
            get { return op2; }
            set {
                op2 = value;
            }
        }

        public Operand Op3
        {
            get { return op3; }
            set {
                op3 = value;
            }
        }

        public Operand Op4
        {
            get { return op4; }
            set {
                op4 = value;
            }
        }

        public bool AutoIncrement
        {
        	get{ return autoInc; }
        	set{
        		autoInc = value;
        	}
        }
        public override void collectInformation(IServiceProvider provider)
        {
        	base.collectInformation (provider);
            var mos = provider.GetService<IOperandService> ();
            var programConfig = provider.GetService<IProgramConfig> ();
            // Each non-null operand is passed to findOperand; null operands are skipped.
            if (Op1 != null) {
                mos.findOperand (Op1);
            }
            if (Op2!=null) {
                mos.findOperand (Op2);
            }

            if (Op3!=null) {
                mos.findOperand (Op3);
            }

            if (Op4!=null) {
                mos.findOperand (Op4);
            }
            // Paths are tested in this order: IsBg2 first, then IsBg1, then a subroutine, then
            // plain foreground. For a subroutine, every path it is used in gets flags, so one step
            // can set flags for BG1, BG2 and FG together.
            if (IsBg2) {
                programConfig.hasBg2PlayMR = true;
                if (SMode) {
                    programConfig.hasBg2PlayMS = true;
                    programConfig.hasBg2PlayMSR = true;
                } else {
                    // In plain mode, PlayMS is still set if a wait-N flag for this path was
                    // already recorded. StepSystemFunctionWaitMN does the mirror check against the
                    // play flags, so the S flag ends up set whichever of the two steps is
                    // collected first.
                    if (programConfig.hasBg2WaitAN
                     || programConfig.hasBg2WaitDN
                     || programConfig.hasBg2WaitMN
                     || programConfig.hasBg2WaitTN
                     || programConfig.hasBg2WaitVN) {
                        programConfig.hasBg2PlayMS = true;
                    }
                }
            } else if (IsBg1) {
                programConfig.hasBg1PlayMR = true;
                if (SMode) {
                    programConfig.hasBg1PlayMS = true;
                    programConfig.hasBg1PlayMSR = true;
                } else {
                    if (programConfig.hasBg1WaitAN
                     || programConfig.hasBg1WaitDN
                     || programConfig.hasBg1WaitMN
                     || programConfig.hasBg1WaitTN
                     || programConfig.hasBg1WaitVN) {
                        programConfig.hasBg1PlayMS = true;
                    }
                }
            } else if (FgPath is QCodeSubroutine) {
                // If the subroutine is used in no path, none of the three blocks below runs and no
                // flag is set.
                var sub = FgPath as QCodeSubroutine;
                if (sub.UsedInBg1) {
                    programConfig.hasBg1PlayMR = true;
                    if (SMode) {
                        programConfig.hasBg1PlayMS = true;
                        programConfig.hasBg1PlayMSR = true;
                    } else {
                        if (programConfig.hasBg1WaitAN
                         || programConfig.hasBg1WaitDN
                         || programConfig.hasBg1WaitMN
                         || programConfig.hasBg1WaitTN
                         || programConfig.hasBg1WaitVN) {
                            programConfig.hasBg1PlayMS = true;
                        }
                    }
                }
                if (sub.UsedInBg2) {
                    programConfig.hasBg2PlayMR = true;
                    if (SMode) {
                        programConfig.hasBg2PlayMS = true;
                        programConfig.hasBg2PlayMSR = true;
                    } else {
                        if (programConfig.hasBg2WaitAN
                         || programConfig.hasBg2WaitDN
                         || programConfig.hasBg2WaitMN
                         || programConfig.hasBg2WaitTN
                         || programConfig.hasBg2WaitVN) {
                            programConfig.hasBg2PlayMS = true;
                        }
                    }
                }
                if (sub.UsedInFg) {
                    programConfig.hasFgPlayMR = true;
                    if (SMode) {
                        programConfig.hasFgPlayMS = true;
                        programConfig.hasFgPlayMSR = true;
                    } else {
                        if (programConfig.hasFgWaitAN
                         || programConfig.hasFgWaitDN
                         || programConfig.hasFgWaitMN
                         || programConfig.hasFgWaitTN
                         || programConfig.hasFgWaitVN) {
                            programConfig.hasFgPlayMS = true;
                        }
                    }
                }
            } else {
                // The path is neither background nor subroutine, so it is treated as the
                // foreground path.
                programConfig.hasFgPlayMR = true;
                if (SMode) {
                    programConfig.hasFgPlayMS = true;
                    programConfig.hasFgPlayMSR = true;
                } else {
                    if (programConfig.hasFgWaitAN
                     || programConfig.hasFgWaitDN
                     || programConfig.hasFgWaitMN
                     || programConfig.hasFgWaitTN
                     || programConfig.hasFgWaitVN) {
                        programConfig.hasFgPlayMS = true;
                    }
                }
            }
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate (ec, provider);
            var mos = provider.GetService<IOperandService> ();
            var radioServ = provider.GetService<IMdbService>();
            if (Op1 != null) {
                mos.validateOperand (ec, Op1);
            }

            if (Op2 != null) {
                mos.validateOperand (ec, Op2);
            }

            if (Op3 != null) {
                mos.validateOperand (ec, Op3);
            }

            if (Op4 != null) {
                mos.validateOperand (ec, Op4);
            }

            // Applies one rule to every operand that is set, checked in the order Op4 to Op1: each
            // must be a Number or HexNumber and fit in 16 bits.
            ParameterRules
                .Apply (
                    ParameterRules
                        .BitsMax (
                            ParameterRules.OfType (SymbolType.Number, SymbolType.HexNumber),
                            16
                        ),
                    new[] { Op4, Op3, Op2, Op1 }.Where (o => o != null)
                )
                .PopulateTo (ec);

            // The register form of play depends on an MDB; without one, PLAY_R_MDBNOTFOUND is
            // reported at this step's location.
            if (!radioServ.HasMdb) {
            	ec.Add (Location, QCodeErrorId.PLAY_R_MDBNOTFOUND);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider){
            provider.GetService<IOptionService> ();
            var regs = provider.GetService<IRegisterService> ();

            var args = new List<INyasmExpression> ();

            // Four operands give eight arguments in the order Op4, Op3, Op2, Op1. Each pair is the
            // register's page followed by the register name, so the last operand comes first.
            if (Op1 != null && Op2 != null && Op3 != null && Op4 != null) {
                var Page0 = regs.GetRegisterByName (Op1.RegisterValue);
                var Page1 = regs.GetRegisterByName (Op2.RegisterValue);
                var Page2 = regs.GetRegisterByName (Op3.RegisterValue);
                var Page3 = regs.GetRegisterByName (Op4.RegisterValue);

                args.AddRange (new INyasmExpression[] {
                    Page3.Page.AsPageExpression(), Op4.RegisterValue.AsExpression(),
                    Page2.Page.AsPageExpression(), Op3.RegisterValue.AsExpression(),
                    Page1.Page.AsPageExpression(), Op2.RegisterValue.AsExpression(),
                    Page0.Page.AsPageExpression(), Op1.RegisterValue.AsExpression()
                });
            } else if (Op1 != null && Op2 != null && Op3 != null) {
                // Three operands fill the last six slots, and one PageNoUsed/RamNoUsed pair pads
                // the front so the list still has eight entries.
                var Page0 = regs.GetRegisterByName (Op1.RegisterValue);
                var Page1 = regs.GetRegisterByName (Op2.RegisterValue);
                var Page2 = regs.GetRegisterByName (Op3.RegisterValue);
                args.AddRange (new INyasmExpression[] {
                    FirmwareApi.PageNoUsed, FirmwareApi.RamNoUsed,
                    Page2.Page.AsPageExpression(), Op3.RegisterValue.AsExpression(),
                    Page1.Page.AsPageExpression(), Op2.RegisterValue.AsExpression(),
                    Page0.Page.AsPageExpression(), Op1.RegisterValue.AsExpression()
                });
            } else if (Op1 != null && Op2 != null) {
                // For a Number operand, each operand names a single register, so two operands take
                // two pairs and are padded with two unused pairs.
                if (Op1.Type == SymbolType.Number) {
                    var Page0 = regs.GetRegisterByName (Op1.RegisterValue);
                    var Page1 = regs.GetRegisterByName (Op2.RegisterValue);
                    args.AddRange (new INyasmExpression[] {
                        FirmwareApi.PageNoUsed, FirmwareApi.RamNoUsed,
                        FirmwareApi.PageNoUsed, FirmwareApi.RamNoUsed,
                        Page1.Page.AsPageExpression(), Op2.RegisterValue.AsExpression(),
                        Page0.Page.AsPageExpression(), Op1.RegisterValue.AsExpression()
                    });
                } else if (Op1.Type == SymbolType.HexNumber) {
                    // For a HexNumber operand, each operand stands for a high and a low register.
                    // The lookup adds lowercase "h" or "l" to the name, and the emitted name uses
                    // "H" or "L". The resulting order is Op2H, Op2L, Op1H, Op1L, which fills all
                    // eight slots.
                    var Page0 = regs.GetRegisterByName (Op1.RegisterValue + "h");
                    var Page1 = regs.GetRegisterByName (Op1.RegisterValue + "l");

                    var Page2 = regs.GetRegisterByName (Op2.RegisterValue + "h");
                    var Page3 = regs.GetRegisterByName (Op2.RegisterValue + "l");
                    args.AddRange (new INyasmExpression[] {
                        Page2.Page.AsPageExpression(), (Op2.RegisterValue + "H").AsExpression(),
                        Page3.Page.AsPageExpression(), (Op2.RegisterValue + "L").AsExpression(),
                        Page0.Page.AsPageExpression(), (Op1.RegisterValue + "H").AsExpression(),
                        Page1.Page.AsPageExpression(), (Op1.RegisterValue + "L").AsExpression()
                        
                    });
                }
            }
            else {
                // With a single operand, a Number fills one pair and is padded with three unused
                // pairs. A HexNumber fills two pairs (high then low) and is padded with two unused
                // pairs.
                if (Op1.Type == SymbolType.Number) {
                    var Page0 = regs.GetRegisterByName (Op1.RegisterValue);
                    args.AddRange (new INyasmExpression[] {
                        FirmwareApi.PageNoUsed, FirmwareApi.RamNoUsed,
                        FirmwareApi.PageNoUsed, FirmwareApi.RamNoUsed,
                        FirmwareApi.PageNoUsed, FirmwareApi.RamNoUsed,
                        Page0.Page.AsPageExpression(), Op1.RegisterValue.AsExpression()
                    });
                } else if (Op1.Type == SymbolType.HexNumber) {
                    var Page0 = regs.GetRegisterByName (Op1.RegisterValue + "h");
                    var Page1 = regs.GetRegisterByName (Op1.RegisterValue + "L");
                    args.AddRange (new INyasmExpression[] {
                        FirmwareApi.PageNoUsed, FirmwareApi.RamNoUsed,
                        FirmwareApi.PageNoUsed, FirmwareApi.RamNoUsed,
                        Page0.Page.AsPageExpression(), (Op1.RegisterValue + "H").AsExpression(),
                        Page1.Page.AsPageExpression(), (Op1.RegisterValue + "L").AsExpression()
                    });
                }
            }

            // This is always the ninth argument, after the eight page and register entries.
            if (autoInc) {
            	args.Add(1.AsExpression());
            } else {
            	args.Add(0.AsExpression());
            }

            // The range arguments are added only when PlayIndexStarEndOpen is positive. The
            // adjusted values are written back to the step's own PlayStar and PlayEnd.
            if (PlayIndexStarEndOpen > 0) {
                var mdbserv = provider.GetService<IMdbService> ();
                // An end of -1 or past the last entry is clamped to EntryCount - 1. For example,
                // with 10 entries, both -1 and 20 become 9.
                if (PlayEnd > (mdbserv.EntryCount - 1) || PlayEnd == -1) {
                    PlayEnd = mdbserv.EntryCount - 1;
                }
                if (PlayStar == -1) {
                    PlayStar = 0;
                }
                // This only matters when EntryCount is 0: the clamp above then sets PlayEnd to -1,
                // and this line raises it to 0.
                if (PlayEnd == -1) {
                    PlayEnd = 0;
                }
                args.Add(PlayStar.AsExpression());
                args.Add(PlayEnd.AsExpression());
            }

            // Only IsBg1 and IsBg2 select the BG1 or BG2 names, with IsBg1 checked first here.
            // Every other case gets the FG name, and SMode adds the S to the name.
            if(IsBg1){
                if(SMode){
                    return new NyasmCommand ("BG1_PlayMS_R", args);
                }
                return new NyasmCommand ("BG1_PlayM_R", args);
            }
            else if(IsBg2){
                if(SMode){
                    return new NyasmCommand ("BG2_PlayMS_R", args);
                }
                return new NyasmCommand ("BG2_PlayM_R", args);
            }
            else{
                if(SMode){
                    return new NyasmCommand ("FG_PlayMS_R", args);
                }
                return new NyasmCommand ("FG_PlayM_R", args);
            }
        }
    }
}
