/*
 * Checks each table in the program. A table must not be empty, must hold only immediate values
 * after operand lookup, must keep values in 0 to 1023, and must have at most 256 rows and 256
 * columns. Along the way, short rows are padded in place with zero operands, so later stages see a
 * rectangular table.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
    internal class TableValidator : INy45Validator
    {
        IOperandService operandService;

        public TableValidator(IServiceProvider provider)
        {
            this.operandService = provider.GetService<IOperandService>();
        }

        public void Validate(IErrorCollect ec, QCodeProgramOld prog)
		{
            foreach (var table in prog.Tables)
            {
                ValidateTable(ec, prog, table.Value);
            }
		}

        private void ValidateTable(IErrorCollect ec, QCodeProgramOld prog, QCodeTable table)
		{
            if (table.Data.Count == 0)
            {
                ec.Add(table.Location, QCodeErrorId.E0478);
            }

            // This query is deferred. The non-IMM filter runs on each element as the loop below
            // pulls it, before findOperand is called on that operand.
            var operands = from rowData in table.Data
                           from op in rowData
                           where op.Type != SymbolType.IMM
                           select op;

            foreach (var operand in operands)
            {
                operandService.findOperand(operand);
                // Type is tested again after findOperand, so only operands that are still not
                // immediate after the lookup add E0477, one per operand.
                if (operand.Type != SymbolType.IMM)
                {
                    ec.Add(table.Location, QCodeErrorId.E0477);
                }
            }

            // Col is the widest row, 0 for an empty table.
            int maxCol = table.Col;
            for (int i = 0; i < table.Data.Count; i++)
            {
                var lowData = table.Data[i];
                if (lowData.Length == maxCol)
                    continue;
                // Example: with maxCol 4, the row [5, 7] becomes [5, 7, 0, 0]. The row array in
                // table.Data is replaced, so the table itself is changed.
                var padded = new Operand[maxCol];
                lowData.CopyTo(padded, 0);
                for (int j = lowData.Length; j < maxCol; j++)
                {
                    padded[j] = new Operand(0);
                }
                table.Data[i] = padded;
            }

            var outRanges = from row in table.Data
                            from v in row
                            where v.Type == SymbolType.IMM && (v.NumberValue < 0 || v.NumberValue > 1023)
                            select v;

            // Each out-of-range value adds one E0485 at the table's location. 0x3FF in the message
            // is the upper bound 1023.
            foreach (var outRange in outRanges)
            {
                ec.Add(table.Location, QCodeErrorId.E0485, "0x3FF");
            }

            // 256 rows or columns pass. 257 in either dimension adds E0480.
            if (table.Data.Count > 256 
                || maxCol > 256)
            {
                ec.Add(table.Location, QCodeErrorId.E0480);
            }
        }
    }
}
