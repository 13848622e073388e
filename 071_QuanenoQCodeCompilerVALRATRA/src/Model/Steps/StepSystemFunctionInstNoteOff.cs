/*
 * Compiles an InstNoteOff system function into one M_QCI_InstNoteOff command that turns off either
 * a specific note or a whole channel. collectInformation converts the Note text, when present,
 * into pitch and octave, and marks the single-note configuration for the Fg, Bg1 or Bg2 path.
 * validate requires an MDB and then takes one of two branches: it checks the note when Channel is
 * null, or the channel range 1–7 otherwise. codegen follows the same split on Channel.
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
    class StepSystemFunctionInstNoteOff : StepSystemFunction
    {
        /// <summary>
        /// Both stay -1 when no note is converted, and validate reports that case as an invalid
        /// note.
        /// </summary>
        private int pitch = -1;
        private int octave = -1;

        public string Note
        {
            get
            {
                return note;
            }
            set
            {
                note = value;
            }
        }

        public Operand Channel
        {
            get;
            set;
        }

        private string note = string.Empty;

        public override void collectInformation(IServiceProvider provider)
        {
            var pcMgr = provider.GetService<IProgramConfig>();

            // Without a note, conversion is skipped and pitch and octave keep their -1 defaults.
            if (!string.IsNullOrEmpty(note))
            {
                Utility.convertNote(note, out pitch, out octave);
            }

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
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var mdbSvc = provider.GetService<IMdbService>();

            if (!mdbSvc.HasMdb)
            {
                ec.Add(this.Location, QCodeErrorId.CommandRequiresMdbmini3SettingInconfigF, "InstNoteOff");
            }

            if (this.Channel == null)
            {
                if (pitch == -1 || octave == -1)
                {
                    ec.Add(this.Location, QCodeErrorId.InvalidNoteSpecification, note);
                }
                else
                {
                    // A converted note is still rejected when its octave falls outside 1–8; for
                    // example, octave 9 is reported.
                    if (octave < 1 || octave > 8)
                    {
                        ec.Add(this.Location, QCodeErrorId.InvalidNoteSpecification, note);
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
                        ), 1, 7, "Ch1 ~ Ch7"
                    ), this.Channel
                ).PopulateTo(ec);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            if (this.Channel == null)
            {
                // Note mode sends octave - 1, the pitch, and channel 0x8; for example, a note in
                // octave 1 is sent with octave 0.
                return new NyasmCommand
                (
                    "M_QCI_InstNoteOff",
                    FBG,
                    new NyasmNumberExpression(octave - 1, 0x10, 0x4),
                    new NyasmNumberExpression(pitch, 0x10, 0x4),
                    new NyasmNumberExpression(0x8, 0x10, 0x4)
                );
            }
            else
            {
                // Channel mode sends zeros for octave and pitch, followed by the channel number
                // that validate limited to 1–7.
                return new NyasmCommand
                (
                    "M_QCI_InstNoteOff",
                    FBG,
                    new NyasmNumberExpression(0, 0x10, 0x4),
                    new NyasmNumberExpression(0, 0x10, 0x4),
                    new NyasmNumberExpression(this.Channel.NumberValue, 0x10, 0x4)
                );
            }
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] { PathType.FG, PathType.BG1, PathType.BG2, PathType.PPP, PathType.PPX, PathType.Track };

            }
        }
    }
}
