/*
 * Turns every table from the table service into assembler data in a single code collection: a
 * "Tables" block comment, then for each table a label of the table prefix plus its name, a data
 * line with its Col and Row values, and one data line per row of number values. Collect fills the
 * list that Tables exposes, so it must run before Tables is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.CodeGen.Collectors
{
    internal class TableCollector : INyasmTableProvider, INyasmContentProvider
    {
        public IEnumerable<INyasmCodeCollection> Tables
        {
            get { return tables; }
        }

        public void Collect(IServiceProvider provider)
        {
            var ts = provider.GetService<ITableService>();
            // With no tables, the method returns before building anything, so Tables stays empty
            // and no header comment is emitted.
            if (!ts.Tables.Any()) return;
            renderTables(ts.Tables);
        }

        private void renderTables(IEnumerable<QCodeTable> tables)
        {
            var collection = new NyasmCodeCollection()
                .AddCode(NyasmBeginBlockComment.Instance)
                .AddCode(new NyasmComment("Tables"))
                .AddCode(NyasmEndBlockComment.Instance);
            foreach (var t in tables)
            {
                var label = t.Name;
                collection.AddCode(new NyasmLabel(RenderFormat.TABLE_PREFIX + label))
                    .AddCode(new NyasmData()
                        .Add(t.Col.AsExpression())
                        .Add(t.Row.AsExpression()));
                // Each row becomes its own data line, holding that row's numbers in order.
                foreach (var row in t.Data)
                {
                    collection.AddCode(new NyasmData()
                        .Add(row.Select(d => d.NumberValue.AsExpression()).ToArray()));
                }
            }
            // All tables share this one collection, so each Collect call with tables adds exactly
            // one entry.
            this.tables.Add(collection);
        }

        private List<INyasmCodeCollection> tables = new List<INyasmCodeCollection>();
    }
}
