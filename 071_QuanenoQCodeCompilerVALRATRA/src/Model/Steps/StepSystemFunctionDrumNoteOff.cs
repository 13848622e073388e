/*
 * Compiles a DrumNoteOff system function into one M_QCI_DrumNoteOff command that turns off a drum
 * selected either by instrument or by channel. The instrument can be a literal note number or
 * Register/Hex operands. collectInformation marks the single-note configuration for whichever of
 * the Fg, Bg1 or Bg2 paths the step is on. It also resolves the instrument operands and records
 * whether any of them is a Number. validate and codegen both branch on that flag, so
 * collectInformation must run first. Instrument rules and the drum lookup apply only when no
 * Channel is given; otherwise only the channel range 0–7 is checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepSystemFunctionDrumNoteOff : StepSystemFunction
    {
        List<Operand> instOps = new List<Operand>();

        /// <summary>
        /// Set in collectInformation. It is true when any instrument operand is a Number, and that
        /// choice selects both the MDB drum check in validate and the literal encoding in codegen.
        /// </summary>
        bool instAsNumber = false;

        public List<Operand> InstrumentOperands
        {
            get
            {
                return instOps;
            }
        }

        public Operand Channel
        {
            get;
            set;
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var operandSvc = provider.GetService<IOperandService>();
            var pcMgr = provider.GetService<IProgramConfig>();

            if (this.IsFg)
            {
                pcMgr.Set(ConfigId.FG_SINGLE_NOTE);
            }
            else if (this.IsBg1)
            {
                pcMgr.Set(ConfigId.BG1_SINGLE_NOTE);
            }
            else if (this.IsBg2)
            {
                pcMgr.Set(ConfigId.BG2_SINGLE_NOTE);
            }

            instOps.ForEach(o => operandSvc.findOperand(o));

            instAsNumber = instOps.Any(o => o.Type == SymbolType.Number);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var mdbSvc = provider.GetService<IMdbService>();

            if (!mdbSvc.HasMdb)
            {
                ec.Add(Location, QCodeErrorId.CommandRequiresMdbmini3SettingInconfigF, "DrumNoteOff");
            }

            if (Channel == null)
            {
                // With no channel, the instrument must be exactly one Number in 0–127, or else a
                // Register or Hex operand, and it must fit the 8-bit width rule.
                ParameterRules.Apply
                (
                    ParameterRules.Bitwidth
                    (
                        ParameterRules.OfType
                        (
                            ParameterRules.Or
                            (
                                ParameterRules.Range
                                (
                                    ParameterRules.ExactOne
                                    (
                                        ParameterRules.OfType
                                        (
                                            SymbolType.Number
                                        )
                                    ), 0
                                    , 127, ""
                                )
                            ),
                            SymbolType.Register, SymbolType.Hex
                        ),
                        8
                    ), instOps
                ).PopulateTo(ec);


                if (instAsNumber)
                {
                    // Only the first Number operand is looked up, and the MDB must hold a drum for
                    // that note number.
                    int noteNum = instOps.First(o => o.Type == SymbolType.Number).NumberValue;

                    var drumNo = mdbSvc.HasDrum(noteNum);

                    if (drumNo == false)
                    {
                        ec.Add(Location, QCodeErrorId.NoMdbDrumForSpecifiedInstrumentNumber);
                    }
                }
            }
            else
            {
                ParameterRules.Apply
                (
                    ParameterRules.Range
                    (
                        ParameterRules.ExactOne
                        (
                            ParameterRules.OfType
                            (
                                SymbolType.Number
                            )
                        ), 0
                        , 7, ""
                    ), this.Channel
                ).PopulateTo(ec);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var rSvc = provider.GetService<IRegisterService>();

            var mdbSvc = provider.GetService<IMdbService>();

            List<INyasmExpression> o = new List<INyasmExpression>();

            o.Add(FBG);

            // The literal form adds four arguments after FBG: the unused page marker, the drum's
            // internal index from the MDB, and then an unused page/RAM pair.
            if (instAsNumber)
            {
                int drum = instOps.First(i => i.Type == SymbolType.Number).NumberValue;

                o.Add(FirmwareApi.RamPageNoUsed);
                o.Add(new NyasmNumberExpression(mdbSvc.Md3.InternalDrumIndex(drum), 0x10, 0x4));
                o.Add(FirmwareApi.RamPageNoUsed);
                o.Add(FirmwareApi.RamNoUsed);
            }
            else
            {
                List<INyasmExpression> eList = new List<INyasmExpression>();

                Func<Operand, IEnumerable<INyasmExpression>> toParam =
                    (op) => OperandHelper.ToParameters(op, provider, true);

                foreach (var i in instOps)
                {
                    eList.AddRange(toParam(i));
                }

                // Operand expressions are padded with unused page/RAM pairs until there are at
                // least four. For example, if ToParameters yields two expressions, one pair is
                // added to reach four. With an empty list, two pairs are added.
                while (eList.Count < 4)
                {
                    eList.Add(FirmwareApi.RamPageNoUsed);
                    eList.Add(FirmwareApi.RamNoUsed);
                }

                o.AddRange(eList);
            }

            // The last argument is 0x8 when no channel is given, or the channel's NumberValue
            // otherwise. In channel mode the instrument arguments are still built from instOps, so
            // an empty list yields only unused markers.
            o.Add(new NyasmNumberExpression(this.Channel == null ? 0x8 : Channel.NumberValue, 0x10, 0x4));

            return new NyasmCommand("M_QCI_DrumNoteOff", o.ToArray());
        }
    }
}
