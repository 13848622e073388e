/*
 * Generates the NYASM routine that dispatches action marks. For each mark state it emits tables
 * that map a path's 1-based position to that path's label, then a global table that maps a state
 * id to that state's table. Values are split into a high and a low nibble. When more than 15
 * values are possible, one table first compares the high nibble, then a per-nibble table compares
 * the low nibble. Collect reads the states, program and path service from the provider and calls
 * renderActionMark, which appends one code collection to the list exposed by Routines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.CodeGen.Collectors
{
    internal class ActionMarkCollector : INyasmRoutineProvider, INyasmContentProvider
    {
        /// <summary>
        /// Empty until Collect runs with at least one mark state; each such call appends one
        /// collection.
        /// </summary>
        public IEnumerable<Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCodeCollection> Routines
        {
            get { return this.routines; }
        }


        public void Collect(IServiceProvider provider)
        {
            IActionMarkStateService markState = provider.GetService<IActionMarkStateService>();
            // With no mark states nothing is generated, and the path service and program are never
            // requested.
            if (!markState.States.Any())
            {
                return;
            }
            IPathService pathResolver = provider.GetService<IPathService>();
            QCodeProgram program = provider.GetService<QCodeProgram>();

            this.renderActionMark(markState.States, program.MaxActionMark, pathResolver);
        }

        private void renderActionMark(IEnumerable<IQCodeMarkState> states, int maxMark, IPathService pathResolver)
        {
            NyasmCodeCollection output = new NyasmCodeCollection();
            output
                .AddCode(NyasmBeginBlockComment.Instance)
                .AddCode(new NyasmComment("Action Mark States"))
                .AddCode(NyasmEndBlockComment.Instance);
            // A second index level is used only when the program's highest mark exceeds 15, the
            // largest value one nibble holds; a maximum of exactly 15 keeps the single-level form.
            bool useSecondaryIndex = maxMark > 0x0f;
            List<int> collectedMarkId = new List<int>();
            foreach (IQCodeMarkState state in states)
            {
                // The list is reused: per state it holds the distinct high nibbles of that state's
                // paths, and later the distinct high nibbles of state ids.
                collectedMarkId.Clear();

                // Positions are 1-based, so the first path is mark 1; no-path entries are filtered
                // out after numbering, so later paths keep their positions.
                var paths = state.Paths.Select((p, i) => new Tuple<int, QCodeStatePath>(i+1, p)).Where(o => !o.Item2.IsNoPath);
                foreach (var path in paths)
                {
                    // In single-level mode only positions 1 to 15 are gathered, so the only nibble
                    // collected is 0; in two-level mode position 18 gives high 1 and low 2.
                    if (useSecondaryIndex || path.Item1 <= 0x0f)
                    {
                        int high = (int)((path.Item1 >> 4) & 0x0f);
                        if (!collectedMarkId.Contains(high))
                        {
                            collectedMarkId.Add(high);
                        }
                    }
                }
                // In single-level mode the state's entry label sits directly above its nibble
                // table, when it has one, so both labels reach the same code.
                if (!useSecondaryIndex)
                {
                    output.AddCode(new NyasmLabel(string.Format("@@ACTIONMARK_STATE{0}", state.Id)));
                }
                foreach (int high in collectedMarkId)
                {
                    output
                        .AddCode(new NyasmLabel(string.Format("@@actionmark_state{0}_{1}", state.Id, high)))
                        .AddCode(new NyasmCommand(AsmCommand.MPG, CodegenHelper.AsExpression(RegisterPage._TEMP1_PAGE)))
                        .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(RegisterName._TEMP1)))
                        ;

                    // Selects the paths whose position has this high nibble; each one's low nibble
                    // becomes the value in its XCAJE entry.
                    var pathOfHigh = state.Paths
                        .Select((p, i) => new Tuple<int, QCodeStatePath>(i + 1, p))
                        .Where(o => !o.Item2.IsNoPath && (((o.Item1 >> 4) & 0x0f) == high));
                    foreach (var path in pathOfHigh)
                    {
                        QCodeStatePath statePath = path.Item2;
                        string pathLabel = this.getPathLabel(statePath.Name, pathResolver);
                        // Paths found among neither the foreground nor the background paths have
                        // no label and are left out of the table.
                        if (string.IsNullOrEmpty(pathLabel))
                        {
                            continue;
                        }

                        output.AddCode(new NyasmCommand(AsmCommand.XCAJE,
                            CodegenHelper.AsExpression(path.Item1 & 0x0f),
                            CodegenHelper.AsExpression(pathLabel)));
                    }
                    // Each nibble table ends with a jump to @@actionmark_ret, reached when no
                    // entry matched.
                    output
                        .AddCode(new NyasmCommand(AsmCommand.XJMPMAIN, CodegenHelper.AsExpression("@@actionmark_ret")))
                        .AddCode(NyasmLineSeparator.Instance);
                }
                // In two-level mode the state's entry label follows its nibble tables and holds
                // one XCAJE per collected high nibble, targeting @@actionmark_state{id}_{high}.
                if (useSecondaryIndex)
                {
                    output
                        .AddCode(new NyasmLabel(string.Format("@@ACTIONMARK_STATE{0}", state.Id)))
                        .AddCode(new NyasmCommand(AsmCommand.MPG, CodegenHelper.AsExpression(RegisterPage._TEMP2_PAGE)))
                        .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(RegisterName._TEMP2)))
                        ;
                    foreach (int high in collectedMarkId)
                    {
                        output.AddCode(new NyasmCommand(AsmCommand.XCAJE, CodegenHelper.AsExpression(high), CodegenHelper.AsExpression(string.Format("@@actionmark_state{0}_{1}", state.Id, high))));
                    }
                }
                output
                    .AddCode(new NyasmCommand(AsmCommand.XJMPMAIN, CodegenHelper.AsExpression("@@actionmark_ret")))
                    .AddCode(NyasmLineSeparator.Instance);
            }

            // global action mark
            collectedMarkId.Clear();
            foreach (IQCodeMarkState state in states)
            {
                // Groups states by the high nibble of their id; state 0x23 falls under group 2
                // with low value 3.
                int markHigh = state.Id >> 4 & (byte)0x0f;
                if (!collectedMarkId.Contains(markHigh))
                {
                    collectedMarkId.Add(markHigh);
                }
            }
            // With a single group, @@actionmark labels that group's table directly and no
            // @@ACTIONMARK table is emitted.
            if (collectedMarkId.Count == 1)
            {
                output.AddCode(new NyasmLabel("@@actionmark"));
            }
            foreach (int markHigh in collectedMarkId)
            {
                output
                    .AddCode(new NyasmLabel(string.Format("@@actionmark_{0}", markHigh)))
                    .AddCode(new NyasmCommand(AsmCommand.MPG, CodegenHelper.AsExpression(RegisterPage.ACTIONMARK_STATE1_PAGE)))
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(RegisterName.ACTIONMARK_STATE1)))
                    ;
                foreach (IQCodeMarkState state in states)
                {
                    if (((state.Id >> 4) & 0x0f) == markHigh)
                    {
                        // Entries compare the low nibble of the state id and target a label built
                        // as @@actionmark_state{id}.
                        output.AddCode(new NyasmCommand(AsmCommand.XCAJE, CodegenHelper.AsExpression(state.Id & 0x0f), CodegenHelper.AsExpression(string.Format("@@actionmark_state{0}", state.Id))));
                    }
                }
                output
                    .AddCode(new NyasmCommand(AsmCommand.XJMPMAIN, CodegenHelper.AsExpression("@@actionmark_ret")))
                    .AddCode(NyasmLineSeparator.Instance);
            }

            // With several groups, @@ACTIONMARK compares a high nibble and jumps to that group's
            // @@actionmark_{high} table; unmatched values jump to @@ACTIONMARK_RET.
            if (collectedMarkId.Count > 1)
            {
                output
                .AddCode(new NyasmLabel("@@ACTIONMARK"))
                    .AddCode(new NyasmCommand(AsmCommand.MPG, CodegenHelper.AsExpression(RegisterPage.ACTIONMARK_STATE2_PAGE)))
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(RegisterName.ACTIONMARK_STATE2)))
                    ;
                foreach (int markHigh in collectedMarkId)
                {
                    output.AddCode(new NyasmCommand(AsmCommand.XCAJE, CodegenHelper.AsExpression(markHigh), CodegenHelper.AsExpression(string.Format("@@actionmark_{0}", markHigh))));
                }
                output
                    .AddCode(new NyasmCommand(AsmCommand.XJMPMAIN, CodegenHelper.AsExpression("@@ACTIONMARK_RET")))
                    .AddCode(NyasmLineSeparator.Instance);
            }

            this.routines.Add(output);
        }

        /// <summary>
        /// Resolves a path name to its assembly label; foreground is checked first, so a name
        /// listed as both foreground and background gets the foreground form.
        /// </summary>
        private string getPathLabel(string name, IPathService paths)
        {
            if (paths.ContainsFgPath(name))
            {
                // fg asm
                return RenderFormat.FormatPathLabel(name);
            }
            if (paths.ContainsBg1Path(name) || paths.ContainsBg2Path(name))
            {
                // bg asm
                return RenderFormat.FormatBgPathLabel(name);
            }
            // An empty result tells renderActionMark to skip the path.
            return string.Empty;
        }

        /// <summary>
        /// Backs Routines and is filled only by renderActionMark.
        /// </summary>
        private List<INyasmCodeCollection> routines = new List<INyasmCodeCollection>();
    }
}
