/*
 * Emits lookup tables that map instrument GM indexes and drum numbers from the converted melody
 * database to compact indexes. Collect does nothing when no melody database exists. Otherwise it
 * fetches the converted result for the database and renders each table only when its config flag
 * is set. Every rendered table is appended to tables, which Tables exposes.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.CodeGen.Collectors
{
    class InstTableCollector : INyasmTableProvider, INyasmContentProvider
    {
        public IEnumerable<INyasmCodeCollection> Tables
        {
            get { return tables; }
        }
        public void Collect(IServiceProvider provider)
        {
            var mdbservice = provider.GetService<IMelodyDatabaseService>();
            var mdbresult = provider.GetService<IConvertedResultService>();
            var cfg =provider.GetService<IProgramConfigService>();

            if(!mdbservice.Exists())
            {
                return;
            }

            var md3 = mdbservice.AsMd3();
            // The converted result is looked up by the MD3 form of the database.
            var result = mdbresult[md3];


            if (cfg.IsAnySet(ConfigId.INSTRUMENT_BY_REGISTER))
            {
                renderTimbreTable(result);
            }

            if (cfg.IsAnySet(ConfigId.DRUM_BY_REGISTER))
            {
                renderDrumTable(result);
            }
        }

        private void renderTimbreTable(NY6.Infos.IConvertedMdbInfo mdbresult)
        {
            var tbl = new NyasmCodeCollection()
                        .AddCode(NyasmBeginBlockComment.Instance)
                        .AddCode(new NyasmLabel("T_QC_InstTbrIdx"))
                        .AddCode(NyasmEndBlockComment.Instance);


            var min = 0;
            var max = 0;

            // With no instruments, min and max stay 0, so the loop below emits a single 0 entry.
            if(mdbresult.Instruments.Any())
            {
                min = mdbresult.Instruments.Min(o => o.GmIndex);
                max = mdbresult.Instruments.Max(o => o.GmIndex);
            }

            // Emits one entry for each GM index in the closed range min..max, holding the
            // instrument's Order, or 0 for a gap. For example, GmIndex 3 and 5 give three entries:
            // the Order for 3, then 0, then the Order for 5. If a GmIndex appears twice, the first
            // instrument wins.
            for (var i = min; i <= max; i++)
            {
                var idx = mdbresult.Instruments.FirstOrDefault(o => o.GmIndex == i);

                if (idx == null)
                {
                    tbl.AddCode(new NyasmData().Add(CodegenHelper.AsExpression(0)));
                    continue;
                }
                tbl.AddCode(new NyasmData().Add(CodegenHelper.AsExpression(idx.Order)));
            }

            tbl.AddCode(NyasmLineSeparator.Instance);
            this.tables.Add(tbl);
        }
        private void renderDrumTable(NY6.Infos.IConvertedMdbInfo mdbresult)
        {
            var tbl = new NyasmCodeCollection()
                         .AddCode(NyasmBeginBlockComment.Instance)
                         .AddCode(new NyasmLabel("T_QC_DrumTbrIdx"))
                         .AddCode(NyasmEndBlockComment.Instance);

            var min = 0;
            var max = 0;

            if(mdbresult.Drums.Any())
            {
                min = mdbresult.Drums.Min();
                max = mdbresult.Drums.Max();
            }

            // Present drum numbers get consecutive indexes from 0 in ascending order and gaps get
            // 0, so the lowest drum and a gap both read 0. For example, drums 35, 36 and 38 give
            // the entries 0, 1, 0, 2.
            var index = 0;
            for (var i = min; i <= max; i++)
            {
                // Only presence is tested, so a duplicated drum number still takes a single slot
                // and a single index.
                if (mdbresult.Drums.Any(o => o == i))
                {
                    tbl.AddCode(new NyasmData().Add(CodegenHelper.AsExpression(index++)));
                    continue;
                }
                tbl.AddCode(new NyasmData().Add(CodegenHelper.AsExpression(0)));

            }

            tbl.AddCode(NyasmLineSeparator.Instance);
            this.tables.Add(tbl);
        }

        private List<INyasmCodeCollection> tables = new List<INyasmCodeCollection>();
    }
}
