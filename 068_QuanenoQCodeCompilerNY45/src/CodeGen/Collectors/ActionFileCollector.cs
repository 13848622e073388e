/*
 * Generates the assembler data blocks for action files and AIO scripts, and records each block's
 * ROM range. Collect runs only when the voice file service lists at least one file. It first adds
 * a comment header and an overall start label. It then adds one collection per voice file from
 * collectSingle and one per action config from collectSingleAction, and closes with an end label.
 * The whole span between the two outer labels is marked as one Action resource, and each inner
 * block is also marked with its own begin and end labels.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Util;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.NY45.CodeGen.Collectors;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    /// <summary>
    /// 表示用于收集动作文件的代码对应的 <see cref="INyasmFileProvider"/> 的实现。
    /// </summary>
    sealed class ActionFileCollector : INyasmFileProvider, INyasmContentProvider
    {
        /// <summary>
        /// Returns the collections in the order they were added, which is the order they are
        /// emitted.
        /// </summary>
        public IEnumerable<INyasmCodeCollection> Files
        {
            get { return this.files; }
        }

        public void Collect(IServiceProvider provider)
        {
            IVioFileService voiceFileService = provider.GetService<IVioFileService>();
            ICompileConfig conifg = provider.GetService<ICompileConfig>();

            INyasmRomMarkService marks = provider.GetService<INyasmRomMarkService>();

            // When there are no voice files, nothing is added at all, including the AIO script
            // blocks collected further down.
            if (!voiceFileService.AllVioFiles.Any())
            {
                return;
            }

            var beginLabel = "@@DATAA_@@START";
            var finalLabel = "@@DATAA_@@END";

            // The start label must be added before any per-file block so that the Action range
            // marked at the end covers all of them.
            files.Add(
                new NyasmCodeCollection()
                .AddCode(NyasmBeginBlockComment.Instance)
                .AddCode(new NyasmComment("Action Files"))
                .AddCode(NyasmEndBlockComment.Instance)
                .AddCode(new NyasmLabel(beginLabel))
                );

            foreach (var voiceFile in voiceFileService.AllVioFiles)
            {
                files.Add(this.collectSingle(voiceFile.Item1, voiceFile.Item2, provider, marks));
            }

            var actService = provider.GetService<IActionService>();
            foreach (var aioConfig in actService.Configs)
            {
                files.Add(this.collectSingleAction(aioConfig, actService, conifg, marks));
            }

            files.Add(new NyasmCodeCollection().AddCode(new NyasmLabel(finalLabel)));

            marks.MarkItem(ResourceType.Action, RomUsage.DisplayNameAction, beginLabel, finalLabel);
        }

        private INyasmCodeCollection collectSingle(String keyLabel, QCodeActionFile action, IServiceProvider provider, INyasmRomMarkService marks)
        {
            var cconfig = provider.GetService<ICompileConfig>();

            // A null key is replaced by an empty string, so the labels become "@@DATAA_" followed
            // directly by the suffix.
            if (String.IsNullOrEmpty(keyLabel))
            {
                keyLabel = string.Empty;
            }

            var result = new NyasmCodeCollection();
            // The mixed block is emitted only when the play mode has the Mix flag set. Its base
            // label marks the first address of the included file.
            if (action.UserPlayMode.HasFlag(QCodeActionFile.ActionPlayMode.Mix))
            {
                var userFileBaseLabel = "@@DATAA_" + keyLabel;
                var userFileBeginLabel = userFileBaseLabel + "_VDX_@@START";
                var userFileEndLabel = userFileBaseLabel + "_VDX_@@END";

                result.AddCode(new NyasmLabel(userFileBeginLabel))
                    .AddCode(new NyasmLabel(userFileBaseLabel))
                    .AddCode(new NyasmIncludata(Utility.GetRelativePath(action.InternalFile, cconfig.BuildingDirectory)))
                    ;

                // With looping on, the low, middle and high parts of the base label's address are
                // placed right after the data, so the end of the file points back to its own
                // start.
                if (action.UserPlayLoop)
                {
                    var loopExpr = CodegenHelper.AsExpression("@@DATAA_" + keyLabel);
                    result.AddCode(new NyasmData()
                        .Add(new NyasmLowExpression(loopExpr))
                        .Add(new NyasmMidExpression(loopExpr))
                        .Add(new NyasmHighExpression(loopExpr))
                        );
                }

                result.AddCode(new NyasmLabel(userFileEndLabel))
                    .AddCode(NyasmLineSeparator.Instance);

                marks.MarkItem(ResourceType.UserFile, keyLabel + " for multiple signals", userFileBeginLabel, userFileEndLabel);
            }

            // The start and end labels and the RuntimeFile mark are emitted whenever InternalFiles
            // is non-empty, even if no signal below matches.
            if (action.InternalFiles.Any())
            {
                var beginLabel = "@@DATAA_" + keyLabel + "_VIX_@@START";
                var finalLabel = "@@DATAA_" + keyLabel + "_VIX_@@END";

                result.AddCode(new NyasmLabel(beginLabel));

                foreach (var item in action.InternalFiles)
                {
                    foreach (var signal in action.Labels)
                    {
                        // Keys are matched without regard to case, but the emitted label uses the
                        // signal's own spelling. If several used signals match one key, each gets
                        // its own label and its own copy of the include.
                        if (string.Compare(signal.Label, item.Key, ignoreCase: true) == 0 && signal.IsUse)
                        {
                            result
                                .AddCode(new NyasmLabel("@@DATAA_" + keyLabel + "_" + signal.Label))
                                .AddCode(new NyasmIncludata(Utility.GetRelativePath(item.Value, cconfig.BuildingDirectory)));

                            if (signal.IsUseActionLoop)
                            {
                                var loopExpr = CodegenHelper.AsExpression("@@DATAA_" + keyLabel + "_" + signal.Label);
                                result.AddCode(new NyasmData()
                                        .Add(new NyasmLowExpression(loopExpr))
                                        .Add(new NyasmMidExpression(loopExpr))
                                        .Add(new NyasmHighExpression(loopExpr))
                                    );
                            }

                            result.AddCode(NyasmLineSeparator.Instance);
                        }
                    }
                }


                result.AddCode(new NyasmLabel(finalLabel))
                        .AddCode(NyasmLineSeparator.Instance);

                marks.MarkItem(ResourceType.RuntimeFile, keyLabel + " for single signal", beginLabel, finalLabel);
            }

            return result;
        }


        /// <summary>
        /// The formatted label names the included result file. The ROM mark uses the unformatted
        /// config label as its display name.
        /// </summary>
        private INyasmCodeCollection collectSingleAction(QCodeAioConfig config, IActionService service, ICompileConfig cconfig, INyasmRomMarkService marks)
        {
            var label = RenderFormat.FormatAioLabel(config.Label);
            var beginLabel = label + "_@@START";
            var endLabel = label + "_@@END";
            var resultFile = service.GetResultFile(config.Label);

            var result = new NyasmCodeCollection();
            result.AddCode(new NyasmLabel(beginLabel))
                  .AddCode(new NyasmLabel(label))
                  .AddCode(new NyasmIncludata(Utility.GetRelativePath(resultFile, cconfig.BuildingDirectory)))
                  .AddCode(new NyasmLabel(endLabel))
                  .AddCode(NyasmLineSeparator.Instance)
                  ;

            marks.MarkItem(ResourceType.Script, config.Label, beginLabel, endLabel);

            return result;
        }


        /// <summary>
        /// Nothing clears this list, so each call to Collect appends further collections after
        /// those already present.
        /// </summary>
        private List<INyasmCodeCollection> files = new List<INyasmCodeCollection>();
    }
}
