/*
 * Builds the NoteOn state tables from the NoteOn state service. If there are states,
 * renderNoteonTables writes a labelled table for each of seven fixed path positions, with one
 * two-word entry per state. resolve maps each path to a firmware thread expression and a label,
 * and the resulting collection is appended to the list behind Tables.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.CodeGen.Collectors
{
    internal class NoteOnCollector : INyasmTableProvider, INyasmContentProvider
    {
        public IEnumerable<INyasmCodeCollection> Tables
        {
            get { return tables; }
        }

        public void Collect(System.IServiceProvider provider)
        {
            var stateService = provider.GetService<INoteOnStateService>();

            if (!stateService.States.Any()) {
                return;
            }

            renderNoteonTables(stateService.States, provider.GetService<IPathService>());
        }

        private void renderNoteonTables(IEnumerable<QCodeMarkState> states, IPathService resolver)
        {
            var builder = new NyasmCodeCollection()
                .AddCode(NyasmBeginBlockComment.Instance)
                .AddCode(new NyasmComment("NoteOn States"))
                .AddCode(NyasmEndBlockComment.Instance);

            // Once any state exists, all seven tables are written, even for positions that no
            // state uses.
            var paths = new [] { 0, 1, 2, 3, 4, 5, 6 };
            foreach(var i in paths)
            {
                // Position 6 is labelled as channel 9, so the labels run T_QC_CH0_NoteState
                // through T_QC_CH5_NoteState, then T_QC_CH9_NoteState.
                builder.AddCode(new NyasmLabel(string.Format("T_QC_CH{0}_NoteState", (i == 6) ? 9 : i)));
                foreach (var state in states)
                {
                    // A short path list or a NoPath entry gets the pair 768, 0, which keeps one
                    // row per state. states is enumerated once per position.
                    if (state.Paths.Count <= i || state.Paths[i].IsNoPath) {
                        builder.AddCode(
                            new NyasmData()
                                .Add((CodegenHelper.AsExpression(768)))
                                .Add(CodegenHelper.AsExpression(0)));
                    } else {
                        var name = state.Paths[i].Name;
                        INyasmExpression fbg, label;
                        resolve(name, resolver, out fbg, out label);
                        // The packing matches the melodymark entries, but the thread comes from a
                        // FirmwareApi expression rather than from symbol text.
                        builder.AddCode(
                            new NyasmData()
                                .Add(new NyasmBitOrExpression(
                                         new NyasmLeftShiftExpression(fbg, CodegenHelper.AsExpression(8)),
                                         new NyasmMidExpression(label)))
                                .Add(new NyasmBitOrExpression(
                                         new NyasmLeftShiftExpression(
                                             new NyasmBitAndExpression(
                                                 new NyasmHigh0Expression(label),
                                                 CodegenHelper.AsExpression(3)),
                                             CodegenHelper.AsExpression(8)),
                                         new NyasmLowExpression(label))));
                    }
                }
                builder.AddCode(NyasmLineSeparator.Instance);
            }

            tables.Add(builder);
        }

        /// <summary>
        /// The thread type is looked up in one call. A name with no type, or with a type other than
        /// FG, BG1 or BG2, reaches the ArgumentException.
        /// </summary>
        private void resolve(string name, IPathService resolver, out INyasmExpression thread, out INyasmExpression label)
        {
            ThreadType type;
            if (resolver.TryGetThreadType(name, out type))
            {
                switch(type)
                {
                    case ThreadType.FG:
                        thread = FirmwareApi.FG;
                        label = CodegenHelper.AsExpression(RenderFormat.FormatPathLabel(name));
                        return;
                    case ThreadType.BG1:
                        thread = FirmwareApi.BG1;
                        label = CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(name));
                        return;
                    case ThreadType.BG2:
                        thread = FirmwareApi.BG2;
                        label = CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(name));
                        return;
                }
            }
            throw new System.ArgumentException("path not found");
        }

        private List<INyasmCodeCollection> tables = new List<INyasmCodeCollection>();
    }
}
