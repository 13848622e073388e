/*
 * Writes assembly for the NY5B, NY5C, NY5C2 and NY5C3 mask-ROM bodies through brg, choosing the
 * chip define from prog.Body.Id. The rest of the output is fixed: vector jumps at 0x00 and 0x10,
 * the config block, one origin at programStart and the NY5B include set. The MIDI table and
 * decoder are added only when a MIDI-play or single-note flag is set. The music and voice sections
 * are empty overrides, so no tone, ramp or voice data is written.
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
	internal class NY5C3RenderProcessor : NY5CJRenderProcessor
	{
		public NY5C3RenderProcessor(QCodeProgramOld prog, TextWriter output, IRenderBridge fmt, BuildEnvironmentOld context) : base(prog, output, fmt, context)
		{
		}

		protected override void renderSpecialDefinition()
		{
			// The chip define is written before any over-16 instrument define.
			bodyDefinition();

			if (prog.hasInstrumentOver16)
			{
				brg.OutputDirective("#define over_16inst");
				brg.OutputAlias("Inst16_tab", "0x" + prog.InstrumentCount.ToString("X"));
			}
		}

		/// <summary>
		/// Maps each listed mask-ROM id to one chip define; for example, NY5C30 writes "#define
		/// NY5C3". An id outside these cases writes no chip define at all.
		/// </summary>
		private void bodyDefinition()
		{
			switch (prog.Body.Id)
			{
				case MaskRomId.NY5B:
				case MaskRomId.NY5B41:
				case MaskRomId.NY5B42:
				case MaskRomId.NY5B14:
				case MaskRomId.NY5B01:
				case MaskRomId.NY5B04:
					brg.OutputDirective("#define NY5B");
					break;

				case MaskRomId.NY5C:
				case MaskRomId.NY5C77:
				case MaskRomId.NY5C71:
					brg.OutputDirective("#define NY5C");
					break;

				case MaskRomId.NY5C2:
				case MaskRomId.NY5C2A:
					brg.OutputDirective("#define NY5C2");
					break;

				case MaskRomId.NY5C3:
				case MaskRomId.NY5C30:
					brg.OutputDirective("#define NY5C3");
					break;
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

			// The origin is 0xC00 when voice files or an MDB file exist, otherwise 0x400.
			if (prog.VoiceFiles.Count > 0 || prog.MdbFile != null)
			{
				programStart = 0xC00;
			}
			else
			{
				programStart = 0x400;
			}

			bool enableProgStart = false;
			// The same twelve flags guard _MIDI_DECODER.asm below, so the table and decoder are
			// always emitted as a pair.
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
