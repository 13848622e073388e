/*
 * Compiles a DrumNoteOn system function into one M_QCI_DrumNoteOn command carrying FBG, the
 * instrument arguments, the velocity arguments and a channel. collectInformation marks the
 * single-note configuration for the Fg, Bg1 or Bg2 path and resolves the instrument and velocity
 * operands. It also records whether each list holds a Number, and sets DRUM_BY_REGISTER when any
 * instrument is a Hex or Register operand. validate checks the Fg path, MDB presence, the channel,
 * the instrument and velocity rules, and drum availability. codegen relies on the two flags, so
 * collectInformation must run before both.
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
    class StepSystemFunctionDrumNoteOn : StepSystemFunction
    {
        List<Operand> instOps = new List<Operand>();
        List<Operand> velocityOps = new List<Operand>();

        /// <summary>
        /// Both flags are filled by collectInformation. Each one chooses between the literal
        /// encoding and the operand encoding for its own group in codegen.
        /// </summary>
        bool instIsNumber = false;
        bool velocityIsNumber = false;

        public List<Operand> InstrumentOperands
        {
            get
            {
                return instOps;
            }
        }

        public List<Operand> VelocityOperands
        {
            get
            {
                return velocityOps;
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
            velocityOps.ForEach(o => operandSvc.findOperand(o));

            instIsNumber = instOps.Any(o => o.Type == SymbolType.Number);

            velocityIsNumber = VelocityOperands.Any(o => o.Type == SymbolType.Number);

            if (instOps.Any(o => o.Type == SymbolType.Hex || o.Type == SymbolType.Register))
                pcMgr.Set(ConfigId.DRUM_BY_REGISTER);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var mdbSvc = provider.GetService<IMdbService>();

            // Validate Path
            if (this.FgPath != null && (this.FgPath.Type != PathType.Current && this.FgPath.Type != PathType.Current2))
            {
                ec.Add(Location, QCodeErrorId.SpecifyingDrumNoteOffPathTo899IsNotAllowed, this.FgPath.Name);
            }

            if (!mdbSvc.HasMdb)
            {
                ec.Add(Location, QCodeErrorId.CommandRequiresMdbmini3SettingInconfigF, "DrumNoteOn");
            }

            if (this.Channel != null)
            {
                // A given channel is checked against the melody channels Info reports as
                // supported, and that text is used in the error.
                ParameterRules.Apply
                (
                    ParameterRules.IsChannel
                    (
                        Info.SupportedMelodyChannels,
                        Info.MelodyChannelsText_NumberOnly
                    ), this.Channel
                ).PopulateTo(ec);
            }

            // The instrument must be exactly one Number in 0–127, or else a Register or Hex
            // operand, within the 8-bit width rule.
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
                                ), 0, 127, ""
                            )
                        ),
                        SymbolType.Register, SymbolType.Hex
                    ),
                    8
                ), instOps
            ).PopulateTo(ec);

            // A literal instrument needs an MDB drum for its note number. Otherwise, if an MDB
            // exists, HasDrum with no argument must report that a drum is present.
            if (instIsNumber == true)
            {
                int noteNum = instOps.First(o => o.Type == SymbolType.Number).NumberValue;

                var drumNo = mdbSvc.HasDrum(noteNum);

                if (drumNo == false)
                {
                    ec.Add(Location, QCodeErrorId.NoMdbDrumForSpecifiedInstrumentNumber);
                }
            }
            else
            {
                if (mdbSvc.HasMdb)
                {
                    var drum = mdbSvc.HasDrum();

                    if (drum == false)
                    {
                        ec.Add(Location, QCodeErrorId.InstrumentNumberIsNotSpecifiedInMdb);
                    }
                }
            }

            // Velocity follows the same shape as the instrument rule (one Number in 0–127, or
            // Register or Hex) but is wrapped in BitsMax with 8 instead of Bitwidth.
            ParameterRules.Apply
            (
                ParameterRules.BitsMax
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
                                ), 0, 127, ""
                            )
                        ),
                        SymbolType.Register, SymbolType.Hex
                    ),
                    8
                ), velocityOps
            ).PopulateTo(ec);

        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var rSvc = provider.GetService<IRegisterService>();
            var mdbSvc = provider.GetService<IMdbService>();

            // FBG is left out at first so that Count measures only the instrument and velocity
            // arguments that the padding loops depend on.
            List<INyasmExpression> o = new List<INyasmExpression>();

            if (instIsNumber)
            {
                int drum = mdbSvc.Md3.InternalDrumIndex(instOps.First(i => i.Type == SymbolType.Number).NumberValue);

                o.Add(FirmwareApi.RamPageNoUsed);
                o.Add(new NyasmNumberExpression(drum, 0x10, 0x4));
                o.Add(FirmwareApi.RamPageNoUsed);
                o.Add(FirmwareApi.RamNoUsed);
            }
            else
            {
                Func<Operand, IEnumerable<INyasmExpression>> toParam = (op) => OperandHelper.ToParameters(op, provider, true);

                foreach (var i in instOps)
                {
                    o.AddRange(toParam(i));
                }

                // Instrument arguments are padded with unused page/RAM pairs until there are at
                // least four.
                while (o.Count < 4)
                {
                    o.Add(FirmwareApi.RamPageNoUsed);
                    o.Add(FirmwareApi.RamNoUsed);
                }
            }

            if (velocityIsNumber)
            {
                o.Add(FirmwareApi.RamPageNoUsed);
                o.Add(new NyasmNumberExpression(velocityOps.First(v => v.Type == SymbolType.Number).NumberValue, 0x10, 0x4));
                o.Add(FirmwareApi.RamPageNoUsed);
                o.Add(FirmwareApi.RamNoUsed);
            }
            else
            {
                Func<Operand, IEnumerable<INyasmExpression>> toParam = (op) => OperandHelper.ToParameters(op, provider, true);

                foreach (var v in velocityOps)
                {
                    o.AddRange(toParam(v));
                }

                // The target here is a total of eight because o already holds the instrument
                // arguments. For example, four instrument entries plus two velocity entries get
                // one pair added to reach eight.
                while (o.Count < 8)
                {
                    o.Add(FirmwareApi.RamPageNoUsed);
                    o.Add(FirmwareApi.RamNoUsed);
                }
            }

            // FBG is inserted only now, at the front, so that it does not count toward the four-
            // and eight-entry padding thresholds above.
            o.Insert(0, FBG);

            // The channel argument is 0x8 when no Channel is given, or its NumberValue otherwise.
            o.Add(new NyasmNumberExpression(this.Channel == null ? 0x8 : Channel.NumberValue, 0x10, 0x4));

            return new NyasmCommand("M_QCI_DrumNoteOn", o.ToArray());
        }
    }
}
