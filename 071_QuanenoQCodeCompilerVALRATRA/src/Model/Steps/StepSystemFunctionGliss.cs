/*
 * Compiles a Gliss system function into one M_QCI_Gliss command carrying octave, pitch, semitone
 * offset and duration. collectInformation sets the GLISS configuration, converts the Note text
 * into pitch and octave, and resolves the two operands. validate requires an MDB, a converted
 * note, a semitone count in −12..12 and a time in 100..2000. codegen emits those values directly,
 * so it needs both operands to be non-null.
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
    class StepSystemFunctionGliss : StepSystemFunction
    {
        /// <summary>
        /// Both stay -1 unless convertNote sets them, and validate treats -1 in either one as an
        /// invalid note.
        /// </summary>
        private int pitch = -1;
        private int octave = -1;

        public string Note { get; set; }

        public Operand Semitone { get; set; }

        public Operand TimeInMs { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            var pcMgr = provider.GetService<IProgramConfig>();
            var opSvc = provider.GetService<IOperandService>();

            pcMgr.Set(ConfigId.GLISS);

            Utility.convertNote(Note, out pitch, out octave);

            if (Semitone != null)
            {
                opSvc.findOperand(Semitone);
            }

            if (TimeInMs != null)
            {
                opSvc.findOperand(TimeInMs);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var mdbSvc = provider.GetService<IMdbService>();

            if (!mdbSvc.HasMdb)
            {
                ec.Add(this.Location, QCodeErrorId.CommandRequiresMdbmini3SettingInconfigF, "Gliss");
            }

            if (pitch == -1 || octave == -1)
            {
                ec.Add(this.Location, QCodeErrorId.InvalidNoteSpecification, this.Note);
            }

            // Semitone and TimeInMs must each be exactly one Number. The final string argument is
            // the range text shown in the error.
            ParameterRules.Apply(ParameterRules.Range(ParameterRules.ExactOne(ParameterRules.OfType(SymbolType.Number)), -12, 12, "-12 ~ +12"), this.Semitone).PopulateTo(ec);
            ParameterRules.Apply(ParameterRules.Range(ParameterRules.ExactOne(ParameterRules.OfType(SymbolType.Number)), 100, 2000, "100ms ~ 2s"), this.TimeInMs).PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The octave is sent as octave - 1, so a note in octave 4 is emitted as 3. Pitch,
            // semitone and time are passed through unchanged.
            return new NyasmCommand
            (
                "M_QCI_Gliss",
                new NyasmNumberExpression(octave - 1, 0x10, 0x4),
                new NyasmNumberExpression(pitch, 0x10, 0x4),
                new NyasmNumberExpression(this.Semitone.NumberValue, 0x10, 0x4),
                new NyasmNumberExpression(this.TimeInMs.NumberValue, 0x10, 0x4)
            );
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get { return new PathType[] { PathType.FG, PathType.BG1, PathType.BG2, PathType.PPP, PathType.PPX, PathType.Track }; }
        }
    }
}
