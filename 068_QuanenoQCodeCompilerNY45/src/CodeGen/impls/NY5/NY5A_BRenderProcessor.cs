/*
 * Writes the NY5AB assembly skeleton through brg: chip defines, reset and interrupt vectors, the
 * config block, one program origin and the NY5B include files. The MIDI table and decoder are
 * added only when a MIDI-play or single-note flag is set. The music and voice sections are
 * overridden with empty bodies, so this class writes no tone, ramp or voice data.
 */
using System;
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
	internal class NY5A_BRenderProcessor : NY5CJRenderProcessor
	{
		public NY5A_BRenderProcessor(QCodeProgramOld prog, TextWriter output, IRenderBridge fmt, BuildEnvironmentOld context) : base(prog, output, fmt, context)
		{
		}

		/// <summary>
		/// OSC is aliased only under the External OscMode option. With more than sixteen
		/// instruments flagged, over_16inst is defined and Inst16_tab holds InstrumentCount in hex;
		/// for example, 20 becomes "0x14".
		/// </summary>
		protected override void renderSpecialDefinition()
		{
			brg.OutputDirective("#define NY5AB");
			if (OscMode.External.Equals(prog.Option.GetValue(OptionId.OscMode)))
			{
				brg.OutputAlias("OSC", "b'0100'", "OSC pin assign to");
			}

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

			// Voice files or an MDB file move the origin from 0x400 to 0xC00.
			if (prog.VoiceFiles.Count > 0 || prog.MdbFile != null)
			{
				programStart = 0xC00;
			}
			else
			{
				programStart = 0x400;
			}

			bool enableProgStart = false;
			// The same twelve flags guard the decoder below, so the MIDI table and decoder always
			// appear together.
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

		/// <summary>
		/// Left empty, so nothing from prog.ToneFiles reaches the output for this chip.
		/// </summary>
		protected override void renderMusicFiles()
		{
		}

		protected override void renderVoiceFiles()
		{
		}

	}

}
