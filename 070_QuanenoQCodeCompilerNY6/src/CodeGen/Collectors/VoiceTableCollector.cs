/*
 * Builds the lookup tables used by PlayV register playback, choosing which ones from the program
 * configuration. Collect returns early unless some PlayV R1, R2 or R3 flag is set for FG, BG1 or
 * BG2. An R2 or R3 flag adds a voice-address table, and an R1 or R3 flag adds a sample-rate table,
 * so an R3 flag alone yields both. Each table is its own code collection in the list that Tables
 * exposes.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY6.CodeGen.Collectors
{
    internal class VoiceTableCollector : INyasmTableProvider, INyasmContentProvider
    {
        public IEnumerable<INyasmCodeCollection> Tables
        {
            get { return tables; }
        }

        public void Collect(IServiceProvider provider)
        {
            var pc = provider.GetService<IProgramConfigService>();
            var vfs = provider.GetService<IVoiceFileService>();
            // Nothing is emitted unless at least one of these nine flags is set.
            if (!pc.IsAnySet(ConfigId.FG_PLAYV_R1, ConfigId.FG_PLAYV_R2,
                ConfigId.FG_PLAYV_R3,
                ConfigId.BG1_PLAYV_R1, ConfigId.BG1_PLAYV_R2,
                ConfigId.BG1_PLAYV_R3,
                ConfigId.BG2_PLAYV_R1, ConfigId.BG2_PLAYV_R2,
                ConfigId.BG2_PLAYV_R3)) return;

            // Any R2 or R3 flag, on any of the three channels, brings in the voice table.
            if (pc.IsAnySet(ConfigId.FG_PLAYV_R2, ConfigId.FG_PLAYV_R3,
                ConfigId.BG1_PLAYV_R2,
                ConfigId.BG1_PLAYV_R3,
                ConfigId.BG2_PLAYV_R2,
                ConfigId.BG2_PLAYV_R3))
            {
                this.collectR2Table(vfs.Items);
            }

            // Any R1 or R3 flag, on any channel, brings in the sample-rate table; the two checks
            // are independent.
            if (pc.IsAnySet(ConfigId.FG_PLAYV_R1, ConfigId.FG_PLAYV_R3,
                ConfigId.BG1_PLAYV_R1,
                ConfigId.BG1_PLAYV_R3,
                ConfigId.BG2_PLAYV_R1,
                ConfigId.BG2_PLAYV_R3))
            {
                this.collectR3Table();
            }
        }

        private void collectR2Table(IEnumerable<IQCodeVoiceFile> files)
        {
            var collection = new NyasmCodeCollection()
                   .AddCode(NyasmBeginBlockComment.Instance)
                   .AddCode(new NyasmComment("PlayV Table, voice by Register"))
                   .AddCode(NyasmEndBlockComment.Instance)
                   .AddCode(new NyasmLabel("T_QC_SphByIdx"));
            // One entry per voice file, in the order the service lists them, so a file's position
            // in the sequence is its index in the table. Each entry holds three data items: the
            // low, mid and high parts of that file's voice label.
            foreach (var vf in files)
            {
                var expr = RenderFormat.FormatVoiceLabel(vf.Label).AsExpression();
                collection.AddCode(
                    new NyasmData()
                    .Add(new NyasmLowExpression(expr))
                    .Add(new NyasmMidExpression(expr))
                    .Add(new NyasmHighExpression(expr)));
            }
            collection.AddCode(NyasmLineSeparator.Instance);
            tables.Add(collection);
        }

        private void collectR3Table()
        {
            var collection = new NyasmCodeCollection()
                   .AddCode(NyasmBeginBlockComment.Instance)
                   .AddCode(new NyasmComment("PlayV Table, Sample Rate by Register"))
                   .AddCode(NyasmEndBlockComment.Instance)
                   .AddCode(new NyasmLabel("T_QC_SphSrByIdx"));
            // Rates run from 4000 to 48000 in steps of 1000, giving 45 entries. The rate r sits at
            // position (r - 4000) / 1000, so 8000 is entry 4.
            for (int i = 4000; i <= 48000; i += 1000)
            {
                // Each rate goes through Utility.convertNY6Ph, and only its low and Mid0 parts are
                // stored, two data items per entry.
                var expr = Utility.convertNY6Ph(i).AsExpression();
                collection.AddCode(
                    new NyasmData()
                    .Add(new NyasmLowExpression(expr))
                    .Add(new NyasmMid0Expression(expr)));
            }
            collection.AddCode(NyasmLineSeparator.Instance);
            tables.Add(collection);
        }

        private List<INyasmCodeCollection> tables = new List<INyasmCodeCollection>();
    }
}
