/*
 * Validates each program table and normalises its shape in place. Cells that are not plain numbers
 * are resolved through the operand service. The table is then padded to a rectangle, its Col count
 * is set, and the checks continue with value and size limits. Every error is reported at the
 * table's location rather than at the cell.
 */
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    class TableValidator : INY9TValidator
    {
        private IServiceProvider provider;
        public TableValidator(IServiceProvider provider)
        {
            this.provider = provider;
        }
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            foreach(var t in prog.Tables)
            {
                ValidateTable(ec, t.Value);
            }
        }

        /// <summary>
        /// An empty table reports CX4108 but still runs the rest of the method, which leaves Col at
        /// 0 and adds no padding.
        /// </summary>
        public void ValidateTable(IErrorCollect ec, NY9TQCodeTable table)
        {
            if(table.Data.Count == 0)
            {
                ec.Add(table.Location, QCodeErrorId.CX4108);
            }
            foreach(var row in table.Data)
            {
                for(int col=0; col<row.Count; col++)
                {
                    var operand = row[col];

                    if (operand.NY9TType != NY9TSymbolType.NUMBER)
                    {
                        // The same operand is checked again after findOperand, so the resolution
                        // is expected to update the operand's type in place. A cell that is still
                        // not NUMBER gets one CX4107 per cell.
                        provider.GetService<IOperandService>().findOperand(operand);

                        if(operand.NY9TType != NY9TSymbolType.NUMBER)
                        {
                            ec.Add(table.Location, QCodeErrorId.CX4107);
                        }
                    }
                }
            }


            // The width is the longest row. For example, rows of 3 and 1 cells give maxCol 3, and
            // the short row gets two zero operands appended. This change is made even when errors
            // were reported above.
            int maxCol = 0;
            for (int c = 0; c < table.Data.Count; c++)
            {
                var row = table.Data[c];
                if (row.Count > maxCol) maxCol = row.Count;
            }
            table.Col = maxCol;

            // 最大列数に統一
            for (int i=0; i < table.Data.Count; i++)
            {
                if (table.Data[i].Count != maxCol)
                {
                    for (int k=table.Data[i].Count; k<maxCol; k++)
                    {
                        table.Data[i].Add(new NY9TOperand(0));
                    }
                }
            }

            foreach(var row in table.Data)
            {
                foreach(var col in row)
                {
                    // Each numeric cell above 0x3FF (1023) adds its own CX4114, whose argument is
                    // the formatted limit "0x3FF".
                    if(col.NY9TType == NY9TSymbolType.NUMBER && col.NumberValue > 0x3FF)
                    {
                        ec.Add(table.Location, QCodeErrorId.CX4114, "0x" + 0x3FF.ToString("X"));
                    }
                }
            }


            // At most 256 rows and 256 columns are allowed. Going over in either direction raises
            // a single CX4110.
            if(table.Data.Count > 256 || maxCol > 256)
            {
                ec.Add(table.Location, QCodeErrorId.CX4110);
            }
        }
    }
}
