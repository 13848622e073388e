/*
 * Carries an instrument note-on command through the compiler's three passes. collectInformation
 * sets program config flags, converts the note text to pitch and octave, resolves the instrument
 * and velocity operands, and records whether each list holds a literal number. validate and
 * codegen both read that state, so collectInformation must run first. validate checks the MDB, the
 * note, the channel range and the operand forms. codegen builds the firmware parameter list and
 * looks up a literal instrument's position in the MDB.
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
    /// <summary>
    /// Instrument note-on step. It emits FBG, four instrument slots, the octave and pitch of the
    /// note, four velocity slots and a channel, in that order. An MDB is required.
    /// </summary>
    class StepSystemFunctionInstNoteOn : StepSystemFunction
    {
        /// <summary>
        /// Filled by callers through InstrumentOperands and VelocityOperands; the getters hand out
        /// these same lists, not copies.
        /// </summary>
        List<Operand> instOps = new List<Operand>();
        List<Operand> velocityOps = new List<Operand>();

        /// <summary>
        /// -1 means the note failed to convert; validate checks this before codegen uses it.
        /// </summary>
        private int pitch = -1;
        private int octave = -1;

        /// <summary>
        /// Set by collectInformation to true when any operand in the list is a literal number,
        /// which switches validate and codegen to the literal path.
        /// </summary>
        bool instIsNumber = false;
        bool velocityIsNumber = false;

        public List<Operand> InstrumentOperands
        {
            get { return instOps; }
        }

        public List<Operand> VelocityOperands
        {
            get { return velocityOps; }
        }

        public string Note { get; set; } = string.Empty;

        public int? Channel { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            var operandSvc = provider.GetService<IOperandService>();
            var pcMgr = provider.GetService<IProgramConfig>();

            // Only the first of IsFg, IsBg1 and IsBg2 that holds sets a flag; a step with none of
            // them sets none.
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

            if (!string.IsNullOrEmpty(Note))
            {
                // An empty Note leaves pitch and octave at -1, which validate then reports.
                Utility.convertNote(Note, out pitch, out octave);
            }

            // Operands are resolved here so that their Type is known for the checks just below.
            instOps.ForEach(o => operandSvc.findOperand(o));
            velocityOps.ForEach(o => operandSvc.findOperand(o));

            instIsNumber = instOps.Any(o => o.Type == SymbolType.Number);
            velocityIsNumber = velocityOps.Any(o => o.Type == SymbolType.Number);

            // Without a literal instrument, the instrument comes from a register.
            if (!instIsNumber)
            {
                pcMgr.Set(ConfigId.INSTRUMENT_BY_REGISTER);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var mdbSvc = provider.GetService<IMdbService>();

            if (!mdbSvc.HasMdb)
            {
                ec.Add(Location, QCodeErrorId.CommandRequiresMdbmini3SettingInconfigF, "InstNoteOn");
            }

            // The note must convert and its octave must be from 1 to 8, as for InstNoteOff.
            if (pitch == -1 || octave == -1 || octave < 1 || octave > 8)
            {
                ec.Add(Location, QCodeErrorId.InvalidNoteSpecification, Note);
            }

            if (Channel != null)
            {
                // The channel must be one number from 1 to 7.
                ParameterRules.Apply(ParameterRules.Range(ParameterRules.ExactOne(ParameterRules.OfType(SymbolType.Number)), 1, 7, "Ch1 ~ Ch7"), new Operand(Channel.Value) { Location = Location }).PopulateTo(ec);
            }

            // Each instrument operand must be a number from 0 to 127, a register or a hex value,
            // and must be 8 bits wide.
            ParameterRules.Apply(
                ParameterRules.Bitwidth(
                    ParameterRules.OfType(
                        ParameterRules.Or(ParameterRules.Range(ParameterRules.ExactOne(ParameterRules.OfType(SymbolType.Number)), 0, 127, "")),
                        SymbolType.Register, SymbolType.Hex),
                    8),
                instOps).PopulateTo(ec);

            // A literal must name an MDB instrument that plays the note. With a register
            // instrument, the MDB only has to hold at least one instrument.
            if (mdbSvc.HasMdb)
            {
                if (instIsNumber)
                {
                    // For literal 5, an MDB instrument with GmIndex 5 must exist and must support
                    // the note's pitch and octave.
                    int number = instOps.First(o => o.Type == SymbolType.Number).NumberValue;
                    var patch = mdbSvc.Md3 == null ? null : mdbSvc.Md3.Instruments.FirstOrDefault(o => o.GmIndex == number);
                    if (patch == null)
                    {
                        ec.Add(Location, QCodeErrorId.InstrumentNumberIsNotSpecifiedInMdb);
                    }
                    else if (pitch != -1 && octave != -1 && !patch.Supports(pitch, octave))
                    {
                        ec.Add(Location, QCodeErrorId.InvalidNoteSpecification, Note);
                    }
                }
                else if (!mdbSvc.HasInstrument())
                {
                    ec.Add(Location, QCodeErrorId.InstrumentNumberIsNotSpecifiedInMdb);
                }
            }

            // Velocity takes the same forms as the instrument, but its width rule is BitsMax
            // rather than Bitwidth.
            ParameterRules.Apply(
                ParameterRules.BitsMax(
                    ParameterRules.OfType(
                        ParameterRules.Or(ParameterRules.Range(ParameterRules.ExactOne(ParameterRules.OfType(SymbolType.Number)), 0, 127, "")),
                        SymbolType.Register, SymbolType.Hex),
                    8),
                velocityOps).PopulateTo(ec);
        }

        /// <summary>
        /// Relies on validate having passed, because a literal instrument missing from the MDB
        /// would make First throw here.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            var mdbSvc = provider.GetService<IMdbService>();
            var o = new List<INyasmExpression>();
            Func<Operand, IEnumerable<INyasmExpression>> toParam = (op) => OperandHelper.ToParameters(op, provider, true);

            // A literal instrument is passed as its place in the MDB.
            if (instIsNumber)
            {
                int number = instOps.First(i => i.Type == SymbolType.Number).NumberValue;
                o.Add(FirmwareApi.RamPageNoUsed);
                // The instrument's Order in the MDB is emitted, not its GmIndex, and it fills the
                // second of four slots.
                o.Add(new NyasmNumberExpression(mdbSvc.Md3.Instruments.First(i => i.GmIndex == number).Order, 0x10, 0x4));
                o.Add(FirmwareApi.RamPageNoUsed);
                o.Add(FirmwareApi.RamNoUsed);
            }
            else
            {
                foreach (var i in instOps)
                {
                    o.AddRange(toParam(i));
                }
                // Register operands are padded in pairs up to four slots. FBG is not in the list
                // yet, so the count measures instrument slots only.
                while (o.Count < 4)
                {
                    o.Add(FirmwareApi.RamPageNoUsed);
                    o.Add(FirmwareApi.RamNoUsed);
                }
            }

            // Firmware octaves start at zero, so octave 5 becomes 4.
            o.Add(new NyasmNumberExpression(octave - 1, 0x10, 0x4));
            o.Add(new NyasmNumberExpression(pitch, 0x10, 0x4));

            // Records where the velocity slots begin, so the padding below counts only velocity
            // entries.
            var velocityStart = o.Count;
            if (velocityIsNumber)
            {
                o.Add(FirmwareApi.RamPageNoUsed);
                o.Add(new NyasmNumberExpression(velocityOps.First(v => v.Type == SymbolType.Number).NumberValue, 0x10, 0x4));
                o.Add(FirmwareApi.RamPageNoUsed);
                o.Add(FirmwareApi.RamNoUsed);
            }
            else
            {
                foreach (var v in velocityOps)
                {
                    o.AddRange(toParam(v));
                }
                while (o.Count < velocityStart + 4)
                {
                    o.Add(FirmwareApi.RamPageNoUsed);
                    o.Add(FirmwareApi.RamNoUsed);
                }
            }

            // FBG goes in front only after all padding, because with it in place the slot counts
            // above would be off by one.
            o.Insert(0, FBG);

            // 0x8 stands in the channel slot when no channel is given, as in InstNoteOff.
            o.Add(new NyasmNumberExpression(Channel == null ? 0x8 : Channel.Value, 0x10, 0x4));

            return new NyasmCommand(FirmwareApi.InstNoteOn, o.ToArray());
        }
    }
}
