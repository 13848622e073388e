/*
 * Generates IR receive path code: an index table and one routine per path. Collect reads the paths
 * from the IR receive path service and does nothing when there are none. Otherwise it adds the
 * table to Tables and appends every path's code to the single routine collection exposed by
 * Routines. Table entries refer to the labels that the routine code defines, and both are
 * formatted from the same path ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.NY6.Model;

namespace Quaneno.QCode.Compiler.NY6.CodeGen.Collectors
{
    internal class IrReceiveCollector : INyasmTableProvider, INyasmRoutineProvider, INyasmContentProvider
    {
        public void Collect(IServiceProvider provider)
        {
            var irService = provider.GetService<IIrReceivePathService>();
            if (!irService.Paths.Any())
                return;
            collectIrReceiveTable(irService.Paths, provider);
            collectIrReceivePaths(irService.Paths, provider);
        }

        private void collectIrReceiveTable(IEnumerable<IQCodeIrReceivePath> paths, IServiceProvider provider)
        {
            // The table covers every id from min to max, so entry position equals id minus min.
            // For ids 3 and 5 it emits three entries, and id 4 gets a placeholder.
            int maxId = paths.Max(p => p.Id);
            var minId = paths.Min(p => p.Id);
            var availableIds = paths.Select(p => p.Id).OrderBy(code => code).Distinct();

            var codeCollection = new NyasmCodeCollection()
                .AddCode(NyasmBeginBlockComment.Instance)
                .AddCode(new NyasmComment("IR Receive Path Table"))
                .AddCode(NyasmEndBlockComment.Instance)
                .AddCode(new NyasmLabel("T_QC_IrSrvByIdx"));
            for (int i = minId; i <= maxId; i++)
            {
                if (availableIds.Contains(i))
                {
                    var addr = CodegenHelper.AsExpression(RenderFormat.FormatIrPathLabel(i));
                    // Each entry is two data words. The first is FG shifted left by 8, ORed with
                    // the mid part of the path label address. The second is the High0 part masked
                    // with 3, shifted left by 8 and ORed with the low part.
                    codeCollection.AddCode(new NyasmData()
                            .Add(new NyasmBitOrExpression(new NyasmLeftShiftExpression(FirmwareApi.FG, CodegenHelper.AsExpression(8)),
                                                          new NyasmMidExpression(addr)))
                            .Add(new NyasmBitOrExpression(new NyasmLeftShiftExpression(new NyasmBitAndExpression(new NyasmHigh0Expression(addr), CodegenHelper.AsExpression(3)),
                                                                                       CodegenHelper.AsExpression(8)),
                                                          new NyasmLowExpression(addr))));
                }
                else
                {
                    // Ids with no path get a fixed pair of words so the following entries keep
                    // their positions.
                    codeCollection.AddCode(new NyasmData().Add(CodegenHelper.AsExpression(0x0300))
                                                          .Add(CodegenHelper.AsExpression(0x0000)));
                }                        
            }
            codeCollection.AddCode(NyasmLineSeparator.Instance);
            _tables.Add(codeCollection);
        }

        private void collectIrReceivePaths(IEnumerable<IQCodeIrReceivePath> paths, IServiceProvider provider)
        {
            _codes.AddCode(NyasmBeginBlockComment.Instance)
                  .AddCode(new NyasmComment("IR Receive Paths"))
                  .AddCode(NyasmEndBlockComment.Instance);

            // Paths are emitted in the order the service returns them. Each is written as its
            // label, then its steps' generated code, then an M_QCI_End command with FG.
            foreach (var path in paths)
            {
                _codes.AddCode(new NyasmLabel(RenderFormat.FormatIrPathLabel(path.Id)));
                foreach (var step in path.Steps)
                {
                    _codes.AddCode(step.codegen(provider));
                }
                _codes.AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.FG))
                      .AddCode(NyasmLineSeparator.Instance);
            }
        }

        public IEnumerable<INyasmCodeCollection> Tables { get { return _tables; } }
        public IEnumerable<INyasmCodeCollection> Routines { get { return new[] { _codes }; } }

        private List<INyasmCodeCollection> _tables = new List<INyasmCodeCollection>();
        private NyasmCodeCollection _codes = new NyasmCodeCollection();
    }
}
