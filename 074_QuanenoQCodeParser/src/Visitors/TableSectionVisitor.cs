/*
 * Turns table statements into System.Data DataTables. Each new table name is registered as a Table
 * symbol. Each nested array row becomes a DataRow whose cells hold the hexadecimal text of
 * integers that fall within the chip's table value range. The finished table is added to
 * ParseInfo.Table.Tables. Rows and columns past index 255 are reported with error 902 and not
 * stored.
 */
using System;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using System.Data;
using Quaneno.QCode.Core;
using CodeVariableStatement = Quaneno.CodeDom.QCode.CodeVariableAssignStatement;
using CodeStateStatement = Quaneno.CodeDom.QCode.CodeStateStatement;
using CodeTableStatement = Quaneno.CodeDom.QCode.CodeTableStatement;
using CodeExpresstionStatement = Quaneno.CodeDom.QCode.CodeExpressionStatement;
namespace Quaneno.QCode.Parser.Visitors
{
    class TableSectionVisitor : SectionVisitor
    {
        public TableSectionVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
        }

        public override ParseVisitResult Visit(CodeSection section)
        {
            foreach (CodeStatement item in section.Statements)
            {
                if (item is CodeTableStatement)
                {
                    CodeTableStatement expr = item as CodeTableStatement;
                    string name = expr.Name;
                    CodeExpression initializer = expr.Initializer;
                    if (Visitor.SymbolTable.ContainsKey(name))
                    {
                        // A duplicate name reports error 104 and builds no table.
                        Error(104, item, name);
                    }
                    else
                    {
                        Visitor.SymbolTable[name] = new Symbol(name, SymbolType.Table);
                        DataTable table = new DataTable(name);
                        // A table whose initializer is not an array is still added, with no rows
                        // or columns.
                        if (initializer is CodeArrayInitializerExpression)
                        {
                            CodeExpressionCollection initializers = (initializer as CodeArrayInitializerExpression).Initializers;
                            for (int rowIndex = 0; rowIndex < initializers.Count; rowIndex++)
                            {
                                CodeExpression rowExpr = initializers[rowIndex];
                                // Indices 0 to 255 are kept, which allows 256 rows. The 257th row
                                // and every row after it each report error 902 and are skipped.
                                if (rowIndex > 255)
                                {
                                    Error(902, rowExpr);
                                    continue;
                                }
                                // A row element that is not an array is skipped without an error
                                // and adds no row.
                                if (rowExpr is CodeArrayInitializerExpression)
                                {
                                    CodeExpressionCollection cells = (rowExpr as CodeArrayInitializerExpression).Initializers;
                                    // Columns grow to fit the widest row seen so far: a first row
                                    // of 3 cells makes 3 columns, and a later row of 5 cells adds
                                    // 2 more. Because the count stops at 256, every row wider than
                                    // that reports error 902 for each extra cell.
                                    for (int i = table.Columns.Count; i < cells.Count; i++)
                                    {
                                        if (i > 255)
                                        {
                                            Error(902, cells[i]);
                                        }
                                        else
                                        {
                                            table.Columns.Add();
                                        }
                                    }
                                    DataRow row = table.NewRow();
                                    // The loop is bounded by both counts, so cells past the last
                                    // column are never written. A row shorter than the column
                                    // count leaves its trailing cells at the column default.
                                    for (int columnIndex = 0; (columnIndex < cells.Count) && (columnIndex < table.Columns.Count); columnIndex++)
                                    {
                                        // Cells that are not primitive literals are left unset.
                                        if (cells[columnIndex] is CodePrimitiveExpression)
                                        {
                                            // The boxed value is unboxed as a double and then
                                            // truncated toward zero, so the primitive must hold a
                                            // double, and 2.7 becomes 2.
                                            int value = (int)(double)((CodePrimitiveExpression)cells[columnIndex]).Value;
                                            if ((value >= ParseInfo.CurrentChip.MinTableValue) && (value <= ParseInfo.CurrentChip.MaxTableValue))
                                            {
                                                // Stored as uppercase hexadecimal text with no
                                                // prefix, so 255 becomes "FF". A negative value
                                                // within the range becomes its 32-bit form, so -1
                                                // gives "FFFFFFFF".
                                                row[columnIndex] = value.ToString("X");
                                                continue;
                                            }
                                            // An out-of-range value reports error 103 quoting
                                            // "Table", and "0" is stored in its place so the row
                                            // keeps its shape.
                                            ERROR_INVALID_VALUE(cells[columnIndex], "Table");
                                            row[columnIndex] = "0";
                                        }
                                    }
                                    table.Rows.Add(row);
                                }
                            }
                        }
                        // The table is added even when all its rows were skipped.
                        ParseInfo.Table.Tables.Add(table);
                    }
                }
            }
            return new ParseVisitResult() { Errors = Errhdr.Errors };
        }
    }
}
