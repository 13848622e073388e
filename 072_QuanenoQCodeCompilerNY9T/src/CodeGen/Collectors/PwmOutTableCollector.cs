/*
 * Builds the PWM output data tables for the assembler from the program configuration. Collect
 * reads the config and the PWM I/O service from the provider, then turns each non-empty entry list
 * into one code collection: a boxed heading comment, then for each entry a label followed by data
 * rows, then a separator. Each finished collection is appended to the list exposed by Tables, so
 * Tables stays empty until Collect runs, and every further call adds more collections.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.CodeGen.Collectors
{
    internal class PwmOutTableCollector : INyasmTableProvider
    {
        /// <summary>
        /// Gains up to two collections per Collect call, the plain table first and then the
        /// register table.
        /// </summary>
        private List<INyasmCodeCollection> tables = new List<INyasmCodeCollection>();

        public IEnumerable<INyasmCodeCollection> Tables
        {
            get
            {
                return tables;
            }
        }

        public void Collect(IServiceProvider provider)
        {
            var programConfig = provider.GetService<IProgramConfig>();
            var pwmIoService = provider.GetService<IPwmIoService>();

            // An empty list produces no collection at all, not even its heading.
            if(programConfig.PWMOutTableEntries.Any())
            {
                collectTableEntries(programConfig.PWMOutTableEntries, pwmIoService);
            }

            if (programConfig.PWMOutRegisterEntries.Any())
            {
                collectRegisterEntries(programConfig.PWMOutRegisterEntries, pwmIoService);
            }
        }

        private void collectTableEntries(IEnumerable<PWMOutTableEntry> entries, IPwmIoService pwmIoService)
        {
            // Rows are PwmIoPinCount bytes wide, so 10 raw bytes with 4 pins give rows of 4, 4 and
            // 2.
            var byteCount = pwmIoService.PwmIoPinCount;

            var codeCollection = new NyasmCodeCollection()
                .AddCode(NyasmBeginBlockComment.Instance)
                .AddCode(new NyasmComment("PWMOut Table"))
                .AddCode(NyasmEndBlockComment.Instance)
                ;

            foreach (var entry in entries)
            {
                codeCollection.AddCode(new NyasmLabel(entry.CodeLabel));
                codeCollection.AddCode(new NyasmComment(entry.ToString()));
                var rawData = entry.RawData;
                
                // Because the loop runs at least once, an entry with no raw data still gets one
                // data directive, holding no values.
                do
                {
                    codeCollection.AddCode(new NyasmData().Add(rawData.Take(byteCount).Select(x => x.AsExpression())));
                    rawData = rawData.Skip(byteCount);
                }
                while (rawData.Any());

                codeCollection.AddCode(NyasmLineSeparator.Instance);
            }

            tables.Add(codeCollection);
        }

        private void collectRegisterEntries(IEnumerable<PWMOutRegisterEntry> entries, IPwmIoService pwmIoService)
        {
            var byteCount = pwmIoService.PwmIoPinCount;
            var codeCollection = new NyasmCodeCollection()
                .AddCode(NyasmBeginBlockComment.Instance)
                .AddCode(new NyasmComment("PWMOut Register Table"))
                .AddCode(NyasmEndBlockComment.Instance)
                ;

            foreach (var entry in entries)
            {
                codeCollection.AddCode(new NyasmLabel(entry.CodeLabel));

                // Every register entry gets exactly 256 rows, one for each index from 0 to 255.
                for (int i=0; i<256; ++i)
                {
                    // The second label points at the index 1 row, just past the first row under
                    // CodeLabel.
                    if (i == 1)
                    {
                        codeCollection.AddCode(new NyasmLabel(entry.CodeLabel + "_LABEL_HACK"));
                    }

                    codeCollection.AddCode(new NyasmData().Add(entry.ValueRawData(pwmIoService.PwmIoPinCount, i).Select(x => x.AsExpression())));
                }
                
                codeCollection.AddCode(NyasmLineSeparator.Instance);
            }

            tables.Add(codeCollection);
        }

    }
}
