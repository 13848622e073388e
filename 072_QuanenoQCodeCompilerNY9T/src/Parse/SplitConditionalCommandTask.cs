/*
 * Rewrites foreground, background-1 and background-2 paths so that no conditional step keeps
 * inline true or false blocks or any steps after it. Execute runs split_path on each existing
 * path, passing the path and jump factories for that kind. split_path_body cuts at the first
 * conditional that has blocks and moves the true block, the false block and the trailing steps
 * into new named paths. It links them back through TruePath, FalsePath and appended jump steps.
 * split_path then recurses into each new piece, and all pieces are added to the program only after
 * every pass.
 */
namespace Quaneno.QCode.Compiler.NY9T.Parse
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.NY9T.Model;
    using Paths = Quaneno.QCode.Compiler.NY9T.Model.Paths;
    using Collections = System.Collections.ObjectModel;
    using Steps = Quaneno.QCode.Compiler.NY9T.Model.Steps;
    using Quaneno.QCode.Compiler.NY9T.Model.Steps;

    /// <summary>
    /// 條件跳轉指令分割任務。將條件指令中的指令分割成獨立的指令路線。
    /// </summary>
    /// <remarks>
    /// <para>NY9 只允許條件指令直接操作跳轉，但不允許在條件之後繼續指令。</para>
    /// <para>本任務將條件指令以後的指令分割成獨立的指令路徑，將條件指令的進一步操作轉為跳轉到新的指令。</para>
    /// </remarks>
    internal class SplitConditionalCommandTask : IExecutionTask
    {
        /// <summary>
        /// 初始化任務。
        /// </summary>
        /// <param name="provider">服務提供物件。</param>
        public SplitConditionalCommandTask(IServiceProvider provider)
        {
            // The provider must supply the QCodeProgram whose path collections Execute reads and
            // extends.
            this.provider = provider;
        }

        #region IExecutionTask 成員

        public IProgressHandler Progress { get; set; } = new NullProgressHandler();

        public void Execute()
        {
            this.Progress.ProgressChange(0);

            // New paths are held here instead of being added to the program's collections at once,
            // so those collections stay unchanged while they are enumerated below.
            QCodeElementCollection<IQCodePath> newPaths = new QCodeElementCollection<IQCodePath>();

            QCodeProgram program = this.provider.GetService<QCodeProgram>();

            // 前景路線
            foreach (var path in program.Paths)
            {
                // Foreground pieces jump with StepPath. Both background passes share
                // createBgJumpStep but use their own path factory, so each piece keeps the kind of
                // the path it came from.
                var newSplitedPaths = this.split_path(
                    path.Value,
                    this.createFgPath,
                    this.createFgJumpStep);

                foreach (var newSplitedPath in newSplitedPaths)
                {
                    newPaths.Add(newSplitedPath.Name, newSplitedPath);
                }
            }
            this.Progress.ProgressChange(33);

            // 背景路線
            foreach (var path in program.Bg1Paths)
            {
                var newSplitedPaths = this.split_path(
                    path.Value,
                    this.createBg1Path,
                    this.createBgJumpStep);

                foreach (var newSplitedPath in newSplitedPaths)
                {
                    newPaths.Add(newSplitedPath.Name, newSplitedPath);
                }
            }
            this.Progress.ProgressChange(66);

            // 背景2路線
            foreach (var path in program.Bg2Paths)
            {
                var newSplitedPaths = this.split_path(
                    path.Value,
                    this.createBg2Path,
                    this.createBgJumpStep);

                foreach (var newSplitedPath in newSplitedPaths)
                {
                    newPaths.Add(newSplitedPath.Name, newSplitedPath);
                }
            }
            this.Progress.ProgressChange(99);


            // 把被分割出去的指令放到對應的路線收容器中。
            foreach (var path in newPaths.Select(o => o.Value).OfType<Paths.NY9TQCodePath>())
            {
                // The key is the generated name, e.g. @vpath_true7, which is also what TruePath,
                // FalsePath and the jump steps refer to.
                program.Paths.Add(path.Name, path);
            }

            foreach (var path in newPaths.Select(o => o.Value).OfType<Paths.NY9TQCodeBgPath1>())
            {
                program.Bg1Paths.Add(path.Name, path);
            }

            foreach (var path in newPaths.Select(o => o.Value).OfType<Paths.NY9TQCodeBgPath2>())
            {
                program.Bg2Paths.Add(path.Name, path);
            }

            this.Progress.ProgressChange(100);
        }

        #endregion

        /// <summary>
        /// 用於建立前景的路線工廠函式。
        /// </summary>
        /// <param name="name">路線名稱。</param>
        /// <param name="steps">要放到路線中的指令。</param>
        /// <returns>所建立的路線。</returns>
        private IQCodePath createFgPath(string name, IEnumerable<Step> steps)
        {
            var newPath = new Quaneno.QCode.Compiler.NY9T.Model.Paths.NY9TQCodePath
            {
                Name = name,
                UsedNormally = true,
                UsedInInterrupt = false
            };

            newPath.StepsImpl.AddRange(steps);
            // Each moved step is pointed at the new path through ParentPath and FgPath, so its
            // owner links match the path it now lives in. The background factories set BgPath
            // instead.
            foreach (var step in newPath.StepsImpl)
            {
                step.ParentPath = newPath;
                step.FgPath = newPath;
            }

            return newPath;
        }

        /// <summary>
        /// 用於建立前景跳轉的指令工廠函式。
        /// </summary>
        /// <param name="target">所要跳轉到的目標指令。</param>
        /// <returns>所建立的指令物件。</returns>
        private Step createFgJumpStep(string target)
        {
            // Name carries the target path name. split_path_body appends this step to a true or
            // false block so control goes on to the remaining steps.
            return new Steps.StepPath
            {
                Name = target
            };
        }

        /// <summary>
        /// 用於建立背景1的路線工廠函式。
        /// </summary>
        /// <param name="name">路線名稱。</param>
        /// <param name="steps">要放到路線中的指令。</param>
        /// <returns>所建立的路線。</returns>
        private IQCodePath createBg1Path(string name, IEnumerable<Step> steps)
        {
            var newPath = new Quaneno.QCode.Compiler.NY9T.Model.Paths.NY9TQCodeBgPath1
            {
                Name = name,
                UsedNormally = true,
                UsedInInterrupt = false
            };

            newPath.StepsImpl.AddRange(steps);
            foreach (var step in newPath.StepsImpl)
            {
                step.ParentPath = newPath;
                step.BgPath = newPath;
            }

            return newPath;
        }

        /// <summary>
        /// 用於建立背景2的路線工廠函式。
        /// </summary>
        /// <param name="name">路線名稱。</param>
        /// <param name="steps">要放到路線中的指令。</param>
        /// <returns>所建立的路線。</returns>
        private IQCodePath createBg2Path(string name, IEnumerable<Step> steps)
        {
            var newPath = new Quaneno.QCode.Compiler.NY9T.Model.Paths.NY9TQCodeBgPath2
            {
                Name = name,
                UsedNormally = true,
                UsedInInterrupt = false
            };

            newPath.StepsImpl.AddRange(steps);

            foreach (var step in newPath.StepsImpl)
            {
                step.ParentPath = newPath;
                step.BgPath = newPath;
            }

            return newPath;
        }

        /// <summary>
        /// 用於建立背景跳轉的指令工廠函式。
        /// </summary>
        /// <param name="target">所要跳轉到的目標指令。</param>
        /// <returns>所建立的指令物件。</returns>
        private Step createBgJumpStep(string target)
        {
            return new Steps.StepBgPath
            {
                Name = target
            };
        }


        /// <summary>
        /// 對指定路線進行分割。
        /// </summary>
        /// <param name="path">指定的路線。</param>
        /// <param name="create_path">用於創建新路線的函式。</param>
        /// <param name="create_step">用於創建指令的函式。</param>
        /// <returns>被分割出來的新路線。</returns>
        private IEnumerable<IQCodePath> split_path(IQCodePath path, Func<string, List<Step>, IQCodePath> create_path, Func<string, Step> create_step)
        {
            // Only the first conditional with blocks in this list is cut here. Later ones move
            // into the remain piece, which the recursion below splits in turn.
            var result = split_path_body(path.Steps, create_path, create_step);

            if (!result.Any())
            {
                return new IQCodePath[0];
            }

            List<IQCodePath> allResult = new List<IQCodePath>();
            allResult.AddRange(result);

            foreach (var splitedPath in result)
            {
                // A piece may still hold conditionals, in its moved block or among the moved
                // trailing steps. For example, with conditionals A then B, A yields remain, true
                // and false pieces, and the remain piece, which starts with B, is split again.
                var moreSplitedPaths = this.split_path(splitedPath, create_path, create_step);
                allResult.AddRange(moreSplitedPaths);
            }

            return allResult;
        }

        // 對單獨的路線進行分割。
        private IEnumerable<IQCodePath> split_path_body(IList<IQCodeStep> steps, Func<string, List<Step>, IQCodePath> create_path, Func<string, Step> create_step)
        {
            List<IQCodePath> all_split_path = new List<IQCodePath>();

            // Composite steps that allow conditional jumps are split first, each on a new list of
            // its child steps followed by a jump label named by JumpLabelName. Removals act on
            // that new list, while the conditional steps in it are changed in place.
            foreach (Steps.ICompositeStepAllowsConditionalJump compositeConditionalStep in steps.OfType<Steps.ICompositeStepAllowsConditionalJump>())
            {
                var compositeSteps = compositeConditionalStep.Steps.Concat<IQCodeStep>(new[] { new Steps.StepSystemFunctionJumpLabel { Name = compositeConditionalStep.JumpLabelName } }).ToList();

                if (compositeSteps.Any())
                {
                    var splited_paths = split_path_body(compositeSteps, create_path, create_step);
                    all_split_path.AddRange(splited_paths);
                }
            }

            // 在每一段路線中找出能改變路徑走向的指令。
            // 每次分割之後 i 都從零開始因為可能會產生新的名稱相同的路線。
            // 每一段路線至多只能分支成兩條新的路線，一條允許跳轉(此指令之前)，一條不允許跳轉(此指令之後)
            var conditional = steps
                .OfType<Steps.StepConditionalBase>()
                .FirstOrDefault(o => o.TrueSteps != null || o.FalseSteps != null);

            // 如果沒有找到回傳空陣列
            if (conditional == null)
            {
                return all_split_path;
            }

            // The blocks are copied before TrueSteps and FalseSteps are cleared below. A missing
            // block stays null, which tells it apart from an empty one.
            List<Step> true_steps = null;
            if (conditional.TrueSteps != null) // 取得 true 區塊的指令
            {
                true_steps = new List<Step>();
                true_steps.AddRange(conditional.TrueSteps);
            }

            List<Step> false_steps = null;
            if (conditional.FalseSteps != null) // 取得 false 區塊的指令
            {
                false_steps = new List<Step>();
                false_steps.AddRange(conditional.FalseSteps);
            }

            // 這個條件指令以後的指令：移除並放到一個新路線去
            List<Step> remain_steps = new List<Step>();
            // SkipWhile starts at the conditional itself, so after RemoveAt(0) only the steps
            // after it remain. For example, [a, C, b, c] gives [b, c].
            remain_steps.AddRange(steps.SkipWhile(o => o != conditional).Cast<Step>());
            remain_steps.RemoveAt(0); // remove conditional itself
            foreach (var step in remain_steps)
            {
                // This edits the list that was passed in, so with [a, C, b, c] the path keeps [a,
                // C] and ends at the conditional.
                steps.Remove(step);
            }

            // 移除這個條件指令的所有指令。
            conditional.TrueSteps = null;
            // After this the blocks live only in the new true and false paths, and the conditional
            // reaches them by name.
            conditional.FalseSteps = null;

            string remainPathName = string.Empty;
            // One id serves all three names, so the pieces of one conditional share a suffix. With
            // id 7 they are @vpath_remain7, @vpath_true7 and @vpath_false7.
            int stepId = Steps.StepIdCounter.GetId(); // 確保唯一性的 ID
            if (remain_steps.Count > 0) // 只有新路線有東西才建立新路線
            {
                // 建立存放剩餘指令的路線。
                remainPathName = string.Format("@vpath_remain{0}", stepId);
                var remainPath = create_path(remainPathName, remain_steps);
                all_split_path.Add(remainPath);
            }

            if (true_steps != null)
            {
                // 把跳出這個條件指令的指令放到 trueSteps 中。
                if (remain_steps.Count > 0)
                {
                    // The jump is added last, so the true block runs into the remain path when it
                    // finishes, which keeps the fall-through that existed after the conditional.
                    true_steps.Add(create_step(remainPathName));
                }
                var truePath = create_path(string.Format("@vpath_true{0}", stepId), true_steps);
                conditional.TruePath = new NameModel(truePath.Name, null);
                all_split_path.Add(truePath);
            }

            if (false_steps != null)
            {
                // 把跳出這個條件指令的指令放到 falseSteps 中。
                if (remain_steps.Count > 0)
                {
                    // As with the true block, the false piece ends with a jump to the remain path
                    // when one was created.
                    false_steps.Add(create_step(remainPathName));
                }
                var falsePath = create_path(string.Format("@vpath_false{0}", stepId), false_steps);
                conditional.FalsePath = new NameModel(falsePath.Name, null);
                all_split_path.Add(falsePath);
            }
            else if (conditional.FalsePath == null && remain_steps.Count != 0) // 如果 else 指令沒有內容，可能會有 else path
            {
                // With no false block, a false result goes straight to the remain path. An
                // existing FalsePath is kept, and when no steps remain none is set, so the empty
                // remainPathName is never used as a target.
                conditional.FalsePath = new NameModel(remainPathName, null);
            }

            // The order is nested composite results first, then the remain, true and false pieces.
            return all_split_path;
        }

        #region data

        private IServiceProvider provider;

        #endregion
    }
}
