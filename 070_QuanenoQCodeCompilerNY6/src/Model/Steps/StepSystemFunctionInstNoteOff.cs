/*
 * Compiles a melody note-off step into M_QCI_InstNoteOff, addressed either by a note string or by
 * a channel operand. collectInformation parses a non-empty Note into pitch and octave and sets the
 * path's single-note config flag. validate checks the database and then either the parsed note
 * (when there is no Channel) or the channel rule. codegen picks between the two argument layouts
 * on the same Channel null test, so Channel takes precedence over Note when both are set.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Util;

using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{ 
	/// <summary>
	/// スブ処理＞メロディ音色ノートオフ
	/// </summary>
	class StepSystemFunctionInstNoteOff : StepSystemFunction
	{
        /// <summary>
        /// -1 marks "not parsed"; both fields stay -1 when Note is empty, which validate reports as
        /// E246 in note form.
        /// </summary>
        private int pitch = -1;

        private int octave = -1;

        private string note = string.Empty;

        public StepSystemFunctionInstNoteOff()
        {
        }
        protected override IEnumerable<Quaneno.QCode.Compiler.PathType> ForbiddenInPaths
        {
            get
            {
                return new Quaneno.QCode.Compiler.PathType[]{
                    Quaneno.QCode.Compiler.PathType.WHEN_LANGUAGE_ENGLISH,
                    Quaneno.QCode.Compiler.PathType.WHEN_LANGUAGE_FRENCH,
                    Quaneno.QCode.Compiler.PathType.WHEN_LANGUAGE_GERMAN,
                    Quaneno.QCode.Compiler.PathType.WHEN_LANGUAGE_ITALIAN,
                    Quaneno.QCode.Compiler.PathType.WHEN_LANGUAGE_JAPANESE,
                    Quaneno.QCode.Compiler.PathType.WHEN_LANGUAGE_KOREAN,
                    Quaneno.QCode.Compiler.PathType.WHEN_LANGUAGE_SPANISH
                };
            }
        }

		/// <summary>
		/// ノートに使う文字列
		/// </summary>
		public string Note { get { return note; } set { note = value; } }

        /// <summary>
        /// チャンネルに対応したオペランド
        /// </summary>
        public Operand Channel { get; set; }

        #region IStep メンバ

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfigService pc = provider.GetService<IProgramConfigService>();
            // An empty note skips parsing, which suits the channel form where Note may be unused.
            if (!string.IsNullOrEmpty(note))
            {
                Utility.convertNote(note, out pitch, out octave);
            }
            // else-if chain: only the first matching path flag is set.
            if (IsFg)
            {
                pc.Set(ConfigId.FG_SINGLE_NOTE);
            }
            else if (IsBg1)
            {
                pc.Set(ConfigId.BG1_SINGLE_NOTE);
            }
            else if (IsBg2)
            {
                pc.Set(ConfigId.BG2_SINGLE_NOTE);
            }
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IMelodyDatabaseService mdb = provider.GetService<IMelodyDatabaseService>();

            if (!mdb.Exists())
            {
                ec.Add(Location, QCodeErrorId.E446, "InstNoteOff");
            }

            if (this.Channel == null)
            {
                // Without a channel, a failed or skipped parse is reported with the raw note text.
                if (pitch == -1 || octave == -1)
                {
                    ec.Add(Location, QCodeErrorId.E246, note);
                }
                else if (octave < 1 || octave > 8)
                {
                    ec.Add(Location, QCodeErrorId.E246, note);
                }
            }
            else
            {
                var spec = ParameterRules.IsChannel(Info.SupportedMelodyChannels, Info.MelodyChannelsText_NumberOnly);
                ParameterRules.Apply(spec, new Operand[] { this.Channel }).PopulateTo(ec);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            if (this.Channel == null)
            {
                // Note form: FBG, zero-based octave, pitch, and 8 in the slot where the channel
                // form puts the channel number.
                return new NyasmCommand("M_QCI_InstNoteOff",
                    FBG, (octave - 1).AsExpression(), pitch.AsExpression(), 8.AsExpression());
            }
            else
            {
                // Channel form: pitch and octave slots are zero and the channel's literal
                // NumberValue goes last.
                return new NyasmCommand("M_QCI_InstNoteOff",
                    FBG, 0.AsExpression(), 0.AsExpression(), Channel.NumberValue.AsExpression());
            }
        }

        #endregion
    }
}
