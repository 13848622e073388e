/*
 * Produces table output in two steps run in a fixed order. First comes a QC_TabUsed define,
 * written whether or not any tables exist. Then, only when the table service holds at least one
 * table, a single code collection is built that contains every table as data. Definitions and
 * Tables expose the two lists that Collect fills; neither list is cleared, so repeated calls
 * append.
 */
using Quaneno.QCode.Compiler.Model;
using System;
using System.Linq;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
    /// <summary>
    /// 収集したテーブルからdefine情報やアセンブリコードを生成する
    /// </summary>
    internal class TableCollector : INyasmDefinitionProvider, INyasmContentProvider, INyasmTableProvider
    {
        private List<INyasmDefinition> defs = new List<INyasmDefinition>();
        private List<INyasmCodeCollection> codes = new List<INyasmCodeCollection>();

        public IEnumerable<INyasmDefinition> Definitions
        {
            get { return this.defs; }
        }

        public IEnumerable<INyasmCodeCollection> Tables
        {
            get { return this.codes; }
        }

        public void Collect(IServiceProvider provider)
        {
            this.collectDefines(provider);
            this.collectTables(provider);
        }

        /// <summary>
        /// テーブル情報に関するdefineを定義する
        /// </summary>
        private void collectDefines(IServiceProvider provider)
        {
            ITableService tbls = provider.GetService<ITableService>();
            // Enable when the table service has any item and Disable otherwise; exactly one such
            // define is added per Collect call.
            this.defs.Add(new NyasmDefinition()
            {
                Name = "QC_TabUsed",
                Value = tbls.Items.Any() ? FirmwareApi.Enable : FirmwareApi.Disable
            });
        }

        /// <summary>
        /// テーブル処理をすべて出力する。
        /// </summary>
        private void collectTables(IServiceProvider provider)
        {
            ITableService tbls = provider.GetService<ITableService>();
            // With no tables nothing is added, so Tables stays empty rather than holding a block
            // with only the banner comment.
            if (!tbls.Items.Any())
            {
                return;
            }

            // AddCode returns the collection, which lets the banner comment and every table be
            // chained onto this one block.
            INyasmCodeCollection rom = new NyasmCodeCollection()
                .AddCode(NyasmBeginBlockComment.Instance)
                .AddCode(new NyasmComment("Tables"))
                .AddCode(NyasmEndBlockComment.Instance);

            foreach (QCodeTable table in tbls.Items)
            {
                string tname = table.Name;
                // Each table starts with its prefixed label and a header data line of Col then
                // Row; for example, a table with Col 4 and Row 2 gives a header of 4 followed by
                // 2.
                rom
                    .AddCode(new NyasmLabel(RenderFormat.TABLE_PREFIX + tname))
                    .AddCode(new NyasmData()
                        .Add(CodegenHelper.AsExpression(table.Col))
                        .Add(CodegenHelper.AsExpression(table.Row)));
                // Adds one data line per operand array, using each operand's NumberValue in array
                // order; a line separator then closes the table.
                foreach (Operand[] cols in table.Data)
                {
                    rom.AddCode(new NyasmData()
                        .Add(cols.Select(o => CodegenHelper.AsExpression(o.NumberValue))));
                }
                rom.AddCode(NyasmLineSeparator.Instance);
            }
            this.codes.Add(rom);
        }
    }
}
