/*
 * Turns the marker states from IActionmarkService into assembler definitions and lookup tables.
 * Collect first defines the state count. It then gathers the 1-based path positions that any state
 * actually uses and defines their minimum and maximum. Next it writes an index table with one
 * two-word entry for each position from min to max. Last, for each used position, it writes a
 * sub-table with one entry per state pointing at that state's path label. Definitions and Tables
 * expose the lists that Collect appends to. Any exception ends collection quietly and keeps
 * whatever was added before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model.States;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.VALRATRA.CodeGen.Collectors
{
    /// <summary>
    /// Supplies both assembler definitions and a data table; both are filled only by Collect.
    /// </summary>
    class ActionmarkCodeCollector : INyasmDefinitionProvider, INyasmContentProvider, INyasmTableProvider
    {
        public IEnumerable<INyasmDefinition> Definitions
        {
            get
            {
                return defs;
            }
        }

        /// <summary>
        /// Wraps the single table collection in a new one-element array on each read.
        /// </summary>
        public IEnumerable<INyasmCodeCollection> Tables
        {
            get
            {
                return new NyasmCodeCollection[] { tables };
            }
        }

        private List<INyasmDefinition> defs = new List<INyasmDefinition>();
        private NyasmCodeCollection tables = new NyasmCodeCollection();

        public void Collect(IServiceProvider provider)
        {
            try
            {
                var asser = provider.GetService<IActionmarkService>();
                var hdService = provider.GetService<Quaneno.QCode.Compiler.VALRATRA.Services.IPathService>();

                // The value is the number of states, which is 0 when there are none.
                defs.Add(new NyasmDefinition()
                {
                    Name = "D_QC_VioMarkState",
                    Value = new NyasmNumberExpression((asser.States.Count() > 0 ? asser.States.Count() : 0), 16, 4)
                });

                // Holds each 1-based path position that at least one state fills, in order of
                // first appearance. For example, state A with paths [p, NoPath, q] and state B
                // with [NoPath, r] give 1, 3, 2.
                var useds = new List<int>();
                foreach (var state in asser.States)
                {
                    foreach (var markPath in state.Paths.Select( (p, i) =>
                        Tuple.Create(i + 1, p)
                        ).Where(o =>
                            !o.Item2.IsNoPath
                            )
                        )
                    {
                        // Keeps each position only once. The order kept here is the order in which
                        // the sub-tables are emitted below.
                        if (!useds.Contains(markPath.Item1))
                            useds.Add(markPath.Item1);
                    }
                }

                // Both stay 0 when no state uses a path. The index loop then runs once with set 0,
                // which is not in useds, and writes one filler entry.
                var min = 0;
                var max = 0;
                if (useds.Any())
                {
                    min = useds.Min();
                    max = useds.Max();
                }

                // The min and max definitions exist only when there are states, unlike the count
                // definition above.
                if (asser.States.Count() > 0)
                {
                    defs.Add(new NyasmDefinition()
                    {
                        Name = "D_QC_VioMaxMark",
                        Value = new NyasmNumberExpression(max, 16, 4)
                    });

                    defs.Add(new NyasmDefinition()
                    {
                        Name = "D_QC_VioMinMark",
                        Value = new NyasmNumberExpression(min, 16, 4)
                    });
                }

                // With no states, only the count definition is produced and no table is written.
                if (!asser.States.Any())
                {
                    return;
                }

                tables.AddCode(new NyasmLabel("T_QC_VioMarker"));

                // Covers every position from min to max, gaps included. For example, used
                // positions {1, 3} give entries for T_QC_M1_VioMarker, a filler for 2, and
                // T_QC_M3_VioMarker.
                for (var set = min; set <= max; set++)
                {
                    if (useds.Contains(set))
                    {
                        var label = string.Format("T_QC_M{0}_VioMarker", set);
                        // Splits the sub-table label's address into two words. The first is High
                        // shifted left 4, ORed with Mid1. The second is Mid0 shifted left 8, ORed
                        // with Low.
                        tables.AddCode(
                            new NyasmData()
                                .Add(new NyasmBitOrExpression(
                                        new NyasmLeftShiftExpression(new NyasmHighExpression(new NyasmIdentifierExpression(label)), new NyasmNumberExpression(4, 16, 4)),
                                        new NyasmMid1Expression(new NyasmIdentifierExpression(label))))
                                .Add(new NyasmBitOrExpression(
                                        new NyasmLeftShiftExpression(new NyasmMid0Expression(new NyasmIdentifierExpression(label)), new NyasmNumberExpression(8, 16, 4)),
                                        new NyasmLowExpression(new NyasmIdentifierExpression(label)))
                                )
                        );
                    }
                    else
                    {
                        // Gap positions get the same filler pair (3072, 0) that a state without a
                        // path receives in the sub-tables.
                        tables.AddCode(
                            new NyasmData().Add(new NyasmNumberExpression(3072, 16, 4)),
                            new NyasmData().Add(new NyasmNumberExpression(0, 16, 4))
                        );
                    }
                }

                // Each sub-table has one entry per state in asser.States order, so a state sits at
                // the same row in every sub-table.
                foreach (var set in useds)
                {
                    tables.AddCode(new NyasmLabel(string.Format("T_QC_M{0}_VioMarker", set)));
                    // Converts the 1-based position back to a 0-based index into state.Paths.
                    var idx = set - 1;

                    foreach (var state in asser.States)
                    {
                        // A state whose path list is too short, or that has NoPath here, still
                        // gets a filler row so the rows stay aligned.
                        if (state.Paths.Count < (idx + 1) || state.Paths[idx].IsNoPath)
                        {
                            tables.AddCode(
                                new NyasmData().Add(new NyasmNumberExpression(3072, 16, 4))
                                    .Add(new NyasmNumberExpression(0, 16, 4))
                            );
                        }
                        else
                        {
                            var path = state.Paths[idx];
                            var type = string.Empty;
                            var label = string.Empty;
                            // The layers are checked in order fg, bg1, bg2, and the first one that
                            // contains the name decides the type and label format.
                            if (hdService.ContainsFgPath(path.Name))
                            {
                                type = "fg";
                                label = RenderFormat.FormatPathLabel(path.Name);
                            }
                            else if (hdService.ContainsBg1Path(path.Name))
                            {
                                type = "bg1";
                                // Both bg1 and bg2 use FormatBgPathLabel; only fg uses
                                // FormatPathLabel.
                                label = RenderFormat.FormatBgPathLabel(path.Name);
                            }
                            else if (hdService.ContainsBg2Path(path.Name))
                            {
                                type = "bg2";
                                label = RenderFormat.FormatBgPathLabel(path.Name);
                            }

                            // Same address split as the index table, but the first word also ORs
                            // in the type symbol shifted left 10.
                            tables.AddCode(
                                 new NyasmData().Add(new NyasmBitOrExpression(
                                        new NyasmLeftShiftExpression(new NyasmIdentifierExpression(type), new NyasmNumberExpression(10, 16, 4)),
                                        new NyasmLeftShiftExpression(new NyasmHighExpression(new NyasmIdentifierExpression(label)), new NyasmNumberExpression(4, 16, 4)),
                                        new NyasmMid1Expression(new NyasmIdentifierExpression(label))),
                                    new NyasmBitOrExpression(
                                        new NyasmLeftShiftExpression(new NyasmMid0Expression(new NyasmIdentifierExpression(label)), new NyasmNumberExpression(8, 16, 4)),
                                        new NyasmLowExpression(new NyasmIdentifierExpression(label))))
                            );
                        }
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
