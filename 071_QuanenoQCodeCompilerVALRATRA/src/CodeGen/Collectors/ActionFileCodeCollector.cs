/*
 * Builds one Nyasm code collection that embeds action resource data in the ROM, enclosed by an
 * overall start and end label. Collect stores the service provider and renderActionFiles then
 * takes the file, config, ROM-mark and action services from it. For each action file it emits
 * labelled include-data blocks, and for each action config it emits one more, recording each
 * block's start and end labels with the ROM-mark service. The finished collection is appended to
 * the list that Files exposes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.VALRATRA.CodeGen.Collectors
{
	class ActionFileCodeCollector : INyasmFileProvider, INyasmContentProvider
	{
		System.IServiceProvider provider;

	    /// <summary>
	    /// Each Collect call that finds action files appends one collection, so Files is empty
	    /// until Collect has run and grows if Collect runs again.
	    /// </summary>
	    public IEnumerable<INyasmCodeCollection> Files {
	        get { return files; }
	    }

		public void Collect(IServiceProvider provider)
		{
			this.provider = provider;

			renderActionFiles();
		}

		void renderActionFiles()
		{
            var vio = provider.GetService<IVioFileService>();
            var rp = provider.GetService<ICompileConfig>();
            var mark = provider.GetService<INyasmRomMarkService>();
            var aio = provider.GetService<IActionService>();

            // With no action files, nothing is emitted or marked, including the action-config
            // blocks further down.
            if (!vio.AllVioFiles.Any()) return;

            string label_data_s = "@@DATAA_@@START";
            string label_data_e = "@@DATAA_@@END";

            NyasmCodeCollection code = new NyasmCodeCollection();
            
            code.AddCode(NyasmBeginBlockComment.Instance)
                .AddCode(new NyasmComment("Action Files"))
                .AddCode(NyasmEndBlockComment.Instance)
                .AddCode(new NyasmLabel(label_data_s));


            foreach (var item in vio.AllVioFiles)
            {
                var file = item.Item2;
                
                // A file with the Vadpcm play-mode flag gets a VDX block: a start label, the data
                // label, the whole internal file included by a path relative to the building
                // directory, and then an end label.
                if(file.UserPlayMode.HasFlag(QCodeActionFile.ActionPlayMode.Vadpcm))
                {
                    var dataLabel = "@@DATAA_" + item.Item1;
                    var label_s = dataLabel + "_VDX_@@START";
                    var label_e = dataLabel + "_VDX_@@END";

                    code.AddCode(new NyasmLabel(label_s))
                        .AddCode(new NyasmLabel(dataLabel))
                        .AddCode(new NyasmIncludata(Utility.GetRelativePath(file.InternalFile, rp.BuildingDirectory)));
                    // For a looping file, two data words holding the data label's own address
                    // follow the data, packed by getAddress.
                    if (file.UserPlayLoop)
                        code.AddCode(new NyasmData().Add(getAddress(dataLabel)));
                    
                    code.AddCode(new NyasmLabel(label_e))
                        .AddCode(NyasmLineSeparator.Instance);

                    mark.MarkItem(ResourceType.VDX, item.Item1 + " for multiple signals", label_s, label_e);
                }

                // A VIX block is emitted only if at least one of the file's labels is in use, and
                // it holds one included file per used label.
                if (file.Labels.Any(l => l.IsUse))
                {
                    var label_s = "@@DATAA_" + item.Item1 + "_VIX_@@START";
                    var label_e = "@@DATAA_" + item.Item1 + "_VIX_@@END";

                    code.AddCode(new NyasmLabel(label_s));

                    foreach (var entry in file.Labels.Where(l => l.IsUse))
                    {
                        // The entry's data file is looked up by its label name in InternalFiles,
                        // so every used label is expected to have an entry there.
                        var entryFile = file.InternalFiles[entry.Label];
                        var entryLabel = "@@DATAA_" + item.Item1 + "_" + entry.Label;

                        code.AddCode(new NyasmLabel(entryLabel))
                            .AddCode(new NyasmIncludata(Utility.GetRelativePath(entryFile, rp.BuildingDirectory)));
                        if (entry.IsUseActionLoop)
                            code.AddCode(new NyasmData().Add(getAddress(entryLabel)));
                    }

                    code.AddCode(new NyasmLabel(label_e))
                        .AddCode(NyasmLineSeparator.Instance);

                    mark.MarkItem(ResourceType.VIX, item.Item1 + " for single signal", label_s, label_e);
                }
            }

            // Each action config gets an AIX block that includes that config's result file under
            // its formatted label.
            foreach (var config in aio.Configs)
            {
                var label = RenderFormat.FormatAioLabel(config.Label);
                var label_s = label + "_@@START";
                var label_e = label + "_@@END";

                code.AddCode(new NyasmLabel(label_s))
                    .AddCode(new NyasmLabel(label))
                    .AddCode(new NyasmIncludata(Utility.GetRelativePath(aio.GetResultFile(config.Label), rp.BuildingDirectory)))
                    .AddCode(new NyasmLabel(label_e))
                    .AddCode(NyasmLineSeparator.Instance);

                mark.MarkItem(ResourceType.AIX, config.Label, label_s, label_e);
            }

            code.AddCode(new NyasmLabel(label_data_e))
                .AddCode(NyasmLineSeparator.Instance);

            // The outer span covers every VDX, VIX and AIX block above, because all of them sit
            // between the overall start and end labels.
            mark.MarkItem(ResourceType.Action, RomUsage.DisplayNameAction, label_data_s, label_data_e);

            files.Add(code);
        }

        /// <summary>
        /// Packs a label address into two expressions: first mid0 shifted left 8 ORed with low,
        /// then high shifted left 4 ORed with mid1. NY7CodegenHelper uses the same pieces with the
        /// two words in the opposite order.
        /// </summary>
        IEnumerable<INyasmExpression> getAddress(string label)
        {
            var exps = new List<INyasmExpression>();

            exps.Add(new NyasmBitOrExpression(
                new NyasmLeftShiftExpression(new NyasmMid0Expression(label.AsExpression()), 8.AsExpression()),
                new NyasmLowExpression(label.AsExpression())));

            exps.Add(new NyasmBitOrExpression(
                new NyasmLeftShiftExpression(new NyasmHighExpression(label.AsExpression()), 4.AsExpression()),
                new NyasmMid1Expression(label.AsExpression())));

            return exps;
        }

        List<INyasmCodeCollection> files = new List<INyasmCodeCollection>();
    }
}
