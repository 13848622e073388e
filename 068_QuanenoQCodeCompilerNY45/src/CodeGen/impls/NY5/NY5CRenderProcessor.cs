/*
 * Renders the NY5C program header: a reset jump at 0x00, an interrupt jump at 0x10, the config
 * block, and then a library region. That region starts at 0xC00 when voice files or an MDB file
 * exist, and at 0x400 otherwise. When the program uses any MIDI play or single-note feature, the
 * MIDI table is placed at the start of that region and the MIDI decoder follows the library
 * includes. Music and voice file rendering are turned off by empty overrides.
 */
using System;
using Quaneno.QCode.Compiler.NY45.Model;
using System.IO;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.impls.NY5
{
    /// <summary>
    /// 表示 NY5C 渲染用的渲染助手
    /// </summary>
    class NY5CRenderProcessor : NY5CJRenderProcessor
    {
        public NY5CRenderProcessor(QCodeProgramOld prog, TextWriter output, IRenderBridge fmt, BuildEnvironmentOld context)
            : base(prog, output, fmt, context)
        {
        }

        protected override void renderSpecialDefinition()
        {
            this.brg.OutputDirective("#define NY5C");

            if (Quaneno.Core.OscMode.Rc.Equals(this.prog.Option.GetValue(OptionId.OscMode)))
            {
                this.brg.OutputAlias("OSC", "b'1000'", "OSC pin assign to");
            }

            // With more than 16 instruments, the count is written in hex. For example, 20
            // instruments give "0x14".
            if (prog.hasInstrumentOver16)
            {
                this.brg.OutputDirective("#define over_16inst");
                this.brg.OutputAlias("Inst16_tab", "0x" + prog.InstrumentCount.ToString("X"));
            }
        }

        public override void RenderBody()
        {
            this.brg.OutputDirective("org 0x00");
            this.brg.OutputCommand(AsmCommandNY45.JMP, "@@START");
            this.brg.OutputBlankLine();

            this.brg.OutputDirective("org 0x10");
            this.brg.OutputCommand(AsmCommandNY45.JMP, "@@INTERRUPT_SERVICE");
            this.brg.OutputBlankLine();

            this.renderConfigBlock();

            int orgAddress;
            // 3072 is 0xC00 and 1024 is 0x400. The higher start is chosen whenever voice files or
            // an MDB file are present.
            if (this.prog.VoiceFiles.Count > 0 || this.prog.MdbFile != null)
            {
                orgAddress = 3072;
            }
            else
            {
                orgAddress = 1024;
            }

            bool orgEmitted = false;

            // Twelve flags select the MIDI path: the M, MR, MS and single-note forms, each for the
            // foreground and both background channels.
            if (prog.hasFgPlayM || prog.hasBg1PlayM || prog.hasBg2PlayM || prog.hasFgPlayMR || prog.hasBg1PlayMR || prog.hasBg2PlayMR || prog.hasFgPlayMS || prog.hasBg1PlayMS || prog.hasBg2PlayMS
                || prog.hasFgSingleNote || prog.hasBg1SingleNote || prog.hasBg2SingleNote)
            {
                this.brg.OutputDirective("org 0x" + orgAddress.ToString("X"));
                this.brg.IncludeFile("_MidiTable.asm");
                this.brg.OutputBlankLine();
                orgEmitted = true;
            }

            // Ensures the org directive is emitted exactly once, so the library includes land at
            // the chosen address whether or not the MIDI table was placed first.
            if (!orgEmitted)
            {
                this.brg.OutputDirective("org 0x" + orgAddress.ToString("X"));
            }

            this.brg.IncludeFile("_NY5B_RAM.h");
            this.brg.IncludeFile("_NY5B_COMMAND.m");
            this.brg.IncludeFile("_NY5B_FUNCTION.m");
            this.brg.IncludeFile("_NY5B.asm");
            this.brg.OutputBlankLine();



            // Tests the same twelve flags as the MIDI table check above, in a different order, so
            // the decoder is included exactly when the table is.
            if (prog.hasFgPlayM || prog.hasBg1PlayM || prog.hasBg2PlayM || prog.hasFgPlayMS || prog.hasBg1PlayMS || prog.hasBg2PlayMS || prog.hasFgPlayMR || prog.hasBg1PlayMR || prog.hasBg2PlayMR
                || prog.hasFgSingleNote || prog.hasBg1SingleNote || prog.hasBg2SingleNote)
            {
                this.brg.IncludeFile("_MIDI_DECODER.asm");
                this.brg.OutputBlankLine();
            }
        }

        /// <summary>
        /// Empty on purpose: no music file section is emitted from here.
        /// </summary>
        protected override void renderMusicFiles()
        {
        }

        /// <summary>
        /// Empty on purpose: no voice file section is emitted from here.
        /// </summary>
        protected override void renderVoiceFiles()
        {
        }
    }
}
