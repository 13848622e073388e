/*
 * Writes the NY5C2 assembly skeleton through brg: the NY5C2 define, vector jumps at 0x00 and 0x10,
 * the config block, one origin at programStart and the NY5B include set. The MIDI table and
 * decoder are added when a MIDI-play or single-note flag is set. No OSC alias is written for this
 * chip, and the music and voice sections are empty overrides.
 */
using System.IO;

using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.NY45.CodeGen;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.impls.NY5
{
	internal class NY5C2RenderProcessor : NY5CJRenderProcessor
	{
		public NY5C2RenderProcessor(QCodeProgramOld prog, TextWriter output, IRenderBridge fmt, BuildEnvironmentOld context) : base(prog, output, fmt, context)
		{
		}

		protected override void renderSpecialDefinition()
		{
			brg.OutputDirective("#define NY5C2");
			// With more than sixteen instruments flagged, Inst16_tab carries InstrumentCount in
			// hex, e.g. 17 gives "0x11".
			if (prog.hasInstrumentOver16)
			{
				brg.OutputDirective("#define over_16inst");
				brg.OutputAlias("Inst16_tab", "0x" + prog.InstrumentCount.ToString("X"));
			}
		}

		public override void RenderBody()
		{
			brg.OutputDirective("org 0x00");
			brg.OutputCommand(AsmCommandNY45.JMP, "@@START");
			brg.OutputBlankLine();

			brg.OutputDirective("org 0x10");
			brg.OutputCommand(AsmCommandNY45.JMP, "@@INTERRUPT_SERVICE");
			brg.OutputBlankLine();

			renderConfigBlock();

			int programStart;

			// Voice files or an MDB file raise the origin from 0x400 to 0xC00.
			if (prog.VoiceFiles.Count > 0 || prog.MdbFile != null)
			{
				programStart = 0xC00;
			}
			else
			{
				programStart = 0x400;
			}

			bool enableProgStart = false;
			// These twelve flags also guard the decoder below, so the table and decoder appear
			// together or not at all.
			if (prog.hasFgPlayM || prog.hasBg1PlayM || prog.hasBg2PlayM ||
				prog.hasFgPlayMR || prog.hasBg1PlayMR || prog.hasBg2PlayMR ||
				prog.hasFgPlayMS || prog.hasBg1PlayMS || prog.hasBg2PlayMS ||
				prog.hasFgSingleNote || prog.hasBg1SingleNote || prog.hasBg2SingleNote)
			{
				brg.OutputDirective("org 0x" + programStart.ToString("X"));
				brg.IncludeFile("_MidiTable.asm");
				brg.OutputBlankLine();
				enableProgStart = true;
			}

			if (!enableProgStart)
			{
				brg.OutputDirective("org 0x" + programStart.ToString("X"));
			}

			brg.IncludeFile("_NY5B_RAM.h");
			brg.IncludeFile("_NY5B_COMMAND.m");
			brg.IncludeFile("_NY5B_FUNCTION.m");
			brg.IncludeFile("_NY5B.asm");

			brg.OutputBlankLine();

			if (prog.hasFgPlayM || prog.hasBg1PlayM || prog.hasBg2PlayM ||
				prog.hasFgPlayMS || prog.hasBg1PlayMS || prog.hasBg2PlayMS ||
				prog.hasFgPlayMR || prog.hasBg1PlayMR || prog.hasBg2PlayMR ||
				prog.hasFgSingleNote || prog.hasBg1SingleNote || prog.hasBg2SingleNote)
			{
				brg.IncludeFile("_MIDI_DECODER.asm");
				brg.OutputBlankLine();
			}
		}

		protected override void renderMusicFiles()
		{
		}

		protected override void renderVoiceFiles()
		{
		}

	}
}
