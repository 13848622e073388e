/*
 * Collects the action files and action-driver results of a build into a list of Nyasm code
 * collections and records their label ranges with the ROM mark service. Collect resolves its
 * services from the provider. It then builds one collection holding every action file, followed by
 * one collection per driver config, with multi configs first and single configs after. If the
 * collected code is not empty, it wraps the whole list between a header collection carrying a
 * start label and a trailer carrying an end label. Files exposes the same list that these steps
 * append to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY9T.CodeGen.Collectors
{
    class ActionFileCollector : INyasmFileProvider, INyasmContentProvider
    {
        /// <summary>
        /// Collect only appends to this list and never clears it, so the list accumulates across
        /// calls.
        /// </summary>
        List<INyasmCodeCollection> files = new List<INyasmCodeCollection>();
        public IEnumerable<INyasmCodeCollection> Files
        {
            get { return files; }
        }

        public void Collect(IServiceProvider provider)
        {
            IVioFileService vioService = provider.GetService<IVioFileService>();
            IProgramConfig pconfig = provider.GetService<IProgramConfig>();
            ICompileConfig cconfig = provider.GetService<ICompileConfig>();
            IActionService action = provider.GetService<IActionService>();
            INyasmRomMarkService marks = provider.GetService<INyasmRomMarkService>();
            // manage actions
            if (vioService.AllVioFiles.Any())
            {
                renderActionFiles(vioService.AllVioFiles, marks,cconfig);
            }
            // manage aios
            if (action.Configs.Any())
            {
                renderAioFiles(action.Configs,action,marks, cconfig);
            }

            // The group wrapper is added only when at least one collection holds code. An
            // action-file collection is added even when it is empty, so this check is what keeps
            // bare start and end labels out of the output.
            if (files.Sum(f => f.CodeCount) > 0)
            {
                string symStart = RenderFormat.ACTION_PREFIX + "@@START";
                string symEnd = RenderFormat.ACTION_PREFIX + "@@END";

                var sp = new NyasmCodeCollection()
                    .AddCode(NyasmBeginBlockComment.Instance)
                    .AddCode(new NyasmComment("Action Files"))
                    .AddCode(NyasmEndBlockComment.Instance)
                    .AddCode(
                        new NyasmLabel(symStart));
                // The header goes in at index 0 and the trailer is appended last, so the start and
                // end labels enclose every action and driver collection.
                files.Insert(0, sp);

                var ep = new NyasmCodeCollection()
                    .AddCode(
                        new NyasmLabel(symEnd))
                    .AddCode(NyasmLineSeparator.Instance);
                files.Add(ep);
                // The whole group is marked as one span, from the shared start label to the shared
                // end label.
                marks.MarkItem(ResourceType.ActionGroup, RomUsage.DisplayNameAction, symStart, symEnd);
            }
        }

        /// <summary>
        /// Every action file goes into a single collection, which is appended once after the loop.
        /// For each file, the whole-file block is emitted first and its labelled entries after it,
        /// so one file's output stays contiguous.
        /// </summary>
        private void renderActionFiles(IEnumerable<Tuple<String,Model.Files.NY9TQCodeActionFile>> files, INyasmRomMarkService marks, ICompileConfig config)
        {
            NyasmCodeCollection coll = new NyasmCodeCollection();
            foreach (var item in files)
            {
                var v = item.Item2;

                // write entering label
                if (v.UserPlayMode.HasFlag(QCodeActionFile.ActionPlayMode.LoopAction))
                {
                    string baseLabel = RenderFormat.ACTION_PREFIX + item.Item1;
                    string startLabel = baseLabel + "_@@START";
                    string endLabel = baseLabel + "_@@END"; ;

                    // The start label and the base label both mark the same address: the start
                    // label is used for the ROM mark range, and the base label names the data.
                    coll.AddCode(
                            new NyasmLabel(startLabel))
                        .AddCode(
                            new NyasmLabel(baseLabel))
                        .AddCode(
                            new NyasmIncludata( Quaneno.QCode.Compiler.Util.Utility.GetRelativePath(v.InternalFile,config.BuildingDirectory)));
                    // When UserPlayLoop is set, the base label's address is emitted as data right
                    // after the included file, split into low, mid and high parts.
                    if (v.UserPlayLoop)
                    {
                        coll.AddCode(
                            new NyasmData()
                                .Add(new NyasmLowExpression(CodegenHelper.AsExpression(baseLabel)))
                                .Add(new NyasmMidExpression(CodegenHelper.AsExpression(baseLabel)))
                                .Add(new NyasmHighExpression(CodegenHelper.AsExpression(baseLabel))));
                    }
                    coll.AddCode(
                            new NyasmLabel(endLabel))
                        .AddCode(
                            NyasmLineSeparator.Instance);
                    marks.MarkItem(ResourceType.ActionFile, item.Item1 + " for multiple signals", startLabel, endLabel);
                }

                string vixStartLabel = string.Empty;
                string vixEndLabel = string.Empty;
                // The VIX range labels are created and marked only if at least one label entry is
                // in use. For example, a file named A gets ACTION_PREFIX + "A_VIX_@@START" and
                // ACTION_PREFIX + "A_VIX_@@END".
                if (item.Item2.Labels.Any(vix=>vix.IsUse))
                {
                    vixStartLabel = RenderFormat.ACTION_PREFIX + item.Item1 + "_VIX_@@START";
                    vixEndLabel = RenderFormat.ACTION_PREFIX + item.Item1 + "_VIX_@@END";
                    marks.MarkItem(ResourceType.ActionVixFile, item.Item1 + " for single signal", vixStartLabel, vixEndLabel);
                }
                if (!String.IsNullOrEmpty(vixStartLabel))
                {
                    coll.AddCode(
                        new NyasmLabel(vixStartLabel)
                        );
                }
                // For each internal file, the loop scans every label entry and emits a block for
                // each in-use entry whose Label equals the file's key. A key with no matching
                // in-use entry emits nothing.
                foreach (var labeledFile in v.InternalFiles)
                {
                    for (int vixi = 0; vixi < v.Labels.Count; vixi++)
                    {
                        QCodeActionEntry vix = v.Labels[vixi];
                        if (vix.Label == labeledFile.Key && vix.IsUse)
                        {
                            // Per-entry labels take the form prefix + file name + "_" + entry
                            // label, for example ACTION_PREFIX + "A_jump".
                            string baseLabel = RenderFormat.ACTION_PREFIX + item.Item1 + "_" + vix.Label;
                            coll.AddCode(
                                    new NyasmLabel(baseLabel))
                                .AddCode(
                                    new NyasmIncludata(Quaneno.QCode.Compiler.Util.Utility.GetRelativePath(labeledFile.Value,config.BuildingDirectory)));
                            if (vix.IsUseActionLoop)
                            {
                                coll.AddCode(
                                    new NyasmData()
                                        .Add(new NyasmLowExpression(CodegenHelper.AsExpression(item.Item1)))
                                        .Add(new NyasmMidExpression(CodegenHelper.AsExpression(item.Item1)))
                                        .Add(new NyasmHighExpression(CodegenHelper.AsExpression(item.Item1))));
                            }

                            coll.AddCode(
                                NyasmLineSeparator.Instance);
                        }
                    }
                }

                if (!String.IsNullOrEmpty(vixEndLabel))
                {
                    coll.AddCode(
                        new NyasmLabel(vixEndLabel)
                        );
                }
            }
            // One collection is added per call, even if no file produced code.
            this.files.Add(coll);
        }

        /// <summary>
        /// Multi configs are rendered before single configs, so every multi driver precedes every
        /// single driver in the output. Both kinds are emitted the same way.
        /// </summary>
        private void renderAioFiles(IEnumerable<QCodeAioConfig> items, IActionService aio, INyasmRomMarkService marks, ICompileConfig cconfig)
        {
            foreach (var cfg in items.Where(cfg=> aio.IsMulti(cfg)))
            {
                collectSingle(cfg,aio.GetResultFile(cfg.Label),marks, cconfig);
            }

            foreach (var cfg in items.Where(cfg => aio.IsSingle(cfg)))
            {
                collectSingle(cfg, aio.GetResultFile(cfg.Label), marks, cconfig);
            }
        }

        /// <summary>
        /// Each driver gets its own collection: a start label used for the mark, the formatted
        /// label itself, the result file included by a path relative to the building directory, and
        /// an end label. The mark is recorded under the raw config label.
        /// </summary>
        void collectSingle(QCodeAioConfig config, string resultFile, INyasmRomMarkService marks, ICompileConfig cconfig)
        {
            string formattedLabel = RenderFormat.FormatAioLabel(config.Label);
            string formattedLabelForResourceFinder = formattedLabel + "_@@START";
            string formattedEndLabel = formattedLabel + "_@@END";

            var coll = new NyasmCodeCollection()
                .AddCode(
                    new NyasmLabel(formattedLabelForResourceFinder))
                .AddCode(
                    new NyasmLabel(formattedLabel))
                .AddCode(
                    new NyasmIncludata(Quaneno.QCode.Compiler.Util.Utility.GetRelativePath(resultFile,cconfig.BuildingDirectory)))
                .AddCode(
                    new NyasmLabel(formattedEndLabel))
                .AddCode(NyasmLineSeparator.Instance);
            files.Add(coll);
            marks.MarkItem(ResourceType.ActionDriver, config.Label, formattedLabelForResourceFinder, formattedEndLabel);
        }
    }
}
