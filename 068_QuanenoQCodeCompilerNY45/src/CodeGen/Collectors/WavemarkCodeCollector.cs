/*
 * Generates NY45 assembly routines that route execution from a wave mark state to the label of one
 * of its paths. Collect builds one routine set per mark state and then a dispatcher under
 * @@WAVEMARK, appending both to the list exposed through Routines. Each routine loads a register,
 * compares it against constants with XCAJE, and ends with an XJMP to @@WAVEMARK_RET when nothing
 * matches. When a value may not fit in four bits, the match is split: one routine compares the
 * high nibble and jumps to a subroutine that compares the low nibble.
 */
using System; 
using System.Collections.Generic; 
using System.Linq; 
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services; 


namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors {


	internal class WavemarkCodeCollector : INyasmRoutineProvider, INyasmContentProvider {
		/// <summary>
		/// Set by Collect before statesCodes runs; when true, every state routine uses the
		/// two-nibble form.
		/// </summary>
		private bool markOver16;
		public IEnumerable<INyasmCodeCollection> Routines => this.codes;
		public void Collect(IServiceProvider provider) {
			IWavMarkService wavService = provider.GetService<IWavMarkService>();
			IPathService pathService = provider.GetService<IPathService>();
			// With no mark states nothing is added to codes, so no @@WAVEMARK label is emitted.
			if (!wavService.Items.Any()) { return; }
			IVoiceFileService voiceFileService = provider.GetService<IVoiceFileService>();
			// Path numbers start at 1, so a state with 16 paths has index 16 (0x10), which needs a
			// fifth bit; more than 15 paths therefore forces the split form.
			markOver16 = voiceFileService.MaxMarkNumber > 16 || wavService.Items.Any(state => state.Paths.Count > 15);
			// State routines go into codes before the dispatcher.
			this.codes.AddRange(statesCodes(wavService, pathService));
			this.codes.AddRange(dispatcherCodes(wavService)); }

		private IEnumerable<INyasmCodeCollection> dispatcherCodes(IWavMarkService service) {
			var codes = new List<INyasmCodeCollection>();
			var mainRoutine = new NyasmCodeCollection();
			// With more than 15 states the id is matched in two steps: the high nibble from
			// WAVEMARK_STATE2 selects @@WAVEMARK{high}, which matches the low nibble from
			// WAVEMARK_STATE1. For id 35 (0x23) the jump goes to @@WAVEMARK2, then on low nibble 3
			// to @@WAVEMARK_state35.
			if (service.Items.Count() > 15) {
				var subRoutines = new Dictionary<int, INyasmCodeCollection>();
				codes.AddRange(subRoutines.Select(o => o.Value));
				var highSet = new List<int>();
				foreach(var state in service.Items) {
					// Bits 4–7 of the id. highSet keeps first-seen order without duplicates, so
					// one subroutine is built per distinct high nibble.
					var high = (state.Id >> 4) & 0b1111;
					if (!highSet.Contains(high)) {
						highSet.Add(high);
					}
				}

				mainRoutine.AddCode(
					new NyasmLabel("@@WAVEMARK"),
					new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage.WAVEMARK_STATE2_PAGE)),
					new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName.WAVEMARK_STATE2))
				);
				foreach (var high in highSet) {
					mainRoutine.AddCode(
						new NyasmCommand(AsmCommandNY45.XCAJE, new NyasmNumberExpression(high, 16, 4), new NyasmIdentifierExpression($"@@WAVEMARK{high}"))
					);
					subRoutines[high] = new NyasmCodeCollection();
					subRoutines[high].AddCode(
						new NyasmLabel($"@@WAVEMARK{high}"),
						new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage.WAVEMARK_STATE1_PAGE)),
						new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName.WAVEMARK_STATE1))
					);
					// Only states sharing this high nibble are compared here, so each state id is
					// reached through a single subroutine.
					foreach (var state in service.Items.Where(o => ((0b1111 & (o.Id >> 4)) == high))) {
						subRoutines[high].AddCode(
							new NyasmCommand(AsmCommandNY45.XCAJE, new NyasmNumberExpression(state.Id & 0b1111, 16, 4), new NyasmIdentifierExpression($"@@WAVEMARK_state{state.Id}"))
						);
					}
					// An unmatched low nibble leaves through @@WAVEMARK_RET instead of running
					// into the next routine.
					subRoutines[high].AddCode(
						new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression("@@WAVEMARK_RET"))
					).AddCode(
						NyasmLineSeparator.Instance
					);
					// Subroutines enter codes ahead of the main routine, which is added at the
					// end.
					codes.Add(subRoutines[high]);
				}
				mainRoutine.AddCode(
					new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression("@@WAVEMARK_RET"))
				).AddCode(
					NyasmLineSeparator.Instance
				);
			} else {
				// With 15 or fewer states, one routine reads WAVEMARK_STATE1 and compares each
				// whole state id.
				mainRoutine.AddCode(
					new NyasmLabel("@@WAVEMARK"),
					new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage.WAVEMARK_STATE1_PAGE)),
					new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName.WAVEMARK_STATE1))
				);
				foreach (var state in service.Items) {
					mainRoutine.AddCode(
						new NyasmCommand(AsmCommandNY45.XCAJE, new NyasmNumberExpression(state.Id, 16, 4), new NyasmIdentifierExpression($"@@WAVEMARK_state{state.Id}"))
					);
				}
				mainRoutine.AddCode(
					new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression("@@WAVEMARK_RET"))
				).AddCode(
					NyasmLineSeparator.Instance
				);
			}
			codes.Add(mainRoutine);
			return codes; }


		/// <summary>
		/// Depends on markOver16 already being set by Collect; routines for the states are joined
		/// in service order.
		/// </summary>
		private IEnumerable<INyasmCodeCollection> statesCodes(IWavMarkService service, IPathService pathService) {
			var codes = new List<INyasmCodeCollection>();
			foreach (var state in service.Items) {
				codes.AddRange(singleStateCodes(state, markOver16, pathService)); }
			return codes; }
		

		private IEnumerable<INyasmCodeCollection> singleStateCodes(IQCodeMarkState state, bool entryOver16, IPathService pathService) {
			var codes = new List<INyasmCodeCollection>();
			if (entryOver16) {
				var highSet = new List<int>();
				foreach(var kvp in state.Paths.Select((o, i) => new Tuple<int, QCodeStatePath>(i + 1, o)).Where(kvp => !kvp.Item2.IsNoPath)) {
					// For index 18 (0x12) the high nibble is 1 and the low nibble is 2. The state
					// routine matches 1 in _TEMP2 and jumps to @@WAVEMARK_state{Id}_1, which
					// matches 2 in _TEMP1.
					var high = (kvp.Item1 >> 4) & 0b1111;
					if (!highSet.Contains(high)) {
						highSet.Add(high);
					}
				}
				var subRoutines = new Dictionary<int, INyasmCodeCollection>(); 
				
				var mainRoutine = new NyasmCodeCollection();
				mainRoutine.AddCode(
					new NyasmLabel($"@@WAVEMARK_state{state.Id}"),
					new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage._TEMP2_PAGE)),
					new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName._TEMP2))
				);
				foreach (var high in highSet) {
					mainRoutine.AddCode(
						new NyasmCommand(AsmCommandNY45.XCAJE, new NyasmNumberExpression(high, 16, 4), new NyasmIdentifierExpression($"@@WAVEMARK_state{state.Id}_{high}"))
					);
					subRoutines[high] = new NyasmCodeCollection();
					subRoutines[high].AddCode(
						new NyasmLabel($"@@WAVEMARK_state{state.Id}_{high}"),
						new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage._TEMP1_PAGE)),
						new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName._TEMP1))
					);
					// Keeps only the paths in this high nibble, in path order, and compares their
					// low nibble.
					foreach (var kvp in state.Paths.Select((o, i) => new Tuple<int, QCodeStatePath>(i + 1, o)).Where(kvp => ((kvp.Item1 >> 4) & 0b1111) == high && !kvp.Item2.IsNoPath)) {
						subRoutines[high].AddCode(
							new NyasmCommand(AsmCommandNY45.XCAJE, new NyasmNumberExpression(kvp.Item1 & 0b1111, 16, 4), new NyasmIdentifierExpression(findPathLabel(kvp.Item2.Name, pathService)))
						);
					}
					subRoutines[high].AddCode(
						new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression("@@WAVEMARK_RET"))
					).AddCode(
						NyasmLineSeparator.Instance
					);
					codes.Add(subRoutines[high]);
				}
				// When no high nibble matches, control goes to @@WAVEMARK_RET. The main routine is
				// added after its subroutines.
				mainRoutine.AddCode(new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression("@@WAVEMARK_RET")));
				mainRoutine.AddCode(NyasmLineSeparator.Instance);
				codes.Add(mainRoutine);
			} else {
				// Compact form: a single routine compares the whole path index held in _TEMP1.
				var onlyRoutine = new NyasmCodeCollection();
				onlyRoutine.AddCode(
					new NyasmLabel($"@@WAVEMARK_state{state.Id}"),
					new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage._TEMP1_PAGE)),
					new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName._TEMP1))
				);
				foreach (var kvp in state.Paths.Select((o, i) => new Tuple<int, QCodeStatePath>(i + 1, o)).Where(kvp => !kvp.Item2.IsNoPath)) {
					onlyRoutine.AddCode(
						new NyasmCommand(AsmCommandNY45.XCAJE, new NyasmNumberExpression(kvp.Item1, 16, 4), new NyasmIdentifierExpression(findPathLabel(kvp.Item2.Name, pathService)))
					);
				}
				onlyRoutine.AddCode(
					new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression("@@WAVEMARK_RET"))
				);
				onlyRoutine.AddCode(
					NyasmLineSeparator.Instance
				);
				codes.Add(onlyRoutine);
			}
			return codes; }

		/// <summary>
		/// Maps a path name to its emitted label. A name known as both foreground and background
		/// gets the foreground label, and an unknown name throws ArgumentException, which ends
		/// generation.
		/// </summary>
		private string findPathLabel(string name, IPathService paths) {
			if (paths.ContainsFgPath(name)) {
				return RenderFormat.FormatPathLabel(name); }
			if (paths.ContainsBgPath(name)) {
				return RenderFormat.FormatBgPathLabel(name); }
			throw new ArgumentException("target path " + name + " not found"); }

		/// <summary>
		/// Collects routines across Collect calls and backs Routines; nothing here clears it.
		/// </summary>
		private List<INyasmCodeCollection> codes = new List<INyasmCodeCollection>();
	}


}
