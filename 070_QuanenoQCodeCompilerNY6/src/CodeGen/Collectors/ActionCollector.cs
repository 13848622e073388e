/*
 * Builds one Nyasm code collection holding the action-data section of the ROM image. Each action
 * file can contribute a multiple-signal block, which includes its whole internal file, and a
 * single-signal block, which includes the internal file of each used label. After those come the
 * result files of every AIO config. Each block is bracketed by start and end labels and registered
 * with the ROM mark service, and the whole span is registered as a DataSection. Collect must run
 * before Files is read, and each Collect call appends one more collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.CodeGen.Collectors;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY6.CodeGen.Collectors
{
    class ActionCollector : INyasmFileProvider, INyasmContentProvider
    {
        /// <summary>
        /// Filled only by Collect, so Files is empty until Collect has run.
        /// </summary>
        private List<INyasmCodeCollection> files=new List<INyasmCodeCollection>();

        public IEnumerable<INyasmCodeCollection> Files
        {
            get { return files; }
        }

        public void Collect(IServiceProvider provider)
        {
            var action = provider.GetService<IActionFileService>();
            var aio = provider.GetService<IActionService>();
            var config = provider.GetService<ICompileConfig>();
            var marks = provider.GetService<INyasmRomMarkService>();
            files.Add(collectActionFiles(action, aio, config, marks));
        }

        private INyasmCodeCollection collectActionFiles(IActionFileService actionService, IActionService aio, ICompileConfig config, INyasmRomMarkService marks)
        {
            var ret = new NyasmCodeCollection();
            // With no action files the collection stays empty, so AIO configs are skipped too and
            // no DataSection mark is recorded.
            if (!actionService.ActionFiles.Any())
                return ret;

            string beginPh = "@@DATAA_@@START";
            string endPh = "@@DATAA_@@END";
            ret
                .AddCode(NyasmBeginBlockComment.Instance)
                .AddCode(new NyasmComment("Action Files"))
                .AddCode(NyasmEndBlockComment.Instance)
                .AddCode(new NyasmLabel(beginPh));

            foreach (var item in actionService.ActionFiles)
            {
                string name = item.Item1;
                var action = item.Item2;

                if (action.UserPlayMode.HasFlag(QCodeActionFile.ActionPlayMode.UsePlayVioMultipleSignal))
                {
                    string vdxPhBeing = "@@DATAA_" + name + "_VDX_@@START";
                    string vdxPhEnd = "@@DATAA_" + name + "_VDX_@@END";

                    string path = Utility.GetRelativePath(action.InternalFile, config.BuildingDirectory);
                    ret
                        .AddCode(new NyasmLabel(vdxPhBeing))
                        .AddCode(new NyasmLabel("@@DATAA_" + name))
                        .AddCode(new NyasmIncludata(path));
                    // A looping block is followed by a data entry holding the low, mid and high
                    // parts of its own label's value.
                    if (action.UserPlayLoop)
                    {
                        string label = "@@DATAA_" + name;
                        ret.AddCode(new NyasmData()
                            .Add(new NyasmLowExpression(CodegenHelper.AsExpression(label)))
                            .Add(new NyasmMidExpression(CodegenHelper.AsExpression(label)))
                            .Add(new NyasmHighExpression(CodegenHelper.AsExpression(label))));
                    }
                    ret
                        .AddCode(new NyasmLabel(vdxPhEnd))
                        .AddCode(NyasmLineSeparator.Instance);
                    // The mark is registered with the start and end labels just emitted around the
                    // block.
                    marks.MarkItem(ResourceType.ActionFile, name + " for multiple signals", vdxPhBeing, vdxPhEnd);
                }
                // These stay empty unless some label is in use, and the empty end label later
                // decides whether the closing label is emitted.
                string vixPhBeing=string.Empty;
                string vixPhEnd=string.Empty;
                if (action.Labels.Any(act => act.IsUse))
                {
                    vixPhBeing = "@@DATAA_" + name + "_VIX_@@START";
                    vixPhEnd = "@@DATAA_" + name + "_VIX_@@END";
                    ret
                        .AddCode(new NyasmLabel(vixPhBeing));
                    // The mark is registered before the block's content is emitted, and the end
                    // label itself is written after the internal-file loop.
                    marks.MarkItem(ResourceType.ActionFileSingleSignal, name + " for single signal", vixPhBeing, vixPhEnd);
                }
                // Output order follows InternalFiles, not Labels. A file is emitted for each label
                // whose name exactly equals its key, case-sensitively, so duplicate labels emit
                // duplicate entries.
                foreach (var internalFile in action.InternalFiles)
                {
                    foreach (var entry in action.Labels)
                    {
                        if (entry.Label == internalFile.Key)
                        {
                            if (entry.IsUse)
                            {
                                // Example: file "A" with a used label "X" emits @@DATAA_A_X, then
                                // the included file, then a separator, all inside
                                // @@DATAA_A_VIX_@@START/END.
                                string label = "@@DATAA_" + name + "_" + entry.Label;
                                ret
                                    .AddCode(new NyasmLabel(label))
                                    .AddCode(new NyasmIncludata(Utility.GetRelativePath(internalFile.Value, config.BuildingDirectory)));
                                if (entry.IsUseActionLoop)
                                {

                                    ret.AddCode(new NyasmData()
                                        .Add(new NyasmLowExpression(CodegenHelper.AsExpression(label)))
                                        .Add(new NyasmMidExpression(CodegenHelper.AsExpression(label)))
                                        .Add(new NyasmHighExpression(CodegenHelper.AsExpression(label))));
                                }
                                ret.AddCode(NyasmLineSeparator.Instance);
                            }
                        }
                    }
                }
                if (!String.IsNullOrEmpty(vixPhEnd))
                {
                    ret
                        .AddCode(new NyasmLabel(vixPhEnd))
                        .AddCode(NyasmLineSeparator.Instance);
                }
            }
            // Runs only when at least one action file exists, because of the early return above.
            foreach (var aioConf in aio.Configs)
            {
                var label = RenderFormat.FormatAioLabel(aioConf.Label);
                var labelBegin = label + "_@@START";
                var labelEnd = label + "_@@END";
                ret
                    .AddCode(new NyasmLabel(labelBegin))
                    .AddCode(new NyasmLabel(label))
                    .AddCode(new NyasmIncludata(Utility.GetRelativePath(aio.GetResultFile(aioConf.Label), config.BuildingDirectory)))
                    .AddCode(new NyasmLabel(labelEnd))
                    .AddCode(NyasmLineSeparator.Instance);
                
                // Unlike action files, AIO blocks are keyed in the marks by the raw config label,
                // not by the formatted one.
                marks.MarkItem(ResourceType.AioAction, aioConf.Label, labelBegin, labelEnd);
            }
            ret
                .AddCode(new NyasmLabel(endPh))
                .AddCode(NyasmLineSeparator.Instance);
            marks.MarkItem(ResourceType.DataSection, RomUsage.DisplayNameAction, beginPh, endPh);
            return ret;
        }
    }
}
