/*
 * Writes the NY5A assembly listing through the render bridge brg. The output covers chip defines
 * and aliases, reset and interrupt vectors, a program origin and fixed include files. It also
 * covers data blocks for envelopes, instruments, tone files, ramp tables, voice files and ASM
 * snippets with no references. Every choice reads flags and file collections on prog, and each
 * line goes to brg in call order, so the order of calls inside a method is the order of lines in
 * the output. Envelope and instrument tables use sixteen fixed slots, and a slot without its own
 * file gets a label on a neighbouring file's data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
	/// <summary>
	/// Inherits prog, brg and context from NY5RenderProcessor and overrides its chip-specific
	/// sections for NY5A.
	/// </summary>
	internal class NY5ARenderProcessor : NY5RenderProcessor
	{
		public NY5ARenderProcessor(QCodeProgramOld prog, TextWriter output, IRenderBridge brg, BuildEnvironmentOld context) : base(prog, output, brg, context)
		{
		}

		/// <summary>
		/// The OSC alias is written only when the OscMode option equals External. NY5A_VMEN is
		/// written only for the NY2 chip group with at least one instrument file.
		/// </summary>
		protected override void renderSpecialDefinition()
		{
			brg.OutputDirective("#define NY5A");

			if (OscMode.External.Equals(prog.Option.GetValue(OptionId.OscMode)))
			{
				brg.OutputAlias("OSC", "b'1000'", "OSC pin assign to");
			}

			if (prog.Option.ChipGroup == ChipGroup.NY2 && prog.InstrumentFiles.Count > 0)
			{
				brg.OutputDirective("#define NY5A_VMEN");
			}


			// The FG, BG1 and BG2 defines and the channel alias appear only inside this block. A
			// ToneOutS flag set without any ToneOutput flag therefore writes nothing.
			if (prog.hasFgToneOutput || prog.hasBg1ToneOutput || prog.hasBg2ToneOutput)
			{
				brg.OutputDirective("#define ToneOut_Function");
				if (prog.hasFgToneOutput)
				{
					brg.OutputDirective("#define FG_ToneOut_Function");
				}
				if (prog.hasFgToneSOutput)
				{
					brg.OutputDirective("#define FG_ToneOutS_Function");
				}
				if (prog.hasBg1ToneOutput)
				{
					brg.OutputDirective("#define BG1_ToneOut_Function");
				}
				if (prog.hasBg1ToneSOutput)
				{
					brg.OutputDirective("#define BG1_ToneOutS_Function");
				}
				if (prog.hasBg2ToneOutput)
				{
					brg.OutputDirective("#define BG2_ToneOut_Function");
				}
				if (prog.hasBg2ToneSOutput)
				{
					brg.OutputDirective("#define BG2_ToneOutS_Function");
				}

				// Bit 0 marks channel 0 and bit 1 marks channel 1. Both flags give 0b11, written
				// as "3", and only channel 1 gives "2". With neither flag the alias is still
				// written, as "0".
				int channel = 0;
				if (prog.hasCh0ToneOutput)
				{
					channel = channel | 0b01;
				}
				if (prog.hasCh1ToneOutput)
				{
					channel = channel | 0b10;
				}

				brg.OutputAlias("Tone_Output_Channel", channel.ToString());
			}
		}

		/// <summary>
		/// The vector jumps at 0x00 and 0x10 come first, then the config block. After that comes
		/// exactly one origin directive at programStart, ahead of the NY5A include files.
		/// </summary>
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

			// Any voice or instrument file moves the program origin from 0x400 to 0xC00.
			if (prog.VoiceFiles.Count > 0 || prog.InstrumentFiles.Count > 0)
			{
				programStart = 0xC00;
			}
			else
			{
				programStart = 0x400;
			}

			bool enableProgStart = false;
			// With any tone-play or single-note flag, _ToneTable.asm sits right at programStart.
			// Otherwise the branch below emits the same origin without the table.
			if (prog.hasFgPlayT || prog.hasBg1PlayT || prog.hasBg2PlayT ||
				prog.hasFgPlayTR || prog.hasBg1PlayTR || prog.hasBg2PlayTR ||
				prog.hasFgPlayTS || prog.hasBg1PlayTS || prog.hasBg2PlayTS ||
				prog.hasFgSingleNote || prog.hasBg1SingleNote || prog.hasBg2SingleNote)
			{
				brg.OutputDirective("org 0x" + programStart.ToString("X"));
				brg.IncludeFile("_ToneTable.asm");
				brg.OutputBlankLine();
				enableProgStart = true;
			}

			if (!enableProgStart)
			{
				brg.OutputDirective("org 0x" + programStart.ToString("X"));
			}

			brg.IncludeFile("_NY5A_RAM.h");
			brg.IncludeFile("_NY5A_COMMAND.m");
			brg.IncludeFile("_NY5A_FUNCTION.m");
			brg.IncludeFile("_NY5A.asm");

			brg.OutputBlankLine();

			// These are the same twelve flags as above in a different order, so the tone decoder
			// is included exactly when the tone table is.
			if (prog.hasFgPlayT || prog.hasBg1PlayT || prog.hasBg2PlayT ||
				prog.hasFgPlayTS || prog.hasBg1PlayTS || prog.hasBg2PlayTS ||
				prog.hasFgPlayTR || prog.hasBg1PlayTR || prog.hasBg2PlayTR ||
				prog.hasFgSingleNote || prog.hasBg1SingleNote || prog.hasBg2SingleNote)
			{
				brg.IncludeFile("_Tone_DECODER.asm");
				brg.OutputBlankLine();
			}

		}

		/// <summary>
		/// The envelope and instrument tables are written under the same twelve tone flags. Each
		/// tone file then gets a label from its key followed by its data, in dictionary order, and
		/// a blank line follows even with no tone files.
		/// </summary>
		protected override void renderMusicFiles()
		{
			if (prog.hasFgPlayT || prog.hasBg1PlayT || prog.hasBg2PlayT ||
				prog.hasFgPlayTR || prog.hasBg1PlayTR || prog.hasBg2PlayTR ||
				prog.hasFgPlayTS || prog.hasBg1PlayTS || prog.hasBg2PlayTS ||
				prog.hasFgSingleNote || prog.hasBg1SingleNote || prog.hasBg2SingleNote)
			{
				renderEnvelopeTable();
				renderInstrumentTable();
			}

			foreach (var pair in prog.ToneFiles)
			{
				QCodeToneFile file = pair.Value;
				brg.OutputLabel(RenderFormat.FormatToneLabel(pair.Key));
				brg.IncludeData(file.InternalFileName);
			}
			brg.OutputBlankLine();
		}

		protected override void renderVoiceFiles()
		{

			// Ramp data is written only for NySeries or Same voice output combined with some
			// voice, tone, ramp or tone-output use. useOldV5x picks the older data files.
			if ((prog.Option.VoiceOutput == VoiceOutput.NySeries || prog.Option.VoiceOutput == VoiceOutput.Same) &&
				(prog.VoiceFiles.Count > 0 || prog.ToneFiles.Count > 0 || prog.hasRampDn || prog.hasRampUp || prog.hasFgToneOutput || prog.hasBg1ToneOutput || prog.hasBg2ToneOutput))
			{
				brg.OutputDirective("orgalign $,0x7");
				brg.OutputLabel(RenderFormat.RAMPUP_LABEL);
				if (prog.useOldV5x)
				{
					brg.IncludeData("_RampUp.v5x");
				}
				else
				{
					brg.IncludeData("_RampUp_New.v5x");
				}

				brg.OutputDirective("orgalign $,0x7");
				brg.OutputLabel(RenderFormat.RAMPDOWN_LABEL);
				if (prog.useOldV5x)
				{
					brg.IncludeData("_RampDn.v5x");
				}
				else
				{
					brg.IncludeData("_RampDn_New.v5x");
				}
				brg.OutputBlankLine();
			}
			else
			{
				// Both labels are still defined, at one address with no data behind them.
				brg.OutputLabel(RenderFormat.RAMPDOWN_LABEL);
				brg.OutputLabel(RenderFormat.RAMPUP_LABEL);
				brg.OutputBlankLine();
			}


			if (prog.hasFgToneOutput || prog.hasBg1ToneOutput || prog.hasBg2ToneOutput)
			{
				brg.OutputDirective("orgalign $,0x100");
				brg.OutputLabel("@@Tone_Fade_Table");
				brg.IncludeFile("Fadeout_Fadein_Table.asm");
			}

			// Holds the keys of voice files already labelled inside the instrument block, so the
			// loop below does not write their data a second time.
			List<string> voice_list_1 = new List<string>();
			if (prog.InstrumentFiles.Count > 0)
			{
				bool isSet = false;
				string last_instrument = "";
				// An instrument file's data is included lazily, when the next slot with its own
				// file arrives or after the loop, so a slot without a file shares an address with
				// a neighbour. For example, files only at i1 and i3 give: align, Instrument0,
				// Instrument1, Instrument2, the i1 data, align, Instrument3 through Instrument15,
				// the i3 data.
				for (int i = 0; i < 16; i++)
				{
					string inst_key = "i" + i;
					if (prog.InstrumentFiles.ContainsKey(inst_key) && (!String.IsNullOrEmpty(last_instrument)))
					{
						brg.IncludeData(last_instrument);
						last_instrument = "";
						isSet = false;
					}

					if (!isSet)
					{
						brg.OutputDirective("orgalign $,0x7");
						isSet = true;
					}

					brg.OutputLabel(RenderFormat.INSTRUMENT_PREFIX + inst_key.Replace("i", ""));
					if (prog.InstrumentFiles.ContainsKey(inst_key))
					{
						last_instrument = prog.InstrumentFiles[inst_key].InternalFileName;

						// A voice file whose InternalFileName matches the instrument file,
						// ignoring case, gets its voice label at that same address instead of a
						// separate copy of the data.
						foreach (var pair_1 in prog.VoiceFiles)
						{
							if (pair_1.Value.InternalFileName.ToLower().Equals(last_instrument.ToLower()))
							{
								voice_list_1.Add(pair_1.Key);
								brg.OutputLabel(RenderFormat.FormatVoiceLabel(pair_1.Key));
							}
						}
					}
				}

				if (!String.IsNullOrEmpty(last_instrument))
				{
					brg.IncludeData(last_instrument);
				}

				brg.OutputBlankLine();
			}


			// Voice files already labelled at an instrument skip the data step but still reach the
			// QIO step below.
			foreach (var pair_2 in prog.VoiceFiles)
			{
				if (voice_list_1.Contains(pair_2.Key) == false)
				{
					if (pair_2.Value.FileType == QCodeVoiceFileType.Wav && pair_2.Value.EnableSplit)
					{
						var splits = (pair_2.Value as QCodeWavFile).SplitList;
						// Only Normal parts are written, and each label suffix is the part's index
						// among all parts. Parts Normal, other, Normal therefore give labels for
						// key_0 and key_2.
						for (int i = 0; i < splits.Count; i++)
						{
							VoiceSplitPart split = splits[i];
							if (split.Type == VoiceSplitPartType.Normal)
							{
								brg.OutputDirective("orgalign $,0x7");
								brg.OutputLabel(RenderFormat.FormatVoiceLabel(pair_2.Key + "_" + i));
								brg.IncludeData(split.VoicePath);
							}
						}
					}
					else if (pair_2.Value.FileType == QCodeVoiceFileType.Nyw && pair_2.Value.EnableSplit)
					{
						var splits = (pair_2.Value as QCodeNywFile).SplitList;
						for (int i = 0; i < splits.Count; i++)
						{
							VoiceSplitPart split = splits[i];
							if (split.Type == VoiceSplitPartType.Normal)
							{
								brg.OutputDirective("orgalign $,0x7");
								brg.OutputLabel(RenderFormat.FormatVoiceLabel(pair_2.Key + "_" + i));
								brg.IncludeData(split.VoicePath);
							}
						}
					}
					else
					{
						brg.OutputDirective("orgalign $,0x7");
						brg.OutputLabel(RenderFormat.FormatVoiceLabel(pair_2.Key));
						brg.IncludeData(pair_2.Value.InternalFileName);
					}
				}

				if (pair_2.Value.SupportQIO)
				{
					brg.OutputBlankLine();
					// Replacing the extension text turns a name such as "v1.nyw" into "v1_qm.tbl".
					string qm_name = pair_2.Value.InternalFileName.Replace(Path.GetExtension(pair_2.Value.InternalFileName), "_qm.tbl");
					brg.OutputLabel(RenderFormat.FormatVoiceQioLabel(pair_2.Key));
					brg.IncludeData(qm_name);
					brg.OutputBlankLine();
				}
			}

		}

		private void renderEnvelopeTable()
		{
			brg.OutputDirective("orgalign $,0x100");

			Dictionary<int, List<int>> env_map = new Dictionary<int, List<int>>();

			// The bounds start at opposite ends of the slot range, so any key from 0 to 15
			// tightens them.
			int min_env_index = 15;
			int max_env_index = 0;
			foreach (var pair in prog.EnvelopeFiles)
			{
				int env_index = StringUtils.ParseInteger(pair.Key.Replace("e", ""), 1024);
				List<int> env_list = new List<int>();
				env_list.Add(env_index);
				env_map[env_index] = env_list;

				if (env_index < min_env_index)
				{
					min_env_index = env_index;
				}
				if (env_index > max_env_index)
				{
					max_env_index = env_index;
				}
			}

			// Slots below the lowest key join the lowest, slots above the highest join the
			// highest, and gaps join the nearest lower key. With e2 and e9, slots 0 to 8 share
			// e2's data and slots 10 to 15 share e9's.
			for (int i = 0; i < 16; i++)
			{
				if (env_map.ContainsKey(i) == false)
				{
					if (i < min_env_index)
					{
						env_map[min_env_index].Add(i);
					}
					else if (i > max_env_index)
					{
						env_map[max_env_index].Add(i);
					}
					else
					{
						for (int j = i - 1; j >= 0; j--)
						{
							if (env_map.ContainsKey(j))
							{
								env_map[j].Add(i);
								break;
							}
						}
					}
				}
			}


			// A group's labels are sorted and written together, then the file is included once, so
			// they all resolve to the same data.
			foreach (var pair in env_map)
			{
				string env_key = "e" + pair.Key;

				pair.Value.Sort();
				foreach (var index in pair.Value)
				{
					brg.OutputLabel("@@Envelope" + index);
				}

				var file = prog.EnvelopeFiles[env_key];
				string fn = Path.GetFileName(file.FileName);
				// Names of the form denv*.env are included as stored; any other name is first
				// resolved through IFindUserFileService.
				if (fn.StartsWith("denv") && fn.EndsWith(".env"))
				{
					brg.IncludeFile(file.FileName);
				}
				else
				{
					IFindUserFileService svc = prog.Context.ServiceProvider.GetService<IFindUserFileService>();
					brg.IncludeFile(svc.FindUserFile(file.FileName));
				}
			}
			brg.OutputBlankLine();

			brg.OutputLabel("@@Envtable");
			// Each slot writes two words built from parts of its @@EnvelopeN address, giving 32
			// words for the sixteen slots.
			for (int i = 0; i < 16; i++)
			{
				string envLabel = "@@Envelope" + i;
				brg.OutputDirective("dw ((mid1 " + envLabel + ")<<4)|(mid0 " + envLabel + ")");
				brg.OutputDirective("dw 0x0 | (high0 " + envLabel + ")");
			}
			brg.OutputBlankLine();
		}

		private void renderInstrumentTable()
		{
			brg.OutputLabel("@@Instable");
			if (prog.InstrumentFiles.Count > 0)
			{
				for (int i = 0; i < 16; i++)
				{
					string envLabel = "@@Instrument" + i;
					brg.OutputDirective("dw (((high0 " + envLabel + ")&0x3)<<8)|((low1 " + envLabel + ")<<4)|(low0 " + envLabel + ")");
					brg.OutputDirective("dw (((high1 " + envLabel + ")&0xC)<<8)|((mid1 " + envLabel + ")<<4)|(mid0 " + envLabel + ")");
					brg.OutputBlankLine();
				}
			}
		}

		protected void renderExtraAsms()
		{
			bool hasExtra = false;
			foreach (var pair in prog.Asms)
			{
				if (pair.Value.RefCount == 0)
				{
					hasExtra = true;
				}
			}

			if (hasExtra)
			{
				brg.OutputBlockComment("Extra ASMs");
				foreach (var pair in prog.Asms)
				{
					if (pair.Value.RefCount > 0)
					{
						continue;
					}

					var ctn = pair.Value;
					brg.OutputComment("ASM: " + pair.Key);
					brg.OutputLabel(RenderFormat.ASM_PREFIX + pair.Key);

					var lines = ctn.Lines.Select(o => o.OriginalText).ToList();
					// A single stored line is split on '\n', so multi-line text held in one entry
					// is written line by line.
					if (ctn.Lines.Count == 1)
					{
						lines = new List<string>();
						foreach (string line in ctn.Lines.First().OriginalText.Split('\n'))
						{
							lines.Add(line);
						}
					}

					for (int i = 0; i < lines.Count; i++)
					{
						if (lines[i].Trim().StartsWith(";"))
						{
							brg.OutputCommand(lines[i]);
						}
						else
						{

							// The line is lowercased and stripped of quotes and the directive
							// word. A relative path is then prefixed with context.TargetDirectory
							// and the separator, so an include of "Lib.asm" points at lib.asm
							// inside the target directory.
							if (lines[i].ToLower().IndexOf("#include") != -1)
							{
								string realPath = lines[i].ToLower().Replace("\"", "").Replace("#include", "").Trim();
								if (Path.IsPathRooted(realPath))
								{
									brg.OutputDirective("#include \"" + realPath + "\"");
								}
								else
								{
									brg.OutputDirective("#include \"" + this.context.TargetDirectory + Path.DirectorySeparatorChar + realPath + "\"");
								}
							}
							else if (lines[i].ToLower().IndexOf("#includata") != -1)
							{
								string realPath = lines[i].ToLower().Replace("\"", "").Replace("#includata", "").Trim();
								if (Path.IsPathRooted(realPath))
								{
									brg.OutputDirective("#includata \"" + realPath + "\"");
								}
								else
								{
									brg.OutputDirective("#includata \"" + this.context.TargetDirectory + Path.DirectorySeparatorChar + realPath + "\"");
								}
							}
							else
							{
								brg.OutputCommand(lines[i]);
							}

						}
					}

					brg.OutputCommand(AsmCommandNY45.XJMPMAIN, "@@MAIN");
					brg.OutputBlankLine();
				}
			}

		}

	}

}
