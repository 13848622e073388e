/*
 * Builds the PWM-IO mark state assembler data: a state count, the lowest and highest used mark
 * numbers, one sub-table per used mark number and an index table pointing at those sub-tables.
 * Collect reads the mark states from IPioMarkService and collects the 1-based path positions that
 * hold a real path. It then writes every sub-table, followed by the index table, into one shared
 * code collection. getPathLabel uses IPathService to turn each path name into a label expression
 * and a firmware thread constant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.Core;
namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
    internal class PwmMarkStateCollector : INyasmDefinitionProvider, INyasmContentProvider, INyasmTableProvider
    {
        #region --  Fields  --

        /// <summary>
        /// Collect appends here rather than replacing, so entries accumulate across calls.
        /// </summary>
        private List<INyasmDefinition> defs = new List<INyasmDefinition>();
        /// <summary>
        /// One collection holds the sub-tables, the index table and the header; Tables exposes it
        /// as a one-element sequence.
        /// </summary>
        private INyasmCodeCollection table = new NyasmCodeCollection();

        #endregion


        #region -- INyasmDefinitionProvider  --

        public IEnumerable<INyasmDefinition> Definitions
        {
            get { return defs; }
        }

        #endregion


        #region -- INyasmTableProvider --

        public IEnumerable<INyasmCodeCollection> Tables
        {
            get { return new[] { table }; }
        }
        #endregion

        #region -- INyasmContentProvider  --

        public void Collect(IServiceProvider provider)
        {
            var pioMarkService = provider.GetService<IPioMarkService>();
            var actionFileService      = provider.GetService<IActionFileService>();
            var pathService        = provider.GetService<IPathService>();
            // The count is defined before the early returns, so it is emitted even with no action
            // file or no mark state, when the min/max definitions and tables stay empty.
            defs.Add(new NyasmDefinition
                {
                    Name  = "D_QC_PioMarkState",
                    Value = pioMarkService.Items.Count().AsExpression()
                });

            if (!actionFileService.HasActionFile)
                return;

            if (!pioMarkService.Items.Any())
                return;

            // Distinct 1-based positions holding a real path in at least one mark state, in
            // first-seen order. Example: states [no path, A, B] and [C] give 2 and 3 from the
            // first, then 1, so nums is [2, 3, 1].
            var nums = new List<int>();

            foreach (var mark_state in pioMarkService.Items)
            {
                foreach (var tup in mark_state.Paths.Select((o, p) => new Tuple<QCodeStatePath, int>(o, p)))
                {
                    var path = tup.Item1;
                    var i    = tup.Item2;
                    if (path.IsNoPath)
                        continue;
                    if (nums.Contains(i + 1))
                        continue;
                    nums.Add(i + 1);
                }
            }

            // If every path is IsNoPath, both stay 0 and the index loop writes a single
            // placeholder for position 0.
            var min = 0;
            var max = 0;

            if (nums.Any())
            {
                min = nums.Min();
                max = nums.Max();
            }

            defs.Add(new NyasmDefinition { Name = "D_QC_PioMinMark", Value = min.AsExpression() });
            defs.Add(new NyasmDefinition { Name = "D_QC_PioMaxMark", Value = max.AsExpression() });

            // Sub-tables follow nums order, not numeric order. Each holds two words per mark
            // state, in pioMarkService.Items order, so every sub-table has the same length.
            foreach (var markNumber in nums)
            {
                var tableName = string.Format("T_QC_M{0}_PioMarker", markNumber);
                table.AddCode(new NyasmLabel(tableName));
                foreach (var mark_state in pioMarkService.Items)
                {
                    // A mark state with fewer paths than this mark number writes the placeholder
                    // pair, so every sub-table has one entry per mark state.
                    if (markNumber > mark_state.Paths.Count)
                    {
                        table.AddCode(new NyasmCommand(AsmCommand.DW, new INyasmExpression[] { 768.AsExpression(), 0.AsExpression() }));
                        continue;
                    }

                    // markNumber is 1-based, hence the index one below it.
                    var path = mark_state.Paths[markNumber - 1];
                    if (markNumber <= mark_state.Paths.Count && !path.IsNoPath)
                    {
                        INyasmExpression pathLabel;
                        INyasmExpression fbg;

                        getPathLabel(path.Name, pathService, out pathLabel, out fbg);

                        // The first word ORs fbg shifted left by 8 with the Mid part of the label.
                        // The second ORs the High0 part masked with 3 and shifted by 8 with the
                        // Low part.
                        table.AddCode(new NyasmCommand(AsmCommand.DW, new NyasmBitOrExpression(new NyasmLeftShiftExpression(fbg, 8.AsExpression()), new NyasmMidExpression(pathLabel))));
                        table.AddCode(new NyasmCommand(AsmCommand.DW, new NyasmBitOrExpression(new NyasmLeftShiftExpression(new NyasmBitAndExpression(new NyasmHigh0Expression(pathLabel), 3.AsExpression()), 8.AsExpression()), new NyasmLowExpression(pathLabel))));
                    }
                    else
                    {
                        table.AddCode(new NyasmCommand(AsmCommand.DW, new INyasmExpression[] { 768.AsExpression(), 0.AsExpression() }));
                    }
                }
            }

            table.AddCode(NyasmLineSeparator.Instance)
                .AddCode(new NyasmLabel("T_QC_PioMarker"));

            // The index table covers every position from min to max, so it can be indexed by mark
            // number; gaps get the placeholder pair. Example: nums [1, 3] gives sub-table entries
            // for 1 and 3 and a placeholder for 2.
            for (int i = min; i <= max; i++)
            {
                if (nums.Contains(i) == false)
                {
                    table.AddCode(new NyasmCommand(AsmCommand.DW, 768.AsExpression(), 0.AsExpression()));
                    continue;
                }

                var tablename = string.Format("T_QC_M{0}_PioMarker", i);
                // The sub-table address is split the same way as path labels, except that the
                // first word takes High0 masked with 12 and shifted by 6.
                table.AddCode(new NyasmData().Add(
                    new NyasmBitOrExpression(new NyasmLeftShiftExpression(new NyasmBitAndExpression(new NyasmHigh0Expression(tablename.AsExpression()), 12.AsExpression()), 6.AsExpression()),
                                new NyasmMidExpression(tablename.AsExpression()))
                    ).Add(
                    new NyasmBitOrExpression(new NyasmLeftShiftExpression(new NyasmBitAndExpression(new NyasmHigh0Expression(tablename.AsExpression()), 3.AsExpression()), 8.AsExpression()),
                                new NyasmLowExpression(tablename.AsExpression()))
                    )
                );
            }

            if (((INyasmCode)table).CodeCount > 0)
            {
                var header = new NyasmCodeCollection();
                header.AddCode(NyasmBeginBlockComment.Instance)
                    .AddCode(new NyasmComment("PWM-IO Mark State Table"))
                    .AddCode(NyasmEndBlockComment.Instance);
                // Index 0 places the header ahead of the sub-tables that were already written.
                table.InsertCode(0, header);
            }
        }

        /// <summary>
        /// FG uses the plain path label, BG1 and BG2 share the background label format and differ
        /// only in the constant, and any other type throws ArgumentException.
        /// </summary>
        private void getPathLabel(string name, IPathService service, out INyasmExpression pathLabel, out INyasmExpression fbg)
        {
            ThreadType type;
            service.TryGetThreadType(name, out type);
            switch (type)
            {
                case ThreadType.FG:
                    pathLabel = RenderFormat.FormatPathLabel(name).AsExpression();
                    fbg       = FirmwareApi.FG;
                    break;
                case ThreadType.BG1:
                    pathLabel = RenderFormat.FormatBgPathLabel(name).AsExpression();
                    fbg       = FirmwareApi.BG1;
                    break;
                case ThreadType.BG2:
                    pathLabel = RenderFormat.FormatBgPathLabel(name).AsExpression();
                    fbg       = FirmwareApi.BG2;
                    break;
                default:
                    throw new ArgumentException("shit happened!");
            }
        }
        #endregion
    }


}
