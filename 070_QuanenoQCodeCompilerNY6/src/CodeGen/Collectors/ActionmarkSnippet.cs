/*
 * Emits the assembler definitions and lookup tables for action mark states. D_QC_VioMarkState is
 * always defined with the state count, even when Collect returns early. Otherwise Collect gathers
 * the 1-based path positions that any state uses and defines their min and max. For each such
 * position it writes a table T_QC_M{n}_VioMarker with two words per state. It then writes the
 * T_QC_VioMarker index, which covers min to max and fills gaps. getPath turns a path name into a
 * thread name and a resource label for the words, and Tables always yields the single table
 * collection, which is empty after an early return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Infos;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.CodeGen.Collectors
{
    class ActionmarkSnippet : Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmDefinitionProvider, Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmContentProvider, Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmTableProvider
    {
        #region INyasmDefinitionProvider Members

        public IEnumerable<INyasmDefinition> Definitions
        {
            get { return defs; }
        }

        #endregion

        #region INyasmTableProvider Members

        public IEnumerable<INyasmCodeCollection> Tables
        {
            get { return new[] { table }; }
        }

        #endregion

        NyasmCodeCollection table = new NyasmCodeCollection();
        List<NyasmDefinition> defs = new List<NyasmDefinition>();

        public void Collect(IServiceProvider provider)
        {
            var actions = provider.GetService<IActionFileService>();
            var marks = provider.GetService<IActionMarkStateService>();
            // Added before the early returns, so this definition exists even when no tables are
            // generated.
            defs.Add(new NyasmDefinition
            {
                Name="D_QC_VioMarkState",
                Value=CodegenHelper.AsExpression(marks.States.Count())
            });
            // Tables are built only if action files exist or the program's converted SPI file
            // reports VIO content.
            if (!actions.HasActionFile&&!checkSpiAction(provider))
                return;
            if (!marks.States.Any())
                return;

            // Holds distinct 1-based positions in first-seen order. Example: states [none, P, Q]
            // and [R, none, none] give [2, 3, 1].
            var keys = new List<int>();
            foreach (var item in marks.States)
            {
                foreach (var o in item.Paths.Select((o,p)=>new{Path=o,Index=p}))
                {
                    if (o.Path.IsNoPath)
                        continue;
                    if (!keys.Contains(o.Index + 1))
                        keys.Add(o.Index + 1);
                }
            }

            // Both stay 0 when every path is a no-path, which leaves the index loop below with
            // only position 0.
            int minStatistic = 0;
            int maxStatistic=0;
            if (keys.Any())
            {
                minStatistic = keys.Min();
                maxStatistic = keys.Max();
            }
            defs.Add(new NyasmDefinition
            {
                Name = "D_QC_VioMinMark",
                Value = CodegenHelper.AsExpression(minStatistic)
            });
            defs.Add(new NyasmDefinition
            {
                Name = "D_QC_VioMaxMark",
                Value = CodegenHelper.AsExpression(maxStatistic)
            });

            // Per-position tables are emitted in key order, so the example above gives M2, M3,
            // then M1.
            foreach (int key in keys)
            {
                string label = string.Format("T_QC_M{0}_VioMarker", key);
                table.AddCode(new NyasmLabel(label));
                foreach (var item in marks.States)
                {
                    // Every state must have at least as many paths as the largest key, or this
                    // index goes out of range.
                    QCodeStatePath p = item.Paths[key - 1];
                    if (p.IsNoPath)
                    {
                        // A no-path entry is the fixed word pair 768, 0, the same filler used for
                        // gaps in the index table.
                        table.AddCode(new NyasmCommand(AsmCommand.DW, CodegenHelper.AsExpression(768), CodegenHelper.AsExpression(0)));
                    }
                    else
                    {
                        string thread;
                        string resourceLabel;
                        getPath(provider, p.Name, out thread, out resourceLabel);
                        // The first word is thread << 8 | mid(label), and the second below is
                        // ((high0(label) & 3) << 8) | low(label).
                        table.AddCode(new NyasmCommand(AsmCommand.DW, new NyasmBitOrExpression(new NyasmLeftShiftExpression(CodegenHelper.AsExpression(thread), CodegenHelper.AsExpression(8)), new NyasmMidExpression(CodegenHelper.AsExpression(resourceLabel)))));
                        table.AddCode(new NyasmCommand(AsmCommand.DW, new NyasmBitOrExpression(new NyasmLeftShiftExpression(new NyasmBitAndExpression(new NyasmHigh0Expression(CodegenHelper.AsExpression(resourceLabel)), CodegenHelper.AsExpression(3)),CodegenHelper.AsExpression(8)), new NyasmLowExpression(CodegenHelper.AsExpression(resourceLabel)))));
                    }
                }
            }

            table.AddCode(new NyasmLabel("T_QC_VioMarker"));
            // Gaps in the position range get the filler pair. Example: keys [1, 3] fill position
            // 2.
            for (int i= minStatistic; i<= maxStatistic; i++)
            {
                if (keys.Contains(i))
                {
                    string label = string.Format("T_QC_M{0}_VioMarker", i);
                    // Packs the table label as ((high0 & 12) << 6) | mid and ((high0 & 3) << 8) |
                    // low.
                    table.AddCode(new NyasmData()
                        .Add(new NyasmBitOrExpression(new NyasmLeftShiftExpression(new NyasmBitAndExpression(new NyasmHigh0Expression(CodegenHelper.AsExpression(label)), CodegenHelper.AsExpression(12)), CodegenHelper.AsExpression(6)), new NyasmMidExpression(CodegenHelper.AsExpression(label))))
                        .Add(new NyasmBitOrExpression(new NyasmLeftShiftExpression(new NyasmBitAndExpression(new NyasmHigh0Expression(CodegenHelper.AsExpression(label)), CodegenHelper.AsExpression(3)), CodegenHelper.AsExpression(8)),new NyasmLowExpression(CodegenHelper.AsExpression(label))))
                        );
                }
                else
                {
                    table.AddCode(new NyasmCommand(AsmCommand.DW, CodegenHelper.AsExpression(768), CodegenHelper.AsExpression(0)));
                }
            }
        }

        /// <summary>
        /// Names are compared case-insensitively against fg, then bg1, then bg2, and the first
        /// match wins. bg1 and bg2 share the same label format, and any other name throws.
        /// </summary>
        private void getPath(IServiceProvider provider, string name, out string thread, out string label)
        {
            var paths = provider.GetService<IPathService>();
            if (paths.Paths.Any(o => string.Compare(name, o.Name, true) == 0))
            {
                thread = "fg";
                label = RenderFormat.FormatPathLabel(name);
            }
            else if (paths.Bg1Paths.Any(o => string.Compare(name, o.Name, true) == 0))
            {
                thread = "bg1";
                label = RenderFormat.FormatBgPathLabel(name);
            }
            else if (paths.Bg2Paths.Any(o => string.Compare(name, o.Name, true) == 0))
            {
                thread = "bg2";
                label = RenderFormat.FormatBgPathLabel(name);
            }
            else
                throw new ArgumentException("only fg/bg1/bg2 path can be used in actionmark");
        }


        /// <summary>
        /// Returns false when the program has no SPI file or no converted result exists for it.
        /// </summary>
        bool checkSpiAction(IServiceProvider provider)
        {
            var model = provider.GetService<QCodeProgram>();
            if (model.SpiFile == null)
                return false;
            var spi=provider.GetService<IConvertedResultService>()[model.SpiFile];
            if (spi == null)
                return false;
            return spi.ContainsVIO;
        }
    }
}
