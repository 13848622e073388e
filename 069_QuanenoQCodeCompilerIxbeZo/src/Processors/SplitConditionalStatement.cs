/*
 * Rewrites every foreground, BG1 and BG2 path so that conditional true and false blocks become
 * separate named paths. split_path_body splits the first conditional in a step list that has a
 * block. Steps after that conditional move to a remain path, each block becomes its own path
 * ending in a jump to the remain path, and the conditional keeps only path names. split_path then
 * runs again on each created path, which reaches later and nested conditionals. Execute collects
 * the created paths by name and adds them to the path service grouped by type; the original paths
 * are changed in place.
 */
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using System.Threading;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors {
	class SplitConditionalStatement : IProcessor {
		public int ProgressFactor {
			get {
				return 1;
			}
		}

		/// <summary>TRUE/FALSEのブロック先頭に現れる条件分岐の条件判定をサブルーチンに分離して、各ブロック先頭が条件分岐にならないようにする。
		/// 条件判定に複合ステップ（ループ、ソフトウェアIOループ）が存在する場合は、複合ステップの直前で分断して複合ステップで処理を戻す。</summary>
		public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress = null) {
			if (progress != null) progress.ProgressChange(0);

			var pathService = provider.GetService<IPathService>();
			var newPathSet = new QCodeElementCollection<IQCodePath>();
			foreach (var path in pathService.Paths) {
				// Foreground splits create QCodePath paths joined by StepPath jumps; BG1 and BG2
				// splits use StepBgPath jumps.
				var splittedPaths = split_path(
					path,
					(name, steps) => createFgPath(name, steps),
					(targetName) => createFgJumpStep(targetName)
				);

				foreach (var p in splittedPaths) newPathSet.Add(p.Name, p);
			}
			if (progress != null) progress.ProgressChange(33);

			foreach (var path in pathService.Bg1Paths) {
				var splittedPaths = split_path(
					path,
					(name, steps) => createBg1Path(name, steps),
					(targetName) => createBgJumpStep(targetName)
				);

				foreach (var p in splittedPaths) newPathSet.Add(p.Name, p);
			}
			if (progress != null) progress.ProgressChange(66);

			foreach (var path in pathService.Bg2Paths) {
				var splittedPaths = split_path(
					path,
					(name, steps) => createBg2Path(name, steps),
					(targetName) => createBgJumpStep(targetName)
				);

				foreach (var p in splittedPaths) newPathSet.Add(p.Name, p);
			}
			if (progress != null) progress.ProgressChange(99);


			// New paths are added by concrete type: foreground first, then BG1, then BG2. A path
			// of any other type in the set is not added.
			foreach (var p in newPathSet.Select(o => o.Value).OfType<QCodePath>()) {
				pathService.Add(p);
			}
			foreach (var p in newPathSet.Select(o => o.Value).OfType<QCodeBgPath1>()) {
				pathService.Add(p);
			}
			foreach (var p in newPathSet.Select(o => o.Value).OfType<QCodeBgPath2>()) {
				pathService.Add(p);
			}
			if (progress != null) progress.ProgressChange(100);
		}


		/// <summary>
		/// Each moved step has its ParentPath set to the new path, so it refers to the path it now
		/// belongs to.
		/// </summary>
		private IQCodePath createFgPath(string name, IEnumerable<Model.Step> steps) {
			var result = new QCodePath { Name = name };
			result.StepsImpl.AddRange(steps);
			foreach (var o in result.StepsImpl) o.ParentPath = result;
			return result;
		}

		private Model.Step createFgJumpStep(string targetName) {
			return new StepPath { Name = targetName };
		}

		private IQCodePath createBg1Path(string name, IEnumerable<Model.Step> steps) {
			var result = new QCodeBgPath1 { Name = name };
			result.StepsImpl.AddRange(steps);
			foreach (var o in result.StepsImpl) o.ParentPath = result;
			return result;
		}

		private IQCodePath createBg2Path(string name, IEnumerable<Model.Step> steps) {
			var result = new QCodeBgPath2 { Name = name };
			result.StepsImpl.AddRange(steps);
			foreach (var o in result.StepsImpl) o.ParentPath = result;
			return result;
		}

		private Model.Step createBgJumpStep(string targetName) {
			return new StepBgPath { Name = targetName };
		}


		private IEnumerable<IQCodePath> split_path(IQCodePath path, Func<string, List<Step>, IQCodePath> create_path, Func<string, Step> create_step) {
			var steps = path.Steps;

			//複合ステップ内にある条件分岐を再帰的に解析して子パスをつくる
			var createdPaths = split_path_body(steps, create_path, create_step);
			// When nothing is split there are no children, which ends the recursion.
			if (!createdPaths.Any()) return new IQCodePath[0];

			var result = new List<IQCodePath>();

			result.AddRange(createdPaths);
			// Only one conditional per step list is split. Conditionals after it are left in the
			// remain path, and nested ones are left in the block paths; recursing on every created
			// path reaches both.
			foreach (var p in createdPaths) {
				var children = split_path(p, create_path, create_step);
				result.AddRange(children);
			}

			return result;
		}

		private IEnumerable<IQCodePath> split_path_body(IList<IQCodeStep> steps, Func<string, List<Step>, IQCodePath> create_path, Func<string, Step> create_step) {

			var result = new List<IQCodePath>();

			//Bug #443092 対応
			//複合ステップ内の条件分岐を分割するようにする。
			//whateverタイプのステップと条件ジャンプを持つソフトウェアIOのみ対象。
			//他の複合ステップは条件分岐とネストしないようにC#側の制御構造分析を行う。
			foreach (var o in steps.OfType<ICompositeStepAllowsConditionalJump>()) {
				// A composite step's inner steps are split on a new list with a jump label named
				// by JumpLabelName appended, so a remain path split off inside it ends at that
				// label.
				var steps2 = o.Steps.Concat(new[] { new Quaneno.QCode.Compiler.IxbeZo.Model.Steps.StepSystemFunctionJumpLabel { Name = o.JumpLabelName } }).ToList();
				if (steps2.Any()) {
					var paths = split_path_body(steps2, create_path, create_step);
					result.AddRange(paths);
				}
			}


			// Conditionals with neither block are left unchanged; only the first one with a block
			// is split in this call.
			var conditional = steps.OfType<StepConditionalBase>().FirstOrDefault(o => o.TrueSteps != null || o.FalseSteps != null);
			if (conditional == null) return result;

			List<Step> trueNodes = null;
			if (conditional.TrueSteps != null) {
				trueNodes = new List<Step>();
				trueNodes.AddRange(conditional.TrueSteps);
			}
			List<Step> falseNodes = null;
			if (conditional.FalseSteps != null) {
				falseNodes = new List<Step>();
				falseNodes.AddRange(conditional.FalseSteps);
			}

			//条件分岐より後にあるステップは、条件分岐の前に条件分岐から追い出す
			var remainNodes = new List<Step>();
			// SkipWhile keeps the conditional itself, and RemoveAt(0) then drops it. For example,
			// steps A, C, B, D with conditional C give remain B, D, and the original list is cut
			// to A, C.
			remainNodes.AddRange(steps.SkipWhile(o => o != conditional).Cast<Step>());
			remainNodes.RemoveAt(0);

			foreach (var remain in remainNodes) steps.Remove(remain);
			conditional.TrueSteps = null;
			conditional.FalseSteps = null;

			//remainをサブルーチン化する。これを残りルーチンと呼ぶ
			var remainPathName = string.Empty;
			// One id names every path split from this conditional; for example, id 7 gives
			// @vpath_remain7, @vpath_true7 and @vpath_false7.
			var stepId = StepIdCounter.GetNextId(typeof(StepConditionalBase));
			if (remainNodes.Count > 0) {
				remainPathName = string.Format("@vpath_remain{0}", stepId);

				var remainPath = create_path(remainPathName, remainNodes);
				result.Add(remainPath);
			}


			if (trueNodes != null) {
				//remainの影響が降ってこないように残りルーチンジャンプをくっつける。remain無しならくっつけなくても後続で起動する
				if (remainNodes.Count > 0) {
					trueNodes.Add(create_step(remainPathName));
				}

				//条件ブロック（真・偽）をサブルーチン化し、名前と置き換える。これを条件ルーチンと呼ぶ
				var trueBlockPath = create_path(string.Format("@vpath_true{0}", stepId), trueNodes);

				// The conditional now refers to the block by path name; its step lists were
				// cleared above.
				conditional.TruePath = new NameModel(trueBlockPath.Name, null);
				result.Add(trueBlockPath);
			}
			
			if (falseNodes != null) {
				if (remainNodes.Count > 0) {
					falseNodes.Add(create_step(remainPathName));
				}

				var falseBlockPath = create_path(string.Format("@vpath_false{0}", stepId), falseNodes);

				conditional.FalsePath = new NameModel(falseBlockPath.Name, null);
				result.Add(falseBlockPath);
			} else if(conditional.FalsePath == null && remainNodes.Count != 0) {
				conditional.FalsePath = new NameModel(remainPathName, null);
			}

			return result;
		}
	}
}
