/*
 * Builds the melodymark assembler tables from the states held by the melodymark state service.
 * Collect fetches that service and the path service. renderMelodymarkTables then finds which path
 * positions are used by any state and writes one marker table per used position, with one two-word
 * entry per state. It ends with T_QC_MidMarker, which holds one entry for each position from the
 * lowest to the highest used one. resolve turns each path name into a thread symbol and a label,
 * and the finished collection is appended to the list exposed through Tables.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.CodeGen.Collectors
{
    internal class MelodyMarkCollector : INyasmTableProvider, INyasmContentProvider
    {
        public IEnumerable<INyasmCodeCollection> Tables
        {
            get { return tables; }
        }

        /// <summary>
        /// With no states, no table is added, so Tables stays empty.
        /// </summary>
        public void Collect(System.IServiceProvider provider)
        {
            var stateService = provider.GetService<IMelodyMarkStateService>();
            var resolver = provider.GetService<IPathService>();

            if (!stateService.States.Any()) {
                return;
            }

            renderMelodymarkTables(stateService, resolver);
        }

        private void renderMelodymarkTables(IMelodyMarkStateService service, IPathService resolver)
        {
            // The min and max bound the T_QC_MidMarker range. indexes keeps each used position
            // once, in the order first seen across states, and the marker tables are written in
            // that order.
            var maxIndex = -1;
            var minIndex = int.MaxValue;
            var indexes = new List<int>();

            foreach (var state in service.States)
            {
                for (int i = 0; i < state.Paths.Count; ++i) {
                    if (!state.Paths[i].IsNoPath) {
                        if (i > maxIndex) {
                            maxIndex = i;
                        }
                        if (i < minIndex) {
                            minIndex = i;
                        }
                        if (!indexes.Contains(i)) {
                            indexes.Add(i);
                        }
                    }
                }
            }

            var builder = new NyasmCodeCollection()
                .AddCode(NyasmBeginBlockComment.Instance)
                .AddCode(new NyasmComment("Melodymark state"))
                .AddCode(NyasmEndBlockComment.Instance);

            foreach(var i in indexes)
            {
                // Labels are one-based, so position 0 gives T_QC_M1_Marker.
                builder.AddCode(new NyasmLabel(string.Format("T_QC_M{0}_Marker", i+1)));
                foreach (var state in service.States)
                {
                    // A state whose path list is too short, or whose entry is NoPath, still gets
                    // the fixed pair 768, 0. This keeps one row per state, in state order.
                    if (state.Paths.Count <= i || state.Paths[i].IsNoPath) {
                        builder.AddCode(
                            new NyasmData()
                                .Add((CodegenHelper.AsExpression(768)))
                                .Add(CodegenHelper.AsExpression(0)));
                    } else {
                        var name = state.Paths[i].Name;
                        string fbg, label;
                        // Throws ArgumentException when the name is in none of the three threads,
                        // which aborts the whole build.
                        resolve(resolver, name, out fbg, out label);
                        // The first word is the thread symbol shifted left 8, ORed with the
                        // label's Mid part. The second word is the label's High0 masked with 3,
                        // shifted left 8, ORed with its Low part.
                        builder.AddCode(
                            new NyasmData()
                                .Add(new NyasmBitOrExpression(
                                         new NyasmLeftShiftExpression(CodegenHelper.AsExpression(fbg), CodegenHelper.AsExpression(8)),
                                         new NyasmMidExpression(CodegenHelper.AsExpression(label))))
                                .Add(new NyasmBitOrExpression(
                                         new NyasmLeftShiftExpression(
                                             new NyasmBitAndExpression(
                                                 new NyasmHigh0Expression(CodegenHelper.AsExpression(label)),
                                                 CodegenHelper.AsExpression(3)),
                                             CodegenHelper.AsExpression(8)),
                                         new NyasmLowExpression(CodegenHelper.AsExpression(label)))));
                    }
                }
                builder.AddCode(NyasmLineSeparator.Instance);
            }

            builder.AddCode(new NyasmLabel("T_QC_MidMarker"));
            // Gaps inside the range are filled too. For example, used positions 0 and 2 give three
            // entries: T_QC_M1_Marker, the pair 768, 0, and T_QC_M3_Marker.
            for (int i = minIndex; i <= maxIndex; ++i)
            {
                if (indexes.Contains(i))
                {
                    var label = CodegenHelper.AsExpression(string.Format("T_QC_M{0}_Marker", i + 1));
                    // This uses the per-state layout, except that the first word carries the
                    // marker label's High0 masked with 12 and shifted left 6.
                    builder.AddCode(
                            new NyasmData()
                                .Add(new NyasmBitOrExpression(
                                         new NyasmLeftShiftExpression(
                                             new NyasmBitAndExpression(
                                                 new NyasmHigh0Expression(label),
                                                 CodegenHelper.AsExpression(12)),
                                             CodegenHelper.AsExpression(6)),
                                         new NyasmMidExpression(label)))
                                .Add(new NyasmBitOrExpression(
                                         new NyasmLeftShiftExpression(
                                             new NyasmBitAndExpression(
                                                 new NyasmHigh0Expression(label),
                                                 CodegenHelper.AsExpression(3)),
                                             CodegenHelper.AsExpression(8)),
                                         new NyasmLowExpression(label))));
                }
                else
                {
                    builder.AddCode(
                            new NyasmData()
                                .Add((CodegenHelper.AsExpression(768)))
                                .Add(CodegenHelper.AsExpression(0)));
                }
            }
            builder.AddCode(NyasmLineSeparator.Instance);

            // Each call that finds states appends another collection.
            tables.Add(builder);
        }

        /// <summary>
        /// Tries FG, then BG1, then BG2, and the first match wins. FG uses the FG label format and
        /// both background threads use the BG format.
        /// </summary>
        private void resolve(IPathService resolver, string name, out string fbg, out string label)
        {
            if (resolver.Exists(name, ThreadType.FG)) {
                fbg = "fg";
                label = RenderFormat.FormatPathLabel(name);
                return;
            }
            else if (resolver.Exists(name, ThreadType.BG1)) {
                fbg = "bg1";
                label = RenderFormat.FormatBgPathLabel(name);
                return;
            }
            else if (resolver.Exists(name, ThreadType.BG2)) {
                fbg = "bg2";
                label = RenderFormat.FormatBgPathLabel(name);
                return;
            }
            throw new System.ArgumentException("path not found: " +name);
        }

        private List<INyasmCodeCollection> tables = new List<INyasmCodeCollection>();
    }
}
