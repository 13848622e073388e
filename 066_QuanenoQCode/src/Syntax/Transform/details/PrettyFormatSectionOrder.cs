/*
 * Moves every recorded section to the start of the file in a fixed order. Each Enter handler
 * stores the context of its section kind as the walk reaches it. When the file is exited, ExitFile
 * removes each stored section from its place, together with the hidden tokens right after it.
 * ExitFile then inserts their text, one section after another, before the file's first token.
 * Kinds that never occurred stay null and are skipped.
 */
using System.Text;

using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;

namespace Quaneno.QCode.Syntax.Transform.details {
    class PrettyFormatSectionOrder : SyntaxTransformRule {
        /// <summary>
        /// The fields run one per section kind. Each holds the most recently entered section of
        /// that kind, so if a kind occurs more than once, only the last one entered is moved.
        /// </summary>
        QCodeParser.Action_file_sectionContext actionfile;
        QCodeParser.Action_mark_sectionContext actionmark;
        QCodeParser.Asm_sectionContext asm;
        QCodeParser.Background1_sectionContext background1;
        QCodeParser.Background2_sectionContext background2;
        QCodeParser.Background3_sectionContext background3;
        QCodeParser.C_code_sectionContext ccode;
        QCodeParser.Input_state_sectionContext inputstate;
        QCodeParser.Io_sectionContext io;
        QCodeParser.Ir_receive_sectionContext irreceive;
        QCodeParser.Macro_sectionContext macro;
        QCodeParser.Mdb_sectionContext melodydatabase;
        QCodeParser.Melody_mark_sectionContext melodymark;
        QCodeParser.Noteon_sectionContext noteon;
        QCodeParser.Option_sectionContext option;
        QCodeParser.Output_state_sectionContext outputstate;
        QCodeParser.Path_sectionContext path;
        QCodeParser.Qfid_sectionContext qfid;
        QCodeParser.Qio_custom_sectionContext qio;
        QCodeParser.Record_sectionContext record;
        QCodeParser.Sentence_sectionContext sentence;
        QCodeParser.Spi_flash_sectionContext spiflash;
        QCodeParser.Subroutine_sectionContext subroutine;
        QCodeParser.Symbol_sectionContext symbol;
        QCodeParser.Table_sectionContext table;
        QCodeParser.Variable_sectionContext variable;
        QCodeParser.Voice_file_sectionContext voicefile;
        QCodeParser.Vr_sectionContext vr;
        QCodeParser.Wave_mark_sectionContext wavemark;

        /// <summary>
        /// Each Enter handler only records its context. All rewriting waits for ExitFile, when
        /// every section has been seen.
        /// </summary>
        public override void EnterAction_file_section([NotNull] QCodeParser.Action_file_sectionContext context) {
            this.actionfile = context;
        }

        public override void EnterAction_mark_section([NotNull] QCodeParser.Action_mark_sectionContext context) {
            this.actionmark = context;
        }

        public override void EnterAsm_section([NotNull] QCodeParser.Asm_sectionContext context) {
            this.asm = context;
        }

        public override void EnterBackground1_section([NotNull] QCodeParser.Background1_sectionContext context) {
            this.background1 = context;
        }

        public override void EnterBackground2_section([NotNull] QCodeParser.Background2_sectionContext context) {
            this.background2 = context;
        }

        public override void EnterBackground3_section([NotNull] QCodeParser.Background3_sectionContext context) {
            this.background3 = context;
        }

        public override void EnterC_code_section([NotNull] QCodeParser.C_code_sectionContext context) {
            this.ccode = context;
        }

        public override void EnterInput_state_section([NotNull] QCodeParser.Input_state_sectionContext context) {
            this.inputstate = context;
        }

        public override void EnterIo_section([NotNull] QCodeParser.Io_sectionContext context) {
            this.io = context;
        }

        public override void EnterIr_receive_section([NotNull] QCodeParser.Ir_receive_sectionContext context) {
            this.irreceive = context;
        }

        public override void EnterMacro_section([NotNull] QCodeParser.Macro_sectionContext context) {
            this.macro = context;
        }

        public override void EnterMdb_section([NotNull] QCodeParser.Mdb_sectionContext context) {
            this.melodydatabase = context;
        }

        public override void EnterMelody_mark_section([NotNull] QCodeParser.Melody_mark_sectionContext context) {
            this.melodymark = context;
        }

        public override void EnterNoteon_section([NotNull] QCodeParser.Noteon_sectionContext context) {
            this.noteon = context;
        }

        public override void EnterOption_section([NotNull] QCodeParser.Option_sectionContext context) {
            this.option = context;
        }

