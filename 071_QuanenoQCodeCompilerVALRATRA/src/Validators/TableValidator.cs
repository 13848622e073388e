/*
 * Validates each data table of the program and normalizes its shape. For every table it reports an
 * empty table and resolves each non-numeric cell, reporting those that stay non-numeric. It then
 * pads short rows with zeros to the width of the widest row, checks each numeric cell against the
 * chip series' data limit, and checks the row and column counts against 256.
 */
using System;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Model;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    internal class TableValidator : INy7Validator
    {

        #region INy7Validator 成员

        public void Validate(IErrorCollect ec, Model.QCodeProgram prog)
        {
            foreach (var tbl in prog.Tables)
            {
                ValidateTable(ec, prog, tbl.Value);
            }
        }

        private void ValidateTable(IErrorCollect ec, Model.QCodeProgram prog, QCodeTable table)
        {
            // An empty table is reported, but the later loops still run. With no rows maxCol stays
            // 0 and nothing else is reported.
            if (table.Data.Count == 0)
            {
                ec.Add(table.Location, QCodeErrorId.RCC_TABLE_NO_SOURCE);
            }

            for (int i = 0; i < table.Data.Count; i++)
            {
                var row = table.Data[i];
                for (int j = 0; j < row.Length; j++)
                {
                    var item = row[j];
                    if (item.Type != SymbolType.Number)
                    {
                        // Type is read again after findOperand, so a cell passes only if it is a
                        // Number once that call returns. Each failing cell adds its own error at
                        // the table's location.
                        prog.findOperand(item);
                        if (item.Type != SymbolType.Number)
                        {
                            ec.Add(table.Location, QCodeErrorId.RCC_TABLE_SOURCE_NOT_NUM);
                        }
                    }
                }
            }

            int maxCol = 0;
            for (int i = 0; i < table.Data.Count; i++)
            {
                var row = table.Data[i];
                if (row.Length > maxCol)
                {
                    maxCol = row.Length;
                }
            }
            // Padding changes the table in place. Rows of lengths 3 and 1 both end at length 3,
            // the short row gaining two zero operands, so later stages see a rectangular table.
            for (int i = 0; i < table.Data.Count; i++)
            {
                if (table.Data[i].Length != maxCol)
                {
                    var padded = new List<Operand>(table.Data[i]);
                    for (int j = table.Data[i].Length; j < maxCol; j++)
                    {
                        padded.Add(new Operand(0));
                    }
                    table.Data[i] = padded.ToArray();
                }
            }
            //检查数据上限
            // All VALRATRA bodies load as one chip family; the series tells the ROM word: NY7A and
            // NY7B tables hold 10-bit data, NY7C (and an unknown series) 12-bit data.
            int dataLimit = 0xFFF;
            // For example, a cell of 0x400 (1024) passes on NY7C but fails on NY7A or NY7B, where
            // the limit is 0x3FF (1023).
            if (prog.Option.ChipSeries == ChipGroup.NY7A ||
                prog.Option.ChipSeries == ChipGroup.NY7B)
            {
                dataLimit = 0x3FF;
            }
            foreach (var row in table.Data)
            {
                foreach (var item in row)
                {
                    if (item.Type == SymbolType.Number)
                    {
                        if (item.NumberValue < 0 || item.NumberValue > dataLimit)
                        {
                            ec.Add(table.Location, QCodeErrorId.RCC_SYMBOL_TABLE_DATA_OVERFLOW, "0xFFF");
                        }
                    }
                }
            }

            // 256 rows or 256 columns is still within bounds, while 257 of either is reported.
            if (table.Data.Count > 256 || maxCol > 256)
            {
                ec.Add(table.Location, QCodeErrorId.RCC_SYMBOL_TABLE_AREA_OVERFLOW);
            }
        }

        #endregion
    }
}
