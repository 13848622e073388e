/*
 * Turns program config and the converted melody database info into assembler symbol definitions
 * and lookup tables for register-selected instruments and drums. Collect fills the defs list with
 * on/off flags and index ranges, then adds one table collection to the codes list. Definitions and
 * Tables simply expose those two lists, so they hold nothing until Collect has run. Each Collect
 * call appends, so calling it twice yields duplicate entries. Definitions are emitted whether or
 * not the melody database is included, while tables are only built when it is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Infos;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
    class KeyboardCollector: INyasmDefinitionProvider, INyasmContentProvider, INyasmTableProvider
    {
        private List<INyasmDefinition> defs = new List<INyasmDefinition>();
        private List<INyasmCodeCollection> codes = new List<INyasmCodeCollection>();

        public IEnumerable<INyasmDefinition> Definitions
        {
            get
            {
                return this.defs;
            }
        }

        public IEnumerable<INyasmCodeCollection> Tables
        {
            get
            {
                return this.codes;
            }
        }

        public void Collect(IServiceProvider provider)
        {
            this.collectDefines(provider);
            this.collectTables(provider);
        }

        private void collectDefines(IServiceProvider provider)
        {
            var configService = provider.GetService<IProgramConfigService>();
            var dbService = provider.GetService<IMelodyDatabaseService>();
            var cvtService = provider.GetService<IConvertedResultService>();

            // Each flag becomes an Enable/Disable symbol; the instrument and drum flags also gate
            // the range symbols below and the matching tables in collectTables.
            var isNoteOn = configService.IsAnySet(ConfigId.FG_NOTEON);
            var isBg1NoteOn = configService.IsAnySet(ConfigId.BG1_NOTEON);
            var isBg2NoteOn = configService.IsAnySet(ConfigId.BG2_NOTEON);

            var isInst = configService.IsAnySet(ConfigId.INSTRUMENT_BY_REGISTER);
            var isDrum = configService.IsAnySet(ConfigId.DRUM_BY_REGISTER);

            this.defs.Add(new NyasmDefinition() { Name = "FG_NoteOn", Value = isNoteOn ? FirmwareApi.Enable : FirmwareApi.Disable });
            this.defs.Add(new NyasmDefinition() { Name = "BG1_NoteOn", Value = isBg1NoteOn ? FirmwareApi.Enable : FirmwareApi.Disable });
            this.defs.Add(new NyasmDefinition() { Name = "BG2_NoteOn", Value = isBg2NoteOn ? FirmwareApi.Enable : FirmwareApi.Disable });

            this.defs.Add(new NyasmDefinition() { Name = "QC_InstRegTbr", Value = isInst ? FirmwareApi.Enable : FirmwareApi.Disable });
            this.defs.Add(new NyasmDefinition() { Name = "QC_DrumRegTbr", Value = isDrum ? FirmwareApi.Enable : FirmwareApi.Disable });

            if(isInst)
            {
                // Instrument
                int min = 0, max = 0;
                // With no instruments the range stays 0..0 instead of calling Min/Max, which would
                // throw on an empty sequence. The range is over GM indices, e.g. instruments at
                // GmIndex 3, 5 and 9 give min 3 and max 9.
                if(cvtService.GetMdbInfo().Instruments.Any())
                {
                    min = cvtService.GetMdbInfo().Instruments.Min(o => o.GmIndex);
                    max = cvtService.GetMdbInfo().Instruments.Max(o => o.GmIndex);
                }

                this.defs.Add(new NyasmDefinition()
                {
                    Name = "D_QC_InstMinNum",
                    Value = min.AsExpression()
                });
                this.defs.Add(new NyasmDefinition()
                {
                    Name = "D_QC_InstMaxNum",
                    Value = max.AsExpression()
                });
            }

            if(isDrum)
            {
                // drum
                int min = 0, max = 0;
                // Drums are plain integers; an empty set also falls back to 0..0 so Min/Max are
                // never called on an empty sequence.
                if(cvtService.GetMdbInfo().Drums.Any())
                {
                    min = cvtService.GetMdbInfo().Drums.Min();
                    max = cvtService.GetMdbInfo().Drums.Max();
                }

                this.defs.Add(new NyasmDefinition()
                {
                    Name = "D_QC_DrumMinNum",
                    Value = min.AsExpression()
                });
                this.defs.Add(new NyasmDefinition()
                {
                    Name = "D_QC_DrumMaxNum",
                    Value = max.AsExpression()
                });
            }
        }

        private void collectTables(IServiceProvider provider)
        {

            var configService = provider.GetService<IProgramConfigService>();
            var dbService = provider.GetService<IMelodyDatabaseService>();
            var cvtService = provider.GetService<IConvertedResultService>();

            // Without the melody database no table collection is added at all, although
            // collectDefines still produced its definitions.
            if(!dbService.Included())
            {
                return;
            }

            dbService.AsMd3();

            var mdbInfo = cvtService.GetMdbInfo();

            NyasmCodeCollection codes = new NyasmCodeCollection();

            // T_QC_InstTbrIdx
            if(configService.IsAnySet(ConfigId.INSTRUMENT_BY_REGISTER))
            {
                // The table has one entry per GM index from min to max inclusive, with gaps
                // filled.
                codes.AddCode(new NyasmLabel("T_QC_InstTbrIdx"));

                int min = 0, max = 0;
                if(mdbInfo.Instruments.Any())
                {
                    min = mdbInfo.Instruments.Min(o => o.GmIndex);
                    max = mdbInfo.Instruments.Max(o => o.GmIndex);
                }
                // Each slot holds the Order of the first instrument with that GM index, or 0 when
                // none has it. Example: GmIndex 3 with Order 1 and GmIndex 5 with Order 2 yields
                // entries 1, 0, 2. With no instruments min and max are both 0, so a single 0 entry
                // is still written.
                for(int i = min; i <= max; i++)
                {
                    var ins = mdbInfo.Instruments.FirstOrDefault(o => o.GmIndex == i);
                    if(ins == null)
                    {
                        codes.AddCode(
                            new NyasmData()
                            .Add(0.AsExpression()));
                        continue;
                    }

                    codes.AddCode(
                        new NyasmData().Add(ins.Order.AsExpression()));
                }

                codes.AddCode(NyasmLineSeparator.Instance);
            }

            if(configService.IsAnySet(ConfigId.DRUM_BY_REGISTER))
            {
                codes.AddCode(new NyasmLabel("T_QC_DrumTbrIdx"));

                int min = 0, max = 0;
                if(mdbInfo.Drums.Any())
                {
                    min = mdbInfo.Drums.Min();
                    max = mdbInfo.Drums.Max();
                }

                // order counts only the drum numbers actually present, so each present drum gets
                // its rank in ascending order and absent numbers get 0. Example: drums 35, 36 and
                // 38 give entries 0, 1, 0, 2. Duplicate drum numbers are counted once because
                // presence is tested per value.
                int order = 0;
                for(int i = min; i <= max; i++)
                {
                    if(mdbInfo.Drums.Any(o => o == i))
                    {
                        codes.AddCode(
                            new NyasmData().Add((order++).AsExpression()));
                    }
                    else
                    {
                        codes.AddCode(
                            new NyasmData().Add(0.AsExpression()));
                    }
                }

                codes.AddCode(NyasmLineSeparator.Instance);
            }

            // The collection is added even if both register options are off, in which case it
            // holds no code.
            this.codes.Add(codes);
        }
    }
}
