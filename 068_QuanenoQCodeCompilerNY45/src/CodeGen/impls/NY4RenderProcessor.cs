/*
 * Renders an NY4-family assembly source through a render bridge. It builds three sections: a
 * header of directives, aliases and "#define" feature switches, a routine section, and a data
 * section. The constructor wraps the given bridge, then runs Collect once on every collector from
 * CodeCollectorProvider, so each later Render call only reads results that already exist. Most
 * header content comes from boolean usage flags on prog and from services in the context's
 * ServiceProvider. Pin lists are folded into per-port bit masks. Subclasses supply the body, the
 * voice files and any chip-specific definitions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.CodeGen.Collectors;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Model;
using OptionId = Quaneno.QCode.Compiler.OptionId;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.impls
{
	/// <summary>
	/// Base renderer for NY4 targets. It holds the pieces shared by every NY4 chip and leaves the
	/// body, voice files and extra definitions to subclasses through abstract methods.
	/// </summary>
	internal abstract class NY4RenderProcessor : IRenderProcessor
	{
		/// <summary>
		/// The parsed program. Nearly every emitted line is decided by its flags, options, pin
		/// mapping, symbols, tables and registers.
		/// </summary>
		protected QCodeProgramOld prog;
		/// <summary>
		/// The bridge every method writes through. It is the wrapper made in the constructor, not
		/// the bridge passed in.
		/// </summary>
		protected IRenderBridge brg;
		/// <summary>
		/// The build environment. It supplies the service provider and the config-block file name
		/// used by renderConfigBlock.
		/// </summary>
		protected BuildEnvironmentOld context;
		private TextWriter output;
		private IServiceProvider provider;
		/// <summary>
		/// Collectors from CodeCollectorProvider, filtered by interface type in each render method
		/// to pick up macros, routines, files and definitions.
		/// </summary>
		private IEnumerable<INyasmContentProvider> collectors;
		/// <summary>
		/// Turns collected model objects into the text lines that are written to the bridge.
		/// </summary>
		private INyasmFormatterProvider formatterProvider;

		public NY4RenderProcessor(QCodeProgramOld prog, TextWriter output, IRenderBridge brg, BuildEnvironmentOld context)
		{
			this.prog = prog;
			// Wraps the caller's bridge together with the ICodegenLineNumberMapping service, so
			// every output in this class passes through the wrapper.
			this.brg = new LineRecordingRenderBridge(brg, context.ServiceProvider.GetService<ICodegenLineNumberMapping>());
			this.output = output;
			this.context = context;
			provider = context.ServiceProvider;
			formatterProvider = new NyasmFormatterProvider();
			collectors = CodeCollectorProvider.GetCollectors(provider);

			// Each collector gathers its data here, exactly once, before any render method runs.
			// The render methods read Macros, Routines, Files and Definitions without calling
			// Collect again.
			foreach (var colletor in collectors)
			{
				colletor.Collect(context.ServiceProvider);
			}
		}

		/// <summary>
		/// Hook run at the end of the header definitions, after IO pin definitions and before
		/// collector macros.
		/// </summary>
		protected abstract void renderSpecialDefinition();

		public abstract void RenderBody();

		/// <summary>
		/// Hook run by RenderData between the table data and the collector-provided files.
		/// </summary>
		protected abstract void renderVoiceFiles();

		public bool ProgramRomOver16k { get; set; }

		/// <summary>
		/// Emits the header in a fixed sequence. First the list directive with the chip name taken
		/// from the option body id's description, then the register include. After that come
		/// reserved registers, option and feature definitions, IO pin definitions, subclass
		/// definitions, and finally every macro from collectors implementing INyasmMacroProvider.
		/// Reordering these calls reorders the header text.
		/// </summary>
		public void RenderHeader()
		{
			brg.OutputDirective("list p=" + Quaneno.Util.EnumEx.GetDescription(prog.Option.Body.Id) + ",unlockrsvmem,c=off,m=y");
			brg.IncludeFile("_NY4B_REG.h");

			renderReservedRegisters();
			renderDefinition();
			renderIOPinDefinition();
			renderSpecialDefinition();

			// Macros from all providers are flattened into one sequence. Providers are visited in
			// collector order, and each provider's macros keep their own order.
			var macros = collectors.OfType<INyasmMacroProvider>().SelectMany((o) => o.Macros);

			foreach (var macro in macros)
			{
				foreach (var line in formatterProvider.Format(macro))
				{
					brg.Output(line);
				}
			}

			brg.OutputBlankLine();
		}

		/// <summary>
		/// Uses two collectors created fresh on each call rather than the shared collectors list,
		/// so their Collect runs here every time this method is called. Old-style IO definitions
		/// are written before QIO invert definitions.
		/// </summary>
		private void renderIOPinDefinition()
		{
			var ioDefiner = new NY4OldIoDefinitionCollector();

			ioDefiner.Collect(provider);

			foreach (var element in ioDefiner.Definitions.SelectMany((o) => formatterProvider.Format(o)))
			{
				brg.Output(element);
			}

			var qioInvertDefiner = new QioInvertDefinitionCollector();

			qioInvertDefiner.Collect(provider);

			foreach (var element in qioInvertDefiner.Definitions.SelectMany((o) => formatterProvider.Format(o)))
			{
				brg.Output(element);
			}
		}

		/// <summary>
		/// Writes the matrix-key scan routines, then the direct-key scan routines, then the call
		/// include, and then every routine supplied by INyasmRoutineProvider collectors. Each
		/// routine's code elements are formatted into lines.
		/// </summary>
		public void RenderRoutine()
		{
			renderMatrixScankey();
			renderDirectScankey();
			brg.IncludeFile("_NY4B_CALL.asm");
			brg.OutputBlankLine();

			var routines = collectors.OfType<INyasmRoutineProvider>().SelectMany((o) => o.Routines);

			foreach (var routine in routines)
			{
				foreach (var element in routine.Codes.SelectMany((o) => formatterProvider.Format(o)))
				{
					brg.Output(element);
				}
			}

			brg.OutputBlankLine();
		}

		/// <summary>
		/// Writes table data first, then the subclass voice files, then every file from
		/// INyasmFileProvider collectors, formatted line by line.
		/// </summary>
		public void RenderData()
		{
			renderTables();

			renderVoiceFiles();

			var files = collectors.OfType<INyasmFileProvider>().SelectMany((o) => o.Files);

			foreach (var element in files.SelectMany((o) => formatterProvider.Format(o)))
			{
				brg.Output(element);
			}

			brg.OutputBlankLine();
		}

		/// <summary>
		/// Runs a fresh direct-key collector against the service provider and writes its routines
		/// through the formatter.
		/// </summary>
		private void renderDirectScankey()
		{
			var collector = new DirectkeyDefinitionCollector();
			collector.Collect(provider);

			foreach (var element in collector.Routines.SelectMany((o) => formatterProvider.Format(o)))
			{
				brg.Output(element);
			}
		}

		/// <summary>
		/// Same pattern as renderDirectScankey, using the matrix-key collector. RenderRoutine calls
		/// it first, so matrix routines come before direct-key routines.
		/// </summary>
		private void renderMatrixScankey()
		{
			var collector = new MatrixkeyDefinitionCollector();
			collector.Collect(provider);

			foreach (var element in collector.Routines.SelectMany((o) => formatterProvider.Format(o)))
			{
				brg.Output(element);
			}
		}

		/// <summary>
		/// Emits the option and feature section of the header. It writes aliases for options and
		/// pin masks, and a "#define" line for each feature the program uses. Most switches follow
		/// one pattern: a general define when any of the foreground, BG1 or BG2 groups needs a
		/// feature, plus one define per group that needs it. The collector-provided definitions are
		/// written last.
		/// </summary>
		private void renderDefinition()
		{
			// These services are read from the program's own context, not from the constructor's
			// context field.
			var programConfig = prog.Context.ServiceProvider.GetService<IProgramConfig>();
			var actionSettings = prog.Context.ServiceProvider.GetService<IActionService>();
			var qioService = prog.Context.ServiceProvider.GetService<IQioService>();

			// Fixed numbering of the three execution groups: foreground is 0, BG1 is 1, BG2 is 2.
			brg.OutputAlias("FG", "0");
			brg.OutputAlias("BG1", "1");
			brg.OutputAlias("BG2", "2");

			brg.OutputBlockComment("OPTION");

			// RESET pin
			if (prog.Option.IsOptionSet(OptionId.ResetMode))
			{
				// The option value is stored untyped and cast to ResetMode. Nothing about RESET is
				// written when the option is not set.
				ResetMode resetMode = (ResetMode)prog.Option.GetValue(OptionId.ResetMode);
				if (resetMode == ResetMode.P14 || resetMode == ResetMode.P15)
				{
					brg.OutputAlias("RESET", "b'1000'", "RESET pin assign to");
				}
				else
				{
					brg.OutputAlias("RESET", "b'1000'", "RESET pin assign to");
					// Only reset modes other than P14 and P15 add the RESET_Floating alias.
					brg.OutputAlias("RESET_Floating", "1", "RESET pin is floating");
				}
			}

			// PWM output is detected by any output-state path whose type is PLUS. The break leaves
			// only the inner path loop; the outer loop keeps running, which does not change the
			// result.
			var hasPwmOut = false;
			foreach (var state in prog.OutputStates)
			{
				IQCodeOutputState os = state.Value;
				for (int j = 0; j < os.Paths.Count; j++)
				{
					if (os.Paths[j].Type == QCodeOutputStateValueType.PLUS)
					{
						hasPwmOut = true;
						break;
					}
				}
			}
			// If no declared output state has a PLUS path, the port output list gathered on the
			// bridge's StepCollection is checked as a second source.
			if (!hasPwmOut)
			{
				for (int i = 0; i < brg.StepCollection.portOutputList.Count; i++)
				{
					if (brg.StepCollection.portOutputList[i].Paths.Any((p) => p.Type == QCodeOutputStateValueType.PLUS))
					{
						hasPwmOut = true;
					}
				}
			}

			// FD_MODE is written only when PWM output exists. If the Fd option equals none of M1
			// to M4, no FD_MODE alias is written at all.
			if (hasPwmOut)
			{
				if (Fd.M1.Equals(prog.Option.GetValue(OptionId.Fd)))
				{
					brg.OutputAlias("FD_MODE", "0", "Flash with 1/2 level with sink output");
				}
				else if (Fd.M2.Equals(prog.Option.GetValue(OptionId.Fd)))
				{
					brg.OutputAlias("FD_MODE", "1", "Flash with 1/2 level with drive output");
				}
				else if (Fd.M3.Equals(prog.Option.GetValue(OptionId.Fd)))
				{
					brg.OutputAlias("FD_MODE", "2", "Flash with 3/4 level with sink output");
				}
				else if (Fd.M4.Equals(prog.Option.GetValue(OptionId.Fd)))
				{
					brg.OutputAlias("FD_MODE", "3", "Flash with 3/4 level with drive output");
				}
			}

			// random
			if (prog.Option.Random > 0)
			{
				// RandomMax is omitted when Random is zero or negative.
				brg.OutputAlias("RandomMax", prog.Option.Random.ToString(), "Random range");
			}

			// matrixkey debounce
			collectMatrixDebounce(brg, prog);

			// matrixkey debounce
			brg.OutputAlias("MKEY_VarDb", prog.hasDebounceTime ? "on" : "off");

			// direct key
			brg.OutputAlias("DirectKey", prog.IOPinMapping.DirectInputPins.Count() > 0 ? "on" : "off");

			// Per-port masks for direct-input pins. Bit n stands for pin foot n on that port. A
			// port with no entry gets a default value below.
			var directKeyOfPort = new Dictionary<MicronPort, int>();
			var shortDebounceKeyOfPort = new Dictionary<MicronPort, int>();
			var defaultStateOfPort = new Dictionary<MicronPort, int>();

			// Example: direct pins A0 and A2 give A a key mask of 1|4 = 5, written as "0x5".
			foreach (var pin in prog.IOPinMapping.DirectInputPins)
			{
				int directKeyMask = 0;
				if (directKeyOfPort.ContainsKey(pin.Port))
				{
					directKeyMask = directKeyOfPort[pin.Port];
				}
				directKeyMask |= (1 << pin.Feet);
				directKeyOfPort[pin.Port] = directKeyMask;

				// A direct pin joins the short-debounce mask only if a pin with the same Name
				// appears in the option's ShortDebouncePins.
				if (prog.Option.ShortDebouncePins.Any((o) => o.Name == pin.Name))
				{
					int shortDebounceMask = 0;
					if (shortDebounceKeyOfPort.ContainsKey(pin.Port))
					{
						shortDebounceMask = shortDebounceKeyOfPort[pin.Port];
					}
					shortDebounceMask |= (1 << pin.Feet);
					shortDebounceKeyOfPort[pin.Port] = shortDebounceMask;
				}

				if (pin.HighTrigger)
				{
					// Default state starts at 15, all four low bits set. XOR then clears the bit
					// of each high-trigger pin. Example: a high-trigger pin at foot 1 gives 15^2 =
					// 13, written as "0xD". Because this is an XOR, a pin seen twice would set its
					// bit again.
					int defaultState = 15;
					if (defaultStateOfPort.ContainsKey(pin.Port))
					{
						defaultState = defaultStateOfPort[pin.Port];
					}

					defaultState ^= (1 << pin.Feet);
					defaultStateOfPort[pin.Port] = defaultState;
				}
			}

			// Only ports A and B get DKEY aliases. Missing ports get "0" for the enable and
			// short-debounce masks and "0xF" for the default state.
			foreach (var portName in new MicronPort[] { MicronPort.A, MicronPort.B })
			{
				if (directKeyOfPort.ContainsKey(portName))
				{
					brg.OutputAlias(string.Format("{0}_DKEY_EN", portName), "0x" + directKeyOfPort[portName].ToString("X"));
				}
				else
				{
					brg.OutputAlias(string.Format("{0}_DKEY_EN", portName), "0");
				}

				if (shortDebounceKeyOfPort.ContainsKey(portName))
				{
					brg.OutputAlias(string.Format("{0}_DKEY_ShortDb", portName), "0x" + shortDebounceKeyOfPort[portName].ToString("X"));
				}
				else
				{
					brg.OutputAlias(string.Format("{0}_DKEY_ShortDb", portName), "0");
				}

				if (defaultStateOfPort.ContainsKey(portName))
				{
					brg.OutputAlias(string.Format("{0}_DKEY_DefState", portName), "0x" + defaultStateOfPort[portName].ToString("X"));
				}
				else
				{
					brg.OutputAlias(string.Format("{0}_DKEY_DefState", portName), "0xF");
				}
			}

			// matrix key
			brg.OutputAlias("matrixkey", prog.IOPinMapping.MatrixPins.Count() > 0 ? "on" : "off");

			// matrix key scan 
			brg.OutputAlias("mkey_gndscan", prog.IOPinMapping.MatrixPins.Any((o) => o.Item1 == PinName.GND) ? "1" : "0");

			// Port Input
			var portDataOfPort = new Dictionary<MicronPort, int>();
			// Matrix input pins (Item1) collect into portDirOfPort, which is written as the
			// _MKEY_Out alias. Matrix output pins (Item2) collect into portDataOfPort, which is
			// written as _MKEY_In.
			var portDirOfPort = new Dictionary<MicronPort, int>();

			foreach (var matrixPin in prog.IOPinMapping.MatrixPins)
			{
				PinName inputPin = matrixPin.Item1;
				PinName outputPin = matrixPin.Item2;

				// A GND input entry adds no bit. It only drives the mkey_gndscan alias written
				// above.
				if (inputPin != PinName.GND)
				{
					int inputPinMask = 0;
					if (portDirOfPort.ContainsKey(inputPin.Port))
					{
						inputPinMask = portDirOfPort[inputPin.Port];
					}
					inputPinMask |= (1 << inputPin.Feet);
					portDirOfPort[inputPin.Port] = inputPinMask;
				}

				int outputPinMask = 0;
				if (portDataOfPort.ContainsKey(outputPin.Port))
				{
					outputPinMask = portDataOfPort[outputPin.Port];
				}
				outputPinMask |= (1 << outputPin.Feet);
				portDataOfPort[outputPin.Port] = outputPinMask;
			}

			// As with direct keys, only ports A and B are written. A port without matrix pins gets
			// "0x0".
			foreach (var portName in new MicronPort[] { MicronPort.A, MicronPort.B })
			{
				if (portDataOfPort.ContainsKey(portName))
				{
					brg.OutputAlias(string.Format("{0}_MKEY_In", portName), "0x" + portDataOfPort[portName].ToString("X"));
				}
				else
				{
					brg.OutputAlias(string.Format("{0}_MKEY_In", portName), "0x0");
				}

				if (portDirOfPort.ContainsKey(portName))
				{
					brg.OutputAlias(string.Format("{0}_MKEY_Out", portName), "0x" + portDirOfPort[portName].ToString("X"));
				}
				else
				{
					brg.OutputAlias(string.Format("{0}_MKEY_Out", portName), "0x0");
				}
			}

			// The timebase alias is the enum's integer value.
			brg.OutputAlias("TIMEBASE", ((int)prog.Option.Timebase).ToString());

			// The SYMBOL block is written only when the program defines at least one symbol.
			if (prog.Symbols.Count > 0)
			{
				brg.OutputBlockComment("SYMBOL");
				foreach (var symbol in prog.Symbols)
				{
					// Lower-casing makes the register check match "R5" as well as "r5".
					var name = symbol.Key.ToLower();
					var value = symbol.Value;
					if (name.StartsWith("r"))
					{
						try
						{
							// Every "r" is removed and the rest parsed. "r5" becomes 5 and is
							// skipped because it falls in 0–31. A name such as "ratio" fails to
							// parse; the exception is swallowed and the symbol is still written.
							var regIndex = StringUtils.ParseInteger(name.Replace("r", ""));
							if (regIndex >= 0 && regIndex <= 31)
							{
								continue; // skip reserved predefined symbols that can't be used
							}
						}
						catch (Exception) { }
					}
					// Only NUMBER, REGISTER and PIN symbols produce an alias. Any other symbol
					// type is silently left out. The alias uses the original-case key.
					if (value.Type == SymbolType.NUMBER)
					{
						brg.OutputAlias(symbol.Key, value.NumberValue.ToString());
					}
					else if (value.Type == SymbolType.REGISTER)
					{
						brg.OutputAlias(symbol.Key, value.RegisterValue);
					}
					else if (value.Type == SymbolType.PIN)
					{
						brg.OutputAlias(symbol.Key, value.PortValue.ToString());
					}
				}
				brg.OutputBlankLine();
			}

			// Short Debounce Function
			if (prog.Option.ShortDebouncePins.Count() > 0)
			{
				brg.OutputDirective("#define SHORT_DEBOUNCE_FUNCTION");
			}

			// CALL1
			if (prog.hasFgDelay || // delay
				prog.hasFgPlayM || // play
				prog.hasFgPlayMR ||
				prog.hasFgPlayMS ||
				prog.hasFgPlayT ||
				prog.hasFgPlayTR ||
				prog.hasFgPlayTS ||
				prog.hasFgPlayV ||
				prog.hasFgPlayVR1 ||
				prog.hasFgPlayVR2 ||
				prog.hasFgPlayVR3 ||
				prog.hasFgPlayVS ||
				prog.hasFgIrTx || // IR
				prog.hasFgPlayA || // playA
				prog.hasFgPlayAS ||
				prog.hasFgWaitAN || // wait
				prog.hasFgWaitVN ||
				prog.hasFgWaitDN ||
				programConfig.hasFgPwmOut || programConfig.hasFgWaitPN)
			{
				// CALL1 is switched on by any foreground delay, play, IR transmit, action play or
				// wait feature, including PWM-out and wait-PN flags held on the program config.
				brg.OutputDirective("#define CALL1_Function");
			}

			#region BG
			// A background group counts as present only when its implementation path list is
			// non-empty.
			var hasBg1 = prog.Bg1PathsImpl.Count > 0;
			var hasBg2 = prog.Bg2PathsImpl.Count > 0;

			if (hasBg1)
			{
				// The CALL2 check sits inside the BG1 test, so BG1 feature flags have no effect
				// here unless BG1 paths exist. The BG2 block below follows the same rule for
				// CALL3.
				brg.OutputDirective("#define BG1_FUNCTION");
				// CALL2
				if (prog.hasBg1Delay || // delay
				prog.hasBg1PlayM || // play
				prog.hasBg1PlayMR ||
				prog.hasBg1PlayMS ||
				prog.hasBg1PlayT ||
				prog.hasBg1PlayTR ||
				prog.hasBg1PlayTS ||
				prog.hasBg1PlayV ||
				prog.hasBg1PlayVR1 ||
				prog.hasBg1PlayVR2 ||
				prog.hasBg1PlayVR3 ||
				prog.hasBg1PlayVS ||
				prog.hasBg1IrTx || // IR
				prog.hasBg1PlayA || // playA
				prog.hasBg1PlayAS ||
				prog.hasBg1WaitAN || // wait
				prog.hasBg1WaitVN ||
				prog.hasBg1WaitDN ||
				programConfig.hasBg1PwmOut ||
				programConfig.hasBg1WaitPN)
				{
					brg.OutputDirective("#define CALL2_Function");
				}
			}

			if (hasBg2)
			{
				brg.OutputDirective("#define BG2_FUNCTION");
				// CALL3
				if (prog.hasBg2Delay || // delay
				prog.hasBg2PlayM || // play
				prog.hasBg2PlayMR ||
				prog.hasBg2PlayMS ||
				prog.hasBg2PlayT ||
				prog.hasBg2PlayTR ||
				prog.hasBg2PlayTS ||
				prog.hasBg2PlayV ||
				prog.hasBg2PlayVR1 ||
				prog.hasBg2PlayVR2 ||
				prog.hasBg2PlayVR3 ||
				prog.hasBg2PlayVS ||
				prog.hasBg2IrTx || // IR
				prog.hasBg2PlayA || // playA
				prog.hasBg2PlayAS ||
				prog.hasBg2WaitAN || // wait
				prog.hasBg2WaitVN ||
				prog.hasBg2WaitDN ||
				programConfig.hasBg2PwmOut ||
				programConfig.hasBg2WaitPN)
				{
					brg.OutputDirective("#define CALL3_Function");
				}
			}
			#endregion


			// CALL6
			if (prog.hasFgPlayV ||
				prog.hasBg1PlayV ||
				prog.hasBg2PlayV ||
				prog.hasFgPlayVS ||
				prog.hasBg1PlayVS ||
				prog.hasBg2PlayVS ||
				prog.hasFgMultiPlayV ||
				prog.hasBg1MultiPlayV ||
				prog.hasBg2MultiPlayV ||
				prog.hasFgPlayM ||
				prog.hasBg1PlayM ||
				prog.hasBg2PlayM ||
				prog.hasFgPlayMR ||
				prog.hasBg1PlayMR ||
				prog.hasBg2PlayMR ||
				prog.hasFgPlayMS ||
				prog.hasBg1PlayMS ||
				prog.hasBg2PlayMS ||
				prog.hasFgPlayT ||
				prog.hasBg1PlayT ||
				prog.hasBg2PlayT ||
				prog.hasFgPlayTR ||
				prog.hasBg1PlayTR ||
				prog.hasBg2PlayTR ||
				prog.hasFgPlayTS ||
				prog.hasBg1PlayTS ||
				prog.hasBg2PlayTS ||
				prog.hasFgPlayS ||
				prog.hasBg1PlayS ||
				prog.hasBg2PlayS ||
				prog.hasFgDelay ||
				prog.hasBg1Delay ||
				prog.hasBg2Delay ||
				prog.Option.IsOptionSet(OptionId.IoOutDy) ||
				prog.hasFgPlayA ||
				prog.hasBg1PlayA ||
				prog.hasBg2PlayA ||
				prog.hasFgPlayAS ||
				prog.hasBg1PlayAS ||
				prog.hasBg2PlayAS ||
				prog.has1KHz ||
				prog.hasFgWaitAN ||
				prog.hasFgWaitDN ||
				prog.hasFgWaitMN ||
				prog.hasFgWaitTN ||
				prog.hasFgWaitVN ||
				prog.hasBg1WaitAN ||
				prog.hasBg1WaitDN ||
				prog.hasBg1WaitMN ||
				prog.hasBg1WaitTN ||
				prog.hasBg1WaitVN ||
				prog.hasBg2WaitAN ||
				prog.hasBg2WaitDN ||
				prog.hasBg2WaitMN ||
				prog.hasBg2WaitTN ||
				prog.hasBg2WaitVN ||
				programConfig.hasFgPwmOut ||
				programConfig.hasFgWaitPN ||
				programConfig.hasBg1PwmOut ||
				programConfig.hasBg1WaitPN ||
				programConfig.hasBg2PwmOut ||
				programConfig.hasBg2WaitPN)
			{
				// CALL6 covers a wider set than CALL1–3: every play, delay and wait variant across
				// all three groups, plus the IoOutDy option and the 1 kHz output.
				brg.OutputDirective("#define CALL6_Function");
			}

			if (prog.has1KHz)
			{
				brg.OutputDirective("#define OUTPUT_1KHz_Function");
			}

			if (prog.hasFgPlayV || prog.hasBg1PlayV || prog.hasBg2PlayV || prog.hasFgPlayVS || prog.hasBg1PlayVS || prog.hasBg2PlayVS || prog.hasFgMultiPlayV || prog.hasBg1MultiPlayV || prog.hasBg2MultiPlayV)
			{
				// PLAYV covers plain, S and multi play-V. The R1–R3 variants are not part of it.
				brg.OutputDirective("#define PLAYV_FUNCTION");
			}

			if (prog.hasFgPlayV || prog.hasFgPlayVS || prog.hasFgMultiPlayV)
			{
				brg.OutputDirective("#define FG_PLAYV_FUNCTION");
			}
			if (prog.hasBg1PlayV || prog.hasBg1PlayVS || prog.hasBg1MultiPlayV)
			{
				brg.OutputDirective("#define BG1_PLAYV_FUNCTION");
			}
			if (prog.hasBg2PlayV || prog.hasBg2PlayVS || prog.hasBg2MultiPlayV)
			{
				brg.OutputDirective("#define BG2_PLAYV_FUNCTION");
			}

			if (prog.hasFgPlayVS || prog.hasBg1PlayVS || prog.hasBg2PlayVS)
				brg.OutputDirective("#define PlayVS_Function");

			if (prog.hasFgPlayVS)
			{
				brg.OutputDirective("#define FG_PlayVS_Function");
			}
			if (prog.hasBg1PlayVS)
			{
				brg.OutputDirective("#define BG1_PlayVS_Function");
			}
			if (prog.hasBg2PlayVS)
			{
				brg.OutputDirective("#define BG2_PlayVS_Function");
			}
			// PAUSEV is needed for an explicit pause-V. It is also needed for a group pause
			// (Pause1, Pause2, Pause3) when that same group plays voice.
			if (prog.hasPauseV ||
				(prog.hasPause1 && (prog.hasFgPlayV || prog.hasFgPlayVR1 || prog.hasFgPlayVR2 || prog.hasFgPlayVR3 || prog.hasFgPlayVS)) ||
				(prog.hasPause2 && (prog.hasBg1PlayV || prog.hasBg1PlayVR1 || prog.hasBg1PlayVR2 || prog.hasBg1PlayVR3 || prog.hasBg1PlayVS)) ||
				(prog.hasPause3 && (prog.hasBg2PlayV || prog.hasBg2PlayVR1 || prog.hasBg2PlayVR2 || prog.hasBg2PlayVR3 || prog.hasBg2PlayVS)))
			{
				brg.OutputDirective("#define PAUSEV_FUNCTION");
			}

			// The per-group pause-V defines need one of the pause-V flags and voice playback in
			// that group. The group pause flags alone do not trigger them.
			if (prog.hasPauseV || prog.hasPauseV1 || prog.hasPauseV2 || prog.hasPauseV3 || prog.hasPauseV4)
			{
				if (prog.hasFgPlayV || prog.hasFgPlayVR1 || prog.hasFgPlayVR2 || prog.hasFgPlayVR3 || prog.hasFgPlayVS)
				{
					brg.OutputDirective("#define FG_PAUSEV_Function");
				}
				if (prog.hasBg1PlayV || prog.hasBg1PlayVR1 || prog.hasBg1PlayVR2 || prog.hasBg1PlayVR3 || prog.hasBg1PlayVS)
				{
					brg.OutputDirective("#define BG1_PAUSEV_Function");
				}
				if (prog.hasBg2PlayV || prog.hasBg2PlayVR1 || prog.hasBg2PlayVR2 || prog.hasBg2PlayVR3 || prog.hasBg2PlayVS)
				{
					brg.OutputDirective("#define BG2_PAUSEV_Function");
				}
			}

			// STOPV is needed for an explicit stop-V, or for a foreground break while the
			// foreground plays voice. The per-group stop-V defines are nested inside that
			// condition.
			if (prog.hasStopV ||
				(prog.hasBreakFG && (prog.hasFgPlayV || prog.hasFgPlayVR1 || prog.hasFgPlayVR2 || prog.hasFgPlayVR3 || prog.hasFgPlayVS)))
			{
				brg.OutputDirective("#define STOPV_FUNCTION");
				if (prog.hasFgPlayV || prog.hasFgPlayVR1 || prog.hasFgPlayVR2 || prog.hasFgPlayVR3 || prog.hasFgPlayVS)
				{
					brg.OutputDirective("#define FG_STOPV_FUNCTION");
				}
				if (prog.hasBg1PlayV || prog.hasBg1PlayVR1 || prog.hasBg1PlayVR2 || prog.hasBg1PlayVR3 || prog.hasBg1PlayVS)
				{
					brg.OutputDirective("#define BG1_STOPV_FUNCTION");
				}
				if (prog.hasBg2PlayV || prog.hasBg2PlayVR1 || prog.hasBg2PlayVR2 || prog.hasBg2PlayVR3 || prog.hasBg2PlayVS)
				{
					brg.OutputDirective("#define BG2_STOPV_FUNCTION");
				}
			}

			if (prog.hasFgDelay || prog.hasBg1Delay || prog.hasBg2Delay)
			{
				brg.OutputDirective("#define DELAY_FUNCTION");
			}
			if (prog.hasFgDelay)
			{
				brg.OutputDirective("#define FG_DELAY_FUNCTION");
			}
			if (prog.hasBg1Delay)
			{
				brg.OutputDirective("#define BG1_DELAY_FUNCTION");
			}
			if (prog.hasBg2Delay)
			{
				brg.OutputDirective("#define BG2_DELAY_FUNCTION");
			}

			if (prog.hasStop)
			{
				brg.OutputDirective("#define STOPALL_FUNCTION");
			}
			if (prog.hasStopBG)
			{
				brg.OutputDirective("#define StopBG_Function");
			}
			// StopBG1 is also needed when BG1 uses delay, or when a general stop-BG is used on the
			// NY4 group or the NY41 family. StopBG2 below mirrors this for BG2.
			if (prog.hasStopBG1 ||
				(prog.hasBg1Delay) ||
				(prog.hasStopBG &&
				(prog.Option.ChipGroup == ChipGroup.NY4 ||
				prog.Option.ChipFamily == ChipFamily.NY41)))
			{
				brg.OutputDirective("#define StopBG1_Function");
			}

			if (prog.hasStopBG2 ||
				(prog.hasBg2Delay) ||
				(prog.hasStopBG &&
				(prog.Option.ChipGroup == ChipGroup.NY4 ||
				prog.Option.ChipFamily == ChipFamily.NY41)))
			{
				brg.OutputDirective("#define StopBG2_Function");
			}
			// A group's stop-delay routine is also needed when that group combines delay with any
			// voice playback, whether or not an explicit stop-delay is used.
			if (prog.hasStopDelay ||
				(prog.hasFgDelay && (prog.hasFgPlayV || prog.hasFgPlayVR1 || prog.hasFgPlayVR2 || prog.hasFgPlayVR3 || prog.hasFgPlayVS || prog.hasFgMultiPlayV)))
			{
				brg.OutputDirective("#define StopFG_Delay_Function");
			}
			if (prog.hasStopDelay ||
				(prog.hasBg1Delay && (prog.hasBg1PlayV || prog.hasBg1PlayVR1 || prog.hasBg1PlayVR2 || prog.hasBg1PlayVR3 || prog.hasBg1PlayVS || prog.hasBg1MultiPlayV)))
			{
				brg.OutputDirective("#define StopBG1_Delay_Function");
			}
			if (prog.hasStopDelay ||
				(prog.hasBg2Delay && (prog.hasBg2PlayV || prog.hasBg2PlayVR1 || prog.hasBg2PlayVR2 || prog.hasBg2PlayVR3 || prog.hasBg2PlayVS || prog.hasBg2MultiPlayV)))
			{
				brg.OutputDirective("#define StopBG2_Delay_Function");
			}

			// ResumeV follows the same pairing rule as PAUSEV: an explicit resume-V, or a group
			// resume while that group plays voice.
			if (prog.hasResumeV ||
				(prog.hasResume1 && (prog.hasFgPlayV || prog.hasFgPlayVR1 || prog.hasFgPlayVR2 || prog.hasFgPlayVR3 || prog.hasFgPlayVS)) ||
				(prog.hasResume2 && (prog.hasBg1PlayV || prog.hasBg1PlayVR1 || prog.hasBg1PlayVR2 || prog.hasBg1PlayVR3 || prog.hasBg1PlayVS)) ||
				(prog.hasResume3 && (prog.hasBg2PlayV || prog.hasBg2PlayVR1 || prog.hasBg2PlayVR2 || prog.hasBg2PlayVR3 || prog.hasBg2PlayVS)))
			{
				brg.OutputDirective("#define ResumeV_Function");
			}

			if (prog.hasResumeV || prog.hasResumeV1 || prog.hasResumeV2 || prog.hasResumeV3 || prog.hasResumeV4)
			{
				if (prog.hasFgPlayV || prog.hasFgPlayVS || prog.hasFgPlayVR1 || prog.hasFgPlayVR2 || prog.hasFgPlayVR3)
				{
					brg.OutputDirective("#define FG_ResumeV_Function");
				}
				if (prog.hasBg1PlayV || prog.hasBg1PlayVS || prog.hasBg1PlayVR1 || prog.hasBg1PlayVR2 || prog.hasBg1PlayVR3)
				{
					brg.OutputDirective("#define BG1_ResumeV_Function");
				}
				if (prog.hasBg2PlayV || prog.hasBg2PlayVS || prog.hasBg2PlayVR1 || prog.hasBg2PlayVR2 || prog.hasBg2PlayVR3)
				{
					brg.OutputDirective("#define BG2_ResumeV_Function");
				}
			}

			if (prog.hasStopBG1 || prog.hasStopBG2)
			{
				brg.OutputDirective("#define Clear_MTF_Function");
			}

			if (prog.WaveMarkStates.Count > 0)
			{
				brg.OutputDirective("#define WaveMark_Function");
			}

			if (prog.MelodyMarkStates.Count > 0)
			{
				brg.OutputDirective("#define MelodyMark_Function");
			}
			if (prog.mdbContainsMark == true)
			{
				brg.OutputDirective("#define melodymark");
			}
			// The nop delay is needed by the 1 kHz output, IoOutDy, any IR transmit, and serial
			// output mode.
			if ((prog.has1KHz) ||
				(prog.Option.IsOptionSet(OptionId.IoOutDy)) ||
				prog.hasFgIrTx ||
				prog.hasBg1IrTx ||
				prog.hasBg2IrTx ||
				(prog.Option.SerialControlMode == SerialControlMode.SERIAL_OUTPUT)
				)
			{
				brg.OutputDirective("#define Nop_Delay_Function");
			}

			if (prog.hasSDelay)
			{
				brg.OutputDirective("#define SDelay_Function");
			}
			if (prog.hasRShift)
			{
				brg.OutputDirective("#define R_SHIFT_FUNCTION");
			}
			if (prog.hasLShift)
			{
				brg.OutputDirective("#define L_SHIFT_FUNCTION");
			}
			if (prog.hasLShift16)
			{
				brg.OutputDirective("#define L_SHIFT16_Function");
			}

			// IoOutDy is treated as OFF when the option is not set. IR receive is then only
			// enabled by serial output mode.
			IR ioOutDy = IR.OFF;
			if (prog.Option.IsOptionSet(OptionId.IoOutDy))
			{
				ioOutDy = (IR)prog.Option.GetValue(OptionId.IoOutDy);
			}
			if ((ioOutDy == IR.ON) ||
				(ioOutDy == IR.CROSS) ||
				(prog.Option.SerialControlMode == SerialControlMode.SERIAL_OUTPUT)
				)
			{
				brg.OutputDirective("#define IR_RX_Function");
			}

			if (prog.hasFgIrTx)
			{
				brg.OutputDirective("#define FG_IR_TX_Function");
			}
			if (prog.hasBg1IrTx)
			{
				brg.OutputDirective("#define BG1_IR_TX_Function");
			}
			if (prog.hasBg2IrTx)
			{
				brg.OutputDirective("#define BG2_IR_TX_Function");
			}

			if (prog.hasRFC)
			{
				brg.OutputDirective("#define RFC_Function");
				// Each 16-bit RFC reference is split into two zero-padded hex bytes. Example: a
				// low reference of 0x1234 gives RFC_RANGE_LOW_L 0x34 and RFC_RANGE_LOW_H 0x12.
				brg.OutputDirective("RFC_RANGE_LOW_L EQU 0x" + (prog.RfcReferenceLow & 0xFF).ToString("X2"));
				brg.OutputDirective("RFC_RANGE_LOW_H EQU 0x" + ((prog.RfcReferenceLow >> 8) & 0xFF).ToString("X2"));
				brg.OutputDirective("RFC_RANGE_HIGH_L EQU 0x" + (prog.RfcReferenceHigh & 0xFF).ToString("X2"));
				brg.OutputDirective("RFC_RANGE_HIGH_H EQU 0x" + ((prog.RfcReferenceHigh >> 8) & 0xFF).ToString("X2"));
				brg.OutputBlankLine();
			}

			if (prog.hasChecksum)
			{
				brg.OutputDirective("#define Checksum_Function");
				brg.OutputBlankLine();
			}

			// QIO support is also turned on by wave marks, not only by the hasQio flag.
			if (prog.hasQio || prog.WaveMarkStates.Count > 0)
			{
				brg.OutputDirective("#define QIO_FUNCTION");
				brg.OutputBlankLine();
			}

			if (prog.Tables.Count > 0)
			{
				brg.OutputDirective("#define TABLE");
				brg.OutputBlankLine();
			}

			if (prog.hasFgPlayVR2 || prog.hasFgPlayVR3)
				brg.OutputDirective("#define FG_PlayV_R_Function");
			if (prog.hasBg1PlayVR2 || prog.hasBg1PlayVR3)
				brg.OutputDirective("#define BG1_PlayV_R_Function");
			if (prog.hasBg2PlayVR2 || prog.hasBg2PlayVR3)
				brg.OutputDirective("#define BG2_PlayV_R_Function");

			if (prog.hasFgPlayVSR2 || prog.hasFgPlayVSR3 ||
				prog.hasBg1PlayVSR2 || prog.hasBg1PlayVSR3 ||
				prog.hasBg2PlayVSR2 || prog.hasBg2PlayVSR3)
				brg.OutputDirective("#define PlayVS_R_Function");
			if (prog.hasFgMultiPlayV)
			{
				brg.OutputDirective("#define FG_Multi_PlayV_Function");
			}
			if (prog.hasBg1MultiPlayV)
			{
				brg.OutputDirective("#define BG1_Multi_PlayV_Function");
			}
			if (prog.hasBg2MultiPlayV)
			{
				brg.OutputDirective("#define BG2_Multi_PlayV_Function");
			}

			//Interrupt
			if (prog.Paths.ContainsKey("interrupt") && prog.Paths["interrupt"].StepsImpl.Count > 0)
			{
				brg.OutputDirective("#define User_Interrupt_Function");
			}
			//Main
			if (prog.Paths.ContainsKey("main") && prog.Paths["main"].StepsImpl.Count > 0)
			{
				brg.OutputDirective("#define USER_MAIN_FUNCTION");
			}
			//wakeup
			if (prog.Paths.ContainsKey("wakeup") && prog.Paths["wakeup"].StepsImpl.Count > 0)
			{
				brg.OutputDirective("#define WakeUp_Function");
			}
			//sleep
			if (prog.Paths.ContainsKey("sleep") && prog.Paths["sleep"].StepsImpl.Count > 0)
			{
				brg.OutputDirective("#define Sleep_Function");
			}
			//power on trigger
			if (!prog.Option.PowerOnTrigger)
			{
				brg.OutputDirective("#define PowerOn_Trigger_Disable_Function");
			}

			if (prog.hasFgWaitVN ||
				prog.hasBg1WaitVN ||
				prog.hasBg2WaitVN ||
				prog.hasFgWaitDN ||
				prog.hasBg1WaitDN ||
				prog.hasBg2WaitDN ||
				prog.hasFgWaitAN ||
				prog.hasBg1WaitAN ||
				prog.hasBg2WaitAN ||
				programConfig.hasFgWaitPN ||
				programConfig.hasBg1WaitPN ||
				programConfig.hasBg2WaitPN)
			{
				brg.OutputDirective("#define Wait_Function");
			}

			if (prog.hasFgWaitDN || prog.hasBg1WaitDN || prog.hasBg2WaitDN || prog.hasAllWaitDN)
			{
				brg.OutputDirective("#define WaitDN_Function");
			}
			if (prog.hasFgWaitDN)
			{
				brg.OutputDirective("#define FG_WaitDN_Function");
			}
			if (prog.hasBg1WaitDN)
			{
				brg.OutputDirective("#define BG1_WaitDN_Function");
			}
			if (prog.hasBg2WaitDN)
			{
				brg.OutputDirective("#define BG2_WaitDN_Function");
			}
			if (prog.hasAllWaitDN)
			{
				brg.OutputDirective("#define ALL_WaitDN_Function");
			}

			if (prog.hasFgWaitVN || prog.hasBg1WaitVN || prog.hasBg2WaitVN)
			{
				brg.OutputDirective("#define WaitVN_Function");
			}
			if (prog.hasFgWaitVN)
			{
				brg.OutputDirective("#define FG_WaitVn_Function");
			}
			if (prog.hasBg1WaitVN)
			{
				brg.OutputDirective("#define BG1_WaitVN_Function");
			}
			if (prog.hasBg2WaitVN)
			{
				brg.OutputDirective("#define BG2_WaitVN_Function");
			}

			if (prog.hasFgWaitVN || prog.hasFgWaitMN || prog.hasFgWaitTN || prog.hasFgWaitDN || prog.hasFgWaitAN ||
				programConfig.hasFgWaitPN)
			{
				brg.OutputDirective("#define FG_WAIT_Function");
			}
			if (prog.hasBg1WaitVN || prog.hasBg1WaitMN || prog.hasBg1WaitTN || prog.hasBg1WaitDN || prog.hasBg1WaitAN ||
				programConfig.hasBg1WaitPN)
			{
				brg.OutputDirective("#define BG1_WAIT_Function");
			}
			if (prog.hasBg2WaitVN || prog.hasBg2WaitMN || prog.hasBg2WaitTN || prog.hasBg2WaitDN || prog.hasBg2WaitAN ||
				programConfig.hasBg2WaitPN)
			{
				brg.OutputDirective("#define BG2_WAIT_Function");
			}

			if (prog.hasStopD1 || prog.hasStopD2 || prog.hasStopD3)
			{
				brg.OutputDirective("#define StopD_Function");
			}
			if (prog.hasStopD1 || prog.hasFgDelay)
			{
				brg.OutputDirective("#define StopD1_Function");
			}
			if (prog.hasStopD2 || prog.hasBg1Delay)
			{
				brg.OutputDirective("#define StopD2_Function");
			}
			if (prog.hasStopD3 || prog.hasBg2Delay)
			{
				brg.OutputDirective("#define StopD3_Function");
			}

			if (prog.hasPauseD1 ||
				prog.hasPauseD2 ||
				prog.hasPauseD3 ||
				(prog.hasPause1 && prog.hasFgDelay) ||
				(prog.hasPause2 && prog.hasBg1Delay) ||
				(prog.hasPause3 && prog.hasBg2Delay))
			{
				brg.OutputDirective("#define PauseD_Function");
			}

			if (prog.hasPauseD1 || prog.hasPause1)
			{
				if (prog.hasFgDelay)
				{
					brg.OutputDirective("#define PauseD1_Function");
				}
			}

			if (prog.hasPauseD2 || prog.hasPause2)
			{
				if (prog.hasBg1Delay)
				{
					brg.OutputDirective("#define PauseD2_Function");
				}
			}

			if (prog.hasPauseD3 || prog.hasPause3)
			{
				if (prog.hasBg2Delay)
				{
					brg.OutputDirective("#define PauseD3_Function");
				}
			}

			if (prog.hasResumeD1 ||
				prog.hasResumeD2 ||
				prog.hasResumeD3 ||
				(prog.hasPause1 && prog.hasFgDelay) ||
				(prog.hasPause2 && prog.hasBg1Delay) ||
				(prog.hasPause3 && prog.hasBg2Delay))
			{
				brg.OutputDirective("#define ResumeD_Function");
			}

			if (prog.hasResumeD1 || prog.hasResume1)
			{
				if (prog.hasFgDelay)
				{
					brg.OutputDirective("#define ResumeD1_Function");
				}
			}

			if (prog.hasResumeD2 || prog.hasResume2)
			{
				if (prog.hasBg1Delay)
				{
					brg.OutputDirective("#define ResumeD2_Function");
				}
			}

			if (prog.hasResumeD3 || prog.hasResume3)
			{
				if (prog.hasBg2Delay)
				{
					brg.OutputDirective("#define ResumeD3_Function");
				}
			}

			// Action_Function covers action playback in any group, AIO variants, pause and resume
			// of actions, and wait-AN. The per-kind defines inside it are written only when some
			// playback flag is set.
			if (prog.hasFgPlayA ||
				prog.hasFgPlayAS ||
				prog.hasBg1PlayA ||
				prog.hasBg1PlayAS ||
				prog.hasBg2PlayA ||
				prog.hasBg2PlayAS ||
				prog.hasPauseA ||
				prog.hasResumeA ||
				prog.hasFgWaitAN ||
				prog.hasBg1WaitAN ||
				prog.hasBg2WaitAN ||
				prog.hasFgPlayA_AIO ||
				prog.hasBg1PlayA_AIO ||
				prog.hasBg2PlayA_AIO||
				prog.hasFgPlayAS_AIO ||
				prog.hasBg1PlayAS_AIO ||
				prog.hasBg2PlayAS_AIO)
			{
				brg.OutputDirective("#define Action_Function");
				if (prog.hasFgPlayA ||
					prog.hasFgPlayAS ||
					prog.hasBg1PlayA ||
					prog.hasBg1PlayAS ||
					prog.hasBg2PlayA ||
					prog.hasBg2PlayAS ||
					prog.hasFgPlayA_AIO ||
				    prog.hasBg1PlayA_AIO ||
				    prog.hasBg2PlayA_AIO ||
				    prog.hasFgPlayAS_AIO ||
				    prog.hasBg1PlayAS_AIO ||
				    prog.hasBg2PlayAS_AIO)
				{
					if (prog.hasFgPlayA)
					{
						brg.OutputDirective("#define FG_PlayA_Function");
					}
					if (prog.hasBg1PlayA)
					{
						brg.OutputDirective("#define BG1_PlayA_Function");
					}
					if (prog.hasBg2PlayA)
					{
						brg.OutputDirective("#define BG2_PlayA_Function");
					}
					if (prog.hasFgPlayAS)
					{
						brg.OutputDirective("#define FG_PlayAS_Function");
					}
					if (prog.hasBg1PlayAS)
					{
						brg.OutputDirective("#define BG1_PlayAS_Function");
					}
					if (prog.hasBg2PlayAS)
					{
						brg.OutputDirective("#define BG2_PlayAS_Function");
					}
					if (prog.hasFgPlayA_AIO)
					{
						brg.OutputDirective("#define FG_PlayA_VIO_Function");
					}
					if (prog.hasBg1PlayA_AIO)
					{
						brg.OutputDirective("#define BG1_PlayA_VIO_Function");
					}
					if (prog.hasBg2PlayA_AIO)
					{
						brg.OutputDirective("#define BG2_PlayA_VIO_Function");
					}
					if (prog.hasFgPlayAS_AIO)
					{
						brg.OutputDirective("#define FG_PlayAS_VIO_Function");
					}
					if (prog.hasBg1PlayAS_AIO)
					{
						brg.OutputDirective("#define BG1_PlayAS_VIO_Function");
					}
					if (prog.hasBg2PlayAS_AIO)
					{
						brg.OutputDirective("#define BG2_PlayAS_VIO_Function");
					}
				}
			}

			if (prog.hasFgWaitAN || prog.hasBg1WaitAN || prog.hasBg2WaitAN)
			{
				brg.OutputDirective("#define WaitAN_Function");
			}
			if (prog.hasFgWaitAN)
			{
				brg.OutputDirective("#define FG_WaitAN_Function");
			}
			if (prog.hasBg1WaitAN)
			{
				brg.OutputDirective("#define BG1_WaitAN_Function");
			}
			if (prog.hasBg2WaitAN)
			{
				brg.OutputDirective("#define BG2_WaitAN_Function");
			}
			if (prog.hasAllWaitAN)
			{
				brg.OutputDirective("#define ALL_WaitAN_Function");
			}

			// Action channels are numbered from 1, and channel n sets bit n-1. Example: channels 1
			// and 3 give 1|4 = 5, written as "0x5". With no channels the alias is "0x0".
			var channel = 0;
			foreach (var ch in prog.actionChannels)
			{
				channel |= (1 << (ch - 1));
			}
			brg.OutputAlias("Action_Channel", "0x" + channel.ToString("X"));

			// QIO output flags exist only for ports A and B, and are written only when some QIO
			// pin lies on that port.
			if (qioService.Pins.Any((pin) => pin.Port == MicronPort.A))
			{
				brg.OutputAlias("PA_QIO_OUTPUT", "0x1");
			}
			if (qioService.Pins.Any((pin) => pin.Port == MicronPort.B))
			{
				brg.OutputAlias("PB_QIO_OUTPUT", "0x1");
			}

			if (prog.hasPAFD)
			{
				brg.OutputAlias("PA_FD_Function", "0x1");
			}
			if (prog.hasPBFD)
			{
				brg.OutputAlias("PB_FD_Function", "0x1");
			}

			if (actionSettings.Compression)
			{
				brg.OutputDirective("#define Action_Period_Function");
			}

			// Port AIO
			var pinsOfPort = new Dictionary<MicronPort, int>();

			// Every port that has any mapped pin gets an AIO_INVERT entry, even when its value
			// stays 0. A bit is set only for output pins marked OutputBusyLow.
			foreach (var pin in prog.IOPinMapping.Pins)
			{
				int value = 0;
				if (pinsOfPort.ContainsKey(pin.Port))
				{
					value = pinsOfPort[pin.Port];
				}
				if (pin.Mode == PinMode.OUTPUT)
				{
					if (pin.OutputBusyLow)
					{
						value |= (1 << pin.Feet);
					}
				}
				pinsOfPort[pin.Port] = value;
			}
			foreach (var portPins in pinsOfPort)
			{
				brg.OutputAlias(string.Format("{0}_AIO_INVERT", portPins.Key.ToString()), "0x" + portPins.Value.ToString("X"));
			}

			var vdxService = prog.Context.ServiceProvider.GetService<IVdxService>();
			var actionService = prog.Context.ServiceProvider.GetService<IActionService>();

			// Keeps ports A to H, in that order, that carry at least one VDX pin or action pin.
			var intAct = new List<MicronPort>();
			intAct.AddRange(new MicronPort[] { MicronPort.A, MicronPort.B, MicronPort.C, MicronPort.D, MicronPort.E, MicronPort.F, MicronPort.G, MicronPort.H }.Where(o => vdxService.VdxPins.Any(p => p.Port == o) ||
				actionService.Pins.Any(p => p.Name.Port == o)));

			//port vio
			for (int index = 0; index < 8; index++)
			{
				// Slots P1_AIO to P8_AIO are filled in order with the active port names; unused
				// slots get "0". Example: active ports B and D give P1_AIO=B, P2_AIO=D, and "0"
				// for P3 to P8.
				string value = string.Format("P{0}_AIO", index + 1); // Get each port's AIO string; 
				brg.OutputAlias(value, index >= intAct.Count ? "0" : intAct.ElementAt(index) + "");
			}

			//Active port type;

			for (int index = 0; index < 8; index++)
			{
				// ACTION1_TYPE to ACTION8_TYPE take the matching channel flag and are written only
				// when that flag is positive. The value is bare hex digits with no "0x" prefix.
				string strAliasName = string.Format("ACTION{0}_TYPE ", index + 1);  
				if (index == 0 && prog.actionchannelflag1 > 0)
				{
					brg.OutputAlias(strAliasName, prog.actionchannelflag1.ToString("X"));
				}
				if (index == 1 && prog.actionchannelflag2 > 0)
				{
					brg.OutputAlias(strAliasName, prog.actionchannelflag2.ToString("X"));
				}
				if (index == 2 && prog.actionchannelflag3 > 0)
				{
					brg.OutputAlias(strAliasName, prog.actionchannelflag3.ToString("X"));
				}
				if (index == 3 && prog.actionchannelflag4 > 0)
				{
					brg.OutputAlias(strAliasName, prog.actionchannelflag4.ToString("X"));
				}
				if (index == 4 && prog.actionchannelflag5 > 0)
				{
					brg.OutputAlias(strAliasName, prog.actionchannelflag5.ToString("X"));
				}
				if (index == 5 && prog.actionchannelflag6 > 0)
				{
					brg.OutputAlias(strAliasName, prog.actionchannelflag6.ToString("X"));
				}
				if (index == 6 && prog.actionchannelflag7 > 0)
				{
					brg.OutputAlias(strAliasName, prog.actionchannelflag7.ToString("X"));
				}
				if (index == 7 && prog.actionchannelflag8 > 0)
				{
					brg.OutputAlias(strAliasName, prog.actionchannelflag8.ToString("X"));
				}
			}

			if (prog.QioCustom != null)
			{
				brg.OutputDirective("#define QIO_CUSTOM_Function");
			}

			var supportQio = false;
			// A value of 3 is written when any voice file supports QIO or wave marks; otherwise 0.
			supportQio = prog.VoiceFiles.Any((o) => o.Value.SupportQIO || o.Value.SupportWavemark);

			brg.OutputAlias("QIO_WAVEMARK", supportQio ? "3" : "0");
			brg.OutputBlankLine();

			var special_timer_path = 0;
			// A timer path counts only when it exists and has steps. Each rate adds its own bit:
			// 256us 0x01, 512us 0x02, 1ms 0x04, 2ms 0x08, 4ms 0x10. Example: 1ms and 4ms paths
			// give 0x14.
			Func<string, bool> checkPath = (string path) => prog.Paths.ContainsKey(path) && prog.Paths[path].StepsImpl.Count > 0;
			if (checkPath("4ms"))
			{
				special_timer_path += 0x10;
			}
			if (checkPath("2ms"))
			{
				special_timer_path += 0x08;
			}
			if (checkPath("1ms"))
			{
				special_timer_path += 0x04;
			}
			if (checkPath("256us"))
			{
				special_timer_path += 0x01;
			}
			if (checkPath("512us"))
			{
				special_timer_path += 0x02;
			}
			brg.OutputAlias("SPECIAL_TIMER_PATH  ", "0x" + special_timer_path.ToString("X"));

			// Only the 1 MHz clock sets the value to 1, written as "0x1". Any other clock leaves
			// -1 in both the alias and the remark.
			var clockOption = -1;
			string remark;
			if (prog.Option.Clock == SystemClock.CLOCK_1MHZ)
			{
				clockOption = 1;
			}
			remark = string.Format("System Clock =  {0}MHz", clockOption);
			brg.OutputAlias("CLOCK", string.Format("0x{0:X}", clockOption), remark);

			if (prog.hasUseActionMark == true)
			{
				brg.OutputDirective("#define Action_Mark_Function");
			}

			// Pull High Resistor
			if (prog.IOPinMapping.PullHighResistor == PullHighR.No)
			{
				brg.OutputAlias("Pull_High_Resistor", "1");
			}
			if (prog.IOPinMapping.PullHighResistor == PullHighR.Yes)
			{
				brg.OutputAlias("Pull_High_Resistor", "0");
			}

			if (prog.HasActionLoop)
			{
				int loopValue = 0;
				// Builds an 8-bit mask where bit i is set when ActionLoop[i] is true. Example:
				// loops on 0 and 2 give 0x5. The hex is lower-case here.
				for (int i = 7; i >= 0; i--)
				{
					if (prog.ActionLoop[i]) loopValue = loopValue + (1 << i);
				}
				brg.OutputDirective("#define\tAction_Loop_Function");
				brg.OutputAlias("Action_Loop_Channel", "0x" + loopValue.ToString("x"));
			}

			// Serial control
			brg.OutputAlias("SCRX", prog.Option.SerialControlMode == SerialControlMode.SERIAL_INPUT ? "1" : "0");
			// The clock pin aliases are written whenever the option is set, whatever the serial
			// mode. The values are the port name, the decimal bit value of the foot, and the port
			// name with "IO" appended. Example: foot 3 gives C_SCRX_CLK 8.
			if (prog.Option.IsOptionSet(OptionId.SerialControlClock))
			{
				PinName pn = prog.Option.SerialControlClock;
				brg.OutputAlias("P_SCRX_CLK", pn.Port.ToString());
				brg.OutputAlias("C_SCRX_CLK", "" + (1 << pn.Feet));
				brg.OutputAlias("P_SCRX_CLK_CT", pn.Port.ToString() + "IO");
			}
			else
			{
				brg.OutputAlias("P_SCRX_CLK", "0");
				brg.OutputAlias("C_SCRX_CLK", "0");
				brg.OutputAlias("P_SCRX_CLK_CT", "0");
			}

			// Unlike the clock pin, the data pin aliases also require serial input mode. Otherwise
			// all three are "0".
			if (prog.Option.SerialControlMode == SerialControlMode.SERIAL_INPUT && prog.Option.IsOptionSet(OptionId.SerialControlData))
			{
				PinName pn = prog.Option.SerialControlData;
				brg.OutputAlias("P_SCRX_DAT", pn.Port.ToString());
				brg.OutputAlias("C_SCRX_DAT", "" + (1 << pn.Feet));
				brg.OutputAlias("P_SCRX_DAT_CT", pn.Port.ToString() + "IO");
			}
			else
			{
				brg.OutputAlias("P_SCRX_DAT", "0");
				brg.OutputAlias("C_SCRX_DAT", "0");
				brg.OutputAlias("P_SCRX_DAT_CT", "0");
			}

			// SCRX_PATH is 1 only in serial input mode with an SC_RX path present. The path's step
			// count is not checked here, unlike the other special paths.
			if (prog.Paths.ContainsKey("SC_RX"))
			{
				if (prog.Option.SerialControlMode == SerialControlMode.SERIAL_INPUT)
				{
					brg.OutputAlias("SCRX_PATH", "1");
				}
				else
				{
					brg.OutputAlias("SCRX_PATH", "0");
				}
			}
			else
			{
				brg.OutputAlias("SCRX_PATH", "0");
			}

			// Defintion elements
			foreach (var element in collectors.OfType<INyasmDefinitionProvider>().SelectMany((o) => o.Definitions))
			{
				foreach (var line in formatterProvider.Format(element))
				{
					brg.Output(line);
				}
			}
		}

		/// <summary>
		/// Writes D_MKEY_DbTime. With no matrix pins it is the raw Debounce option. Otherwise the
		/// debounce, scaled by 1000, is raised to at least (inputs+2) times the per-input scan time
		/// whenever it is shorter than one full scan. It is then rounded up to a multiple of 4000
		/// and scaled back down by 1000.
		/// </summary>
		private void collectMatrixDebounce(IRenderBridge brg, QCodeProgramOld prog)
		{
			var option = prog.Option;
			var ioInfo = prog.IOPinMapping;
			int debounceTime = option.Debounce;
			if (ioInfo.MatrixPins.Any())
			{
				int vscanTime = (int)option.GetValue(OptionId.MatrixKeyScanDelay) * 1000;
				// An unlisted scan-delay value leaves 0. S1050US maps to 1024 and S1500US to 1536.
				int scanDelayTime = 0;
				switch ((MatrixScanDelay)option.GetValue(OptionId.MatrixKeyScanDelayBetweenOutputPin))
				{
					case MatrixScanDelay.S256US:
						scanDelayTime = 256;
						break;
					case MatrixScanDelay.S512US:
						scanDelayTime = 512;
						break;
					case MatrixScanDelay.S768US:
						scanDelayTime = 768;
						break;
					case MatrixScanDelay.S1050US:
						scanDelayTime = 1024;
						break;
					case MatrixScanDelay.S1500US:
						scanDelayTime = 1536;
						break;
				}
				int userDebounceTimeMs = option.Debounce * 1000;

				// Counts distinct matrix input pins, with GND counted as one entry if present.
				// Example: 2 inputs, scan delay 2 and S512US give a full scan of 2*(2000+512) =
				// 5024.
				int vscanNum = ioInfo.MatrixPins.Select((o) => o.Item1).Distinct().Count();
				int scanTimeMs = vscanNum * (vscanTime + scanDelayTime);
				// Continuing the example, a Debounce of 4 gives 4000, which is below 5024. It
				// becomes (2+2)*2512 = 10048, rounds up to 12000, and writes 12. A Debounce of 10
				// stays at 10000, rounds to 12000, and also writes 12.
				if (userDebounceTimeMs < scanTimeMs)
				{
					userDebounceTimeMs = (vscanNum + 2) * (vscanTime + scanDelayTime);
				}

				userDebounceTimeMs = ((userDebounceTimeMs / 4000 + (userDebounceTimeMs % 4000 > 0 ? 1 : 0)) * 4000);
				debounceTime = userDebounceTimeMs / 1000;
			}
			brg.OutputAlias("D_MKEY_DbTime", debounceTime.ToString());
		}

		/// <summary>
		/// Called by subclasses. When rolling code is used, it first reserves zeroed words at
		/// addresses 0x0E and 0x0F. It then writes the config-block file from the profile's
		/// generated option data and adds its name to the program's GarbageFiles list.
		/// </summary>
		protected void renderConfigBlock()
		{
			//rolling code
			if (prog.hasRollingCode)
			{
				brg.OutputDirective("org 0x0E");
				brg.OutputCommand("dw", 0); //init rolling counter

				brg.OutputDirective("org 0x0F");
				brg.OutputCommand("dw", 0);
			}

			// Generate configblock file
			var configData = prog.Profile.GenerateOption(prog);
			var cbFileWriter = context.ServiceProvider.GetService<ICbFileWriter>();
			var opService = context.ServiceProvider.GetService<IOptionService>();
			// The writer gets the chip body id, the package test mode and the NY4 package-test
			// input and output pins together with the config data.
			cbFileWriter.Write(opService.Body.Id, configData, opService.PackageTestMode, Info.PackageTestInputPinNY4, Info.PackageTestOutputPinNY4);
			prog.Context.GarbageFiles.Add(context.CbFileName);
		}

		/// <summary>
		/// Each table gets its prefixed label, then one dw command per row carrying the NumberValue
		/// of every operand in that row, and a blank line after the table. The heading is written
		/// only when tables exist.
		/// </summary>
		private void renderTables()
		{
			if (prog.Tables.Count > 0)
			{
				brg.OutputBlockComment("TABLE DATA");
			}
			foreach (var table in prog.Tables)
			{
				QCodeTable t = table.Value;
				brg.OutputLabel(RenderFormat.TABLE_PREFIX + table.Key);
				List<Operand[]> data = t.Data;
				for (int i = 0; i < data.Count; i++)
				{
					List<object> operaRuntime = new List<object>();
					foreach (var item in t.Data[i])
					{
						operaRuntime.Add(item.NumberValue);
					}
					brg.OutputCommand("dw", operaRuntime.ToArray());
				}
				brg.OutputBlankLine();
			}
		}

		/// <summary>
		/// Virtual so chip variants can change register output. With no registers nothing is
		/// written, including the register-page block. A page heading is written whenever a
		/// register's page differs from the one before it, so same-page registers share a heading
		/// only when they are adjacent.
		/// </summary>
		protected virtual void renderReservedRegisters()
		{
			if (prog.Registers.Count == 0)
			{
				return;
			}
			brg.OutputBlockComment("Reserved Registers");

			int lastPage = -1;

			List<int> scrxDataRegisters = new List<int>();

			foreach (var reg in prog.Registers)
			{
				// register page
				if (reg.Page != lastPage)
				{
					brg.OutputBlockComment(string.Format("Page {0}", reg.Page));
					lastPage = reg.Page;
				}
				brg.OutputAlias(reg.Name, "0x" + reg.Address.ToString("X"));

				// The four serial-receive data register names are matched case-insensitively. The
				// lowest of their addresses becomes the base alias R_SCRX_DAT.
				if (string.Compare(reg.Name, "R_SCRX_DAT0", true) == 0 ||
					string.Compare(reg.Name, "r_scrx_dat1", true) == 0 ||
					string.Compare(reg.Name, "r_scrx_dat2", true) == 0 ||
					string.Compare(reg.Name, "r_scrx_dat3", true) == 0)
				{
					scrxDataRegisters.Add(reg.Address);
				}

				// user register
				if (reg.IsUserRegister)
				{
					// A user register rN also gets an "x" alias for its pair: N/2, with "l" for
					// even N and "h" for odd. Example: r4 gives x2l and r5 gives x2h, each
					// pointing at that register's own address.
					int registerNumber = StringUtils.ParseInteger(reg.Name.Replace("r", ""));
					string name = "x" + (registerNumber / 2).ToString();
					if (registerNumber % 2 == 0)
					{
						name += "l";
					}
					else
					{
						name += "h";
					}
					brg.OutputAlias(name, "0x" + reg.Address.ToString("X"));
				}
			}

			if (scrxDataRegisters.Count > 0)
			{
				brg.OutputAlias("R_SCRX_DAT", "0x" + (scrxDataRegisters.Min()).ToString("X"));
			}

			brg.OutputBlankLine();

			// page
			brg.OutputBlockComment("Reserved Register Pages");
			// Register pages whose key is a user page are left out. Each remaining page is written
			// as its key's and value's ToString text.
			foreach (var page in prog.RegisterPages)
			{
				if (!page.Key.IsUser)
				{
					brg.OutputAlias(page.Key.ToString(), page.Value.ToString());
				}
			}
			brg.OutputBlankLine();
		}
	}
}
