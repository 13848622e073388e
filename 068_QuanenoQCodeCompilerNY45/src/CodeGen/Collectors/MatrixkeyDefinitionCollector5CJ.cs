/*
 * Turns the input-state table into matrix-key dispatch code in the Nyasm assembly form. Collect
 * pairs each state's per-key paths with the matrix pin pair at the same position. Non-empty up
 * paths go into the falling table and down paths into the rising table. From these tables it
 * builds per-port press/release macros and per-key routines that choose a target path label from
 * the current input state id. Routines and Macros stay empty until Collect runs, and Collect does
 * not clear the fields, so a second call adds to what the first built.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
	/// <summary>
	/// Matrix key definition info collector.
	/// </summary>
    internal class MatrixkeyDefinitionCollector5CJ : INyasmMacroProvider, INyasmContentProvider, INyasmRoutineProvider
	{
		/// <summary>
		/// Falling entries.
		/// </summary>
		private Dictionary<Tuple<PinName, PinName>, ScankeyEntry> fallingEntries = new Dictionary<Tuple<PinName, PinName>, ScankeyEntry>();
		/// <summary>
		/// Rising entries.
		/// </summary>
		private Dictionary<Tuple<PinName, PinName>, ScankeyEntry> risingEntries = new Dictionary<Tuple<PinName, PinName>, ScankeyEntry>();
		/// <summary>
		/// Definitions.
		/// </summary>
		private List<INyasmDefinition> defs = new List<INyasmDefinition>();
		/// <summary>
		/// Macros.
		/// </summary>
		private List<INyasmCodeCollection> macros = new List<INyasmCodeCollection>();
		/// <summary>
		/// Codes.
		/// </summary>
		private List<INyasmCodeCollection> codes = new List<INyasmCodeCollection>();

		/// <summary>
		/// Gets routines.
		/// </summary>
		public IEnumerable<INyasmCodeCollection> Routines
		{
			// After Collect this starts with the l_mk_exit block, then the falling routines, then
			// the rising routines, each present only if non-empty.
			get { return this.codes; }
		}

		/// <summary>
		/// Gets macros.
		/// </summary>
		public IEnumerable<INyasmCodeCollection> Macros
		{
			get { return this.macros; }
		}

		/// <summary>
		/// Collects code information.
		/// </summary>
		/// <param name="provider"></param>
		public void Collect(IServiceProvider provider)
		{
			var sstServices = provider.GetService<IInputStateService>();
			var ioPinInfo = provider.GetService<INY45IoInfo>();

			// 入力キーの最大値
			int maxInput = 0;
			// The highest state id decides whether ids fit one nibble (0–15) or need the two-level
			// dispatch built further down.
			foreach (var sst in sstServices.Items)
			{
				if (sst.Id > maxInput)
				{
					maxInput = sst.Id;
				}

				// The path's position picks the matrix pin, so path i belongs to MatrixPins[i].
				// Positions past the pin list give null and are skipped.
				foreach (var ipTuple in sst.Paths.Select((o, index) => new Tuple<IQCodeInputStatePath, int>(o, index)))
				{
					var index = ipTuple.Item2;
					var ip = ipTuple.Item1;

					var pinTpl = ioPinInfo.MatrixPins.ElementAtOrDefault(index);

					if (pinTpl != null && !ip.IsNoPath)
					{
						string fallingPath = ip.UpPath;
						string risingPath = ip.DownPath;

						// An empty path or "x" (in any case) adds no entry for that edge.
						if (!string.IsNullOrEmpty(fallingPath) && string.Compare("x", fallingPath, true) != 0)
						{
							// Nothing --> fallingEntries を作る
							if (!fallingEntries.Keys.Any(o => o.Item1 == pinTpl.Item1 && o.Item2 == pinTpl.Item2))
							{
								// The first state that uses a pin pair creates its entry, and
								// later states append to it, so one entry can hold paths from many
								// states.
								fallingEntries[pinTpl] = new ScankeyEntry();
							}
							fallingEntries[pinTpl].AddStatePath(sst.Id, fallingPath);
						}
						if (!string.IsNullOrEmpty(risingPath) && string.Compare("x", risingPath, true) != 0)
						{
							// # --> risingEntries を作る
							if (!risingEntries.Keys.Any(o => o.Item1 == pinTpl.Item1 && o.Item2 == pinTpl.Item2))
							{
								risingEntries[pinTpl] = new ScankeyEntry();
							}
							risingEntries[pinTpl].AddStatePath(sst.Id, risingPath);	
						}
					}
				}
			}

			// press マクロ
			var pressMacros = new NyasmCodeCollection();
			// Pin/port pairs that no state uses still get both macros, with all four slots set to
			// @@main, so every matrix port name stays defined.
			foreach (var pin2Port in ioPinInfo.MatrixPins.Select(o => new Tuple<PinName, MicronPort>(o.Item1, o.Item2.Port)).Distinct())
			{
				if (!fallingEntries.Any(o => o.Key.Item1 == pin2Port.Item1 && o.Key.Item2.Port == pin2Port.Item2) && 
				    !risingEntries.Any(o => o.Key.Item1 == pin2Port.Item1 && o.Key.Item2.Port == pin2Port.Item2))
				{
					// GND is written as "Gnd"; any other pin is its port followed by its feet
					// number.
					var pin = pin2Port.Item1 == PinName.GND ? "Gnd" : string.Format("{0}{1}", pin2Port.Item1.Port, pin2Port.Item1.Feet);

					// The macro name drops the first character of the port string and has no
					// separator before it. This differs from the per-key label format used for the
					// slot targets.
					pressMacros.AddCode(new NyasmCommand("m_mkey_" + pin + pin2Port.Item2.ToString().Substring(1) + "_press",
						new NyasmIdentifierExpression("@@main"),
						new NyasmIdentifierExpression("@@main"),
						new NyasmIdentifierExpression("@@main"),
						new NyasmIdentifierExpression("@@main")
					));

					pressMacros.AddCode(new NyasmCommand("m_mkey_" + pin + pin2Port.Item2.ToString().Substring(1) + "_release",
						new NyasmIdentifierExpression("@@main"),
						new NyasmIdentifierExpression("@@main"),
						new NyasmIdentifierExpression("@@main"),
						new NyasmIdentifierExpression("@@main")
					));
				}
			}

			// The trailing separator and the collection are added only when at least one macro was
			// produced.
			if (pressMacros.CodeCount > 0)
			{
				pressMacros.AddCode(NyasmLineSeparator.Instance);
				this.macros.Add(pressMacros);
			}

			// release マクロ
			var releaseMacros = new NyasmCodeCollection();
			// One press/release macro pair per distinct pin and port that has a falling or rising
			// entry. The key's feet picks which of the four slots is filled.
			foreach (var pinToPort in fallingEntries.Keys.Concat(risingEntries.Keys).Select(o => new Tuple<PinName, MicronPort>(o.Item1, o.Item2.Port)).Distinct())
			{
				// Slots are indexed by Feet, so keys with feet 0–3 fit. Any other value throws
				// IndexOutOfRangeException here.
				bool[] release = new bool[4];
				bool[] releasing = new bool[4];

				foreach (var entry in fallingEntries.Where(o => o.Key.Item1 == pinToPort.Item1 && o.Key.Item2.Port == pinToPort.Item2))
				{
					release[entry.Key.Item2.Feet] = true;
				}

				foreach (var entry in risingEntries.Where(o => o.Key.Item1 == pinToPort.Item1 && o.Key.Item2.Port == pinToPort.Item2))
				{
					releasing[entry.Key.Item2.Feet] = true;
				}

				var pin = pinToPort.Item1 == PinName.GND ? "Gnd" : string.Format("{0}{1}", pinToPort.Item1.Port, pinToPort.Item1.Feet);

				// Slot n names the label "m_mkey_{pin}_{port}{n}_press" emitted by the falling
				// routines below, but only when that key has a falling entry. Otherwise the slot
				// falls back to @@main.
				releaseMacros.AddCode(new NyasmCommand("m_mkey_" + pin + pinToPort.Item2.ToString().Substring(1) + "_press",
					new NyasmIdentifierExpression(release[0] ? string.Format("m_mkey_{0}_{1}0_press", pin, pinToPort.Item2) : "@@main"),
					new NyasmIdentifierExpression(release[1] ? string.Format("m_mkey_{0}_{1}1_press", pin, pinToPort.Item2) : "@@main"),
					new NyasmIdentifierExpression(release[2] ? string.Format("m_mkey_{0}_{1}2_press", pin, pinToPort.Item2) : "@@main"),
					new NyasmIdentifierExpression(release[3] ? string.Format("m_mkey_{0}_{1}3_press", pin, pinToPort.Item2) : "@@main")
				));
				// Mirrors the press macro, using rising entries and the "_release" labels.
				releaseMacros.AddCode(new NyasmCommand("m_mkey_" + pin + pinToPort.Item2.ToString().Substring(1) + "_release",
					new NyasmIdentifierExpression(releasing[0] ? string.Format("m_mkey_{0}_{1}0_release", pin, pinToPort.Item2) : "@@main"),
					new NyasmIdentifierExpression(releasing[1] ? string.Format("m_mkey_{0}_{1}1_release", pin, pinToPort.Item2) : "@@main"),
					new NyasmIdentifierExpression(releasing[2] ? string.Format("m_mkey_{0}_{1}2_release", pin, pinToPort.Item2) : "@@main"),
					new NyasmIdentifierExpression(releasing[3] ? string.Format("m_mkey_{0}_{1}3_release", pin, pinToPort.Item2) : "@@main")
				));
			}

			if (releaseMacros.CodeCount > 0)
			{
				releaseMacros.AddCode(NyasmLineSeparator.Instance);
				this.macros.Add(releaseMacros);
			}

			// press, release に対応するバクロ

			// falling
			var fColl = new NyasmCodeCollection();
			foreach (var entry in fallingEntries)
			{
				var key = entry.Key;
				var value = entry.Value;

				var pin = key.Item1 == PinName.GND ? "Gnd" : string.Format("{0}{1}", key.Item1.Port, key.Item1.Feet);

				fColl.AddCode(new NyasmLabel(string.Format("m_mkey_{0}_{1}{2}_press", pin, key.Item2.Port, key.Item2.Feet)));

				var highSets = new List<int>();

				// Above 15, an id is split into its high nibble, dispatched on INPUT_STATE2, and
				// its low nibble, dispatched on INPUT_STATE1. For example, with maxInput 37, state
				// 37 gives high 2 and low 5. The first CAJE sends 2 to "_press_2", where a CAJE on
				// 5 selects the path.
				if (maxInput > 15)
				{
					foreach (var sPathTuple in value.StatePaths)
					{
						var highSet = (sPathTuple.Item1 >> 4) & 0xf;
						if (!highSets.Contains(highSet))
						{
							highSets.Add(highSet);
						}
					}

					// MPG #261
					fColl.AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage.INPUT_STATE2_PAGE)));
					fColl.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName.INPUT_STATE2)));
					foreach (var highSet in highSets)
					{
						fColl.AddCode(new NyasmCommand(AsmCommandNY45.CAJE, CodegenHelper.AsExpression(highSet), CodegenHelper.AsExpression(string.Format("m_mkey_{0}_{1}{2}_press_{3}", pin, key.Item2.Port, key.Item2.Feet, highSet))));
					}
					fColl.AddCode(new NyasmCommand(AsmCommandNY45.XJMP, new NyasmIdentifierExpression("l_mk_exit")));
					fColl.AddCode(NyasmLineSeparator.Instance);
				}
				else
				{
					// Every id is at most 15 here, so a single block "_press_0" is built and each
					// id's low nibble is the id itself.
					highSets.Add(0);
				}

				foreach (var high in highSets)
				{
					// MPG #251
					fColl.AddCode(new NyasmLabel(string.Format("m_mkey_{0}_{1}{2}_press_{3}", pin, key.Item2.Port, key.Item2.Feet, high)));
					fColl.AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage.INPUT_STATE1_PAGE)));
					fColl.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName.INPUT_STATE1)));
					// Only the state paths whose high nibble matches this block are listed. Each
					// CAJE pairs the low nibble with the label that getTargetPath returns.
					foreach (var sPathTuple in value.StatePaths.Where(o => ((o.Item1 >> 4) & 0xf) == high))
					{
						fColl.AddCode(new NyasmCommand(AsmCommandNY45.CAJE, CodegenHelper.AsExpression(sPathTuple.Item1 & 0xf), getTargetPath(provider, sPathTuple.Item2)));
					}
					// Each block ends with a jump to l_mk_exit, which is reached when no listed
					// value was taken.
					fColl.AddCode(new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression("l_mk_exit")));
					fColl.AddCode(NyasmLineSeparator.Instance); // 分かりやすくセパレータを開ける
				}
				
			}
			if (fColl.CodeCount > 0)
			{
				this.codes.Add(fColl);
			}

			// rising
			var rColl = new NyasmCodeCollection();
			// Built exactly like the falling routines, but from risingEntries and with "_release"
			// labels, so the release macro slots resolve here.
			foreach (var entry in risingEntries)
			{
				var key = entry.Key;
				var value = entry.Value;

				var pin = key.Item1 == PinName.GND ? "Gnd" : string.Format("{0}{1}", key.Item1.Port, key.Item1.Feet);

				rColl.AddCode(new NyasmLabel(string.Format("m_mkey_{0}_{1}{2}_release", pin, key.Item2.Port, key.Item2.Feet)));

				var highSets = new List<int>();

				if (maxInput > 15)
				{
					foreach (var sPathTuple in value.StatePaths)
					{
						var highSet = (sPathTuple.Item1 >> 4) & 0xf;
						if (!highSets.Contains(highSet))
						{
							highSets.Add(highSet);
						}
					}

					// MPG #261
					rColl.AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage.INPUT_STATE2_PAGE)));
					rColl.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName.INPUT_STATE2)));
					foreach (var highSet in highSets)
					{
						rColl.AddCode(new NyasmCommand(AsmCommandNY45.CAJE, CodegenHelper.AsExpression(highSet), CodegenHelper.AsExpression(string.Format("m_mkey_{0}_{1}{2}_release_{3}", pin, key.Item2.Port, key.Item2.Feet, highSet))));
					}
					rColl.AddCode(new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression("l_mk_exit")));
					rColl.AddCode(NyasmLineSeparator.Instance);
				}
				else
				{
					highSets.Add(0);
				}

				foreach (var high in highSets)
				{
					// MPG #251
					rColl.AddCode(new NyasmLabel(string.Format("m_mkey_{0}_{1}{2}_release_{3}", pin, key.Item2.Port, key.Item2.Feet, high)));
					rColl.AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage.INPUT_STATE1_PAGE)));
					rColl.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName.INPUT_STATE1)));
					foreach (var sPathTuple in value.StatePaths.Where(o => ((o.Item1 >> 4) & 0xf) == high))
					{
						rColl.AddCode(new NyasmCommand(AsmCommandNY45.CAJE, CodegenHelper.AsExpression(sPathTuple.Item1 & 0xf), getTargetPath(provider, sPathTuple.Item2)));
					}
					rColl.AddCode(new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression("l_mk_exit")));
					rColl.AddCode(NyasmLineSeparator.Instance); // 分かりやすくセパレータを開ける
				}
			}
			if (rColl.CodeCount > 0)
			{
				this.codes.Add(rColl);
			}

			// l_mk_exit is created only when some routine exists, since only those routines jump
			// to it.
			if (this.codes.Count > 0)
			{
				var exitColl = new NyasmCodeCollection();
				exitColl.AddCode(new NyasmLabel("l_mk_exit"));
				exitColl.AddCode(new NyasmCommand(AsmCommandNY45.XJMP, new NyasmIdentifierExpression("@@main")));
				exitColl.AddCode(NyasmLineSeparator.Instance);
				// Inserting at index 0 puts the exit block before all falling and rising routines
				// in Routines.
				this.codes.Insert(0, exitColl);
			}
		}

		/// <summary>
		/// Get path
		/// </summary>
		/// <param name="provider"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		private INyasmExpression getTargetPath(IServiceProvider provider, string name)
		{
			// A name registered as a foreground path gets the foreground label format. Any other
			// name is formatted as a background path label, without checking that such a path
			// exists.
			var pathService = provider.GetService<IPathService>();
			return pathService.ContainsFgPath(name) ? CodegenHelper.AsExpression(RenderFormat.FormatPathLabel(name)) : CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(name));
		}
	}
}