        public override void EnterOutput_state_section([NotNull] QCodeParser.Output_state_sectionContext context) {
            this.outputstate = context;
        }

        public override void EnterPath_section([NotNull] QCodeParser.Path_sectionContext context) {
            this.path = context;
        }

        public override void EnterQfid_section([NotNull] QCodeParser.Qfid_sectionContext context) {
            this.qfid = context;
        }

        public override void EnterQio_custom_section([NotNull] QCodeParser.Qio_custom_sectionContext context) {
            this.qio = context;
        }

        public override void EnterRecord_section([NotNull] QCodeParser.Record_sectionContext context) {
            this.record = context;
        }

        public override void EnterSentence_section([NotNull] QCodeParser.Sentence_sectionContext context) {
            this.sentence = context;
        }

        public override void EnterSpi_flash_section([NotNull] QCodeParser.Spi_flash_sectionContext context) {
            this.spiflash = context;
        }

        public override void EnterSubroutine_section([NotNull] QCodeParser.Subroutine_sectionContext context) {
            this.subroutine = context;
        }

        public override void EnterSymbol_section([NotNull] QCodeParser.Symbol_sectionContext context) {
            this.symbol = context;
        }

        public override void EnterTable_section([NotNull] QCodeParser.Table_sectionContext context) {
            this.table = context;
        }

        public override void EnterVariable_section([NotNull] QCodeParser.Variable_sectionContext context) {
            this.variable = context;
        }

        public override void EnterVoice_file_section([NotNull] QCodeParser.Voice_file_sectionContext context) {
            this.voicefile = context;
        }

        public override void EnterVr_section([NotNull] QCodeParser.Vr_sectionContext context) {
            this.vr = context;
        }

        public override void EnterWave_mark_section([NotNull] QCodeParser.Wave_mark_sectionContext context) {
            this.wavemark = context;
        }

        /// <summary>
        /// The order of the calls below is the order the sections take in the output, so reordering
        /// sections means reordering these lines.
        /// </summary>
        public override void ExitFile([NotNull] QCodeParser.FileContext context) {
            var sb = new StringBuilder();
            ExtractTextAndDelete(sb, option);
            ExtractTextAndDelete(sb, voicefile);
            ExtractTextAndDelete(sb, actionfile);
            ExtractTextAndDelete(sb, melodydatabase);
            ExtractTextAndDelete(sb, spiflash);
            ExtractTextAndDelete(sb, record);
            ExtractTextAndDelete(sb, qfid);
            ExtractTextAndDelete(sb, io);
            ExtractTextAndDelete(sb, inputstate);
            ExtractTextAndDelete(sb, outputstate);
            ExtractTextAndDelete(sb, vr);
            ExtractTextAndDelete(sb, wavemark);
            ExtractTextAndDelete(sb, melodymark);
            ExtractTextAndDelete(sb, noteon);
            ExtractTextAndDelete(sb, actionmark);
            ExtractTextAndDelete(sb, irreceive);
            ExtractTextAndDelete(sb, symbol);
            ExtractTextAndDelete(sb, variable);
            ExtractTextAndDelete(sb, table);
            ExtractTextAndDelete(sb, qio);
            ExtractTextAndDelete(sb, asm);
            ExtractTextAndDelete(sb, ccode);
            ExtractTextAndDelete(sb, macro);
            ExtractTextAndDelete(sb, sentence);
            ExtractTextAndDelete(sb, subroutine);
            ExtractTextAndDelete(sb, path);
            ExtractTextAndDelete(sb, background1);
            ExtractTextAndDelete(sb, background2);
            ExtractTextAndDelete(sb, background3);

            // All collected text goes in as one insertion before the file's first token. The
            // deletions made above remove the sections from their old positions.
            Rewriter.InsertBefore(context.Start, sb.ToString());
        }

        /// <summary>
        /// Does nothing for a null context, so a missing section adds neither text nor a line
        /// break.
        /// </summary>
        void ExtractTextAndDelete(StringBuilder sb, ParserRuleContext context) {
            if (context != null) {
                var txStart = context.Start;
                var txStop = context.Stop;

                // fetch any hidden channel tokens following (like right comments)
                // tie them into the output first
                var hidden = Tokens.GetHiddenTokensToRight(txStop.TokenIndex);
                if (hidden != null && hidden.Count > 0) {
                    txStop = hidden[hidden.Count - 1];
                }

                // The same extended span is deleted and copied, so a trailing comment leaves the
                // old position and moves with its section.
                Rewriter.Delete(txStart, txStop);
                // AppendLine puts a line break after each section, so consecutive moved sections
                // never run together.
                sb.AppendLine(Tokens.GetText(txStart, txStop));
            }
        }
    }
}
