/*
 * Validates each table from ITableService and rewrites its rows in place. Cells that are not plain
 * numbers are first resolved through IOperandService; then short rows are padded with zeros up to
 * table.Col; then numeric cells are range-checked and the overall size is limited, so stages after
 * this one see rectangular data.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using System;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    class TableValidator : IIxbeZoValidator
    {
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var tableService = provider.GetService<ITableService>();
            foreach (var table in tableService.Items)
            {
                ValidateTable(ec, provider, table);
            }
        }

        void ValidateTable(IErrorCollect ec, IServiceProvider provider, QCodeTable table)
        {
            // An empty table is reported but still runs through the remaining checks, which then
            // find no cells to test.
            if (table.Data.Count == 0)
            {
                ec.Add(table.Location, QCodeErrorId.E_QC_24E);
            }
            var operandService = provider.GetService<IOperandService>();
            //data
            for (int i = 0; i < table.Data.Count; i++)
            {
                var row = table.Data[i];
                for (int j = 0; j < row.Length; j++)
                {
                    var d = row[j];
                    if (d.Type != SymbolType.NUMBER)
                    {
                        // Type is read again after FindOperand, so a cell that this call turns
                        // into a NUMBER passes; one still not a NUMBER yields E_QC_24D per cell,
                        // at the table's location.
                        operandService.FindOperand(d);
                        if (d.Type != SymbolType.NUMBER)
                        {
                            ec.Add(table.Location, QCodeErrorId.E_QC_24D);
                        }

                    }
                }
            }
            // Col is the length of the longest row; shorter rows are padded with zero operands
            // up to it, e.g. rows of 3 and 5 values both end with 5.
            int maxCol = table.Col;
            for (int i = 0; i < table.Data.Count; i++)
            {
                if (table.Data[i].Length != maxCol)
                {
                    table.Data[i] = table.Data[i].Concat(Enumerable.Range(0, maxCol - table.Data[i].Length).Select(j => new Operand(0))).ToArray();
                }
            }

            // 0x3FF is 1023, so each numeric cell must lie in 0 to 1023: for example 1024 or -1
            // gives E_QC_255, while padded zeros pass.
            int digitMask = 0x3FF;
            foreach (var row in table.Data)
            {
                foreach (var d in row)
                {
                    if (d.Type == SymbolType.NUMBER)
                    {
                        if (d.NumberValue < 0 || d.NumberValue > digitMask)
                        {
                            ec.Add(table.Location, QCodeErrorId.E_QC_255, "0x3FF");
                        }
                    }


                }
            }

            // Either dimension above 256 gives a single error; exactly 256 rows or columns is
            // accepted.
            if (table.Data.Count > 256 || maxCol > 256)
            {
                ec.Add(table.Location, QCodeErrorId.E_QC_250);
            }
        }
    }
}
