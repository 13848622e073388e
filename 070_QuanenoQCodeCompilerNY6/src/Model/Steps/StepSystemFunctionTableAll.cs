/*
 * Validates and generates code for a step that looks up an entry of a named table at a row and
 * column, each given either as a number literal or as a register, and writes the result into up to
 * three return registers (low, middle, high). collectInformation registers the operands with the
 * operand service. validate checks that the table exists, the operand kinds, the combined width of
 * the return registers, and any literal index against the table's size. calcRefCount bumps the
 * table's reference count, and codegen emits either M_QCI_RdTabByDat or M_QCI_RdTabByVar. The
 * command's arguments are a mode flag, the table label, the column and row, and exactly six return
 * arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepSystemFunctionTableAll : StepSystemFunction
    {
        /// <summary>
        /// Table name as written in the step; it is resolved through ITableService in validate,
        /// calcRefCount and codegen rather than being stored as a table object.
        /// </summary>
        string tableName;
        Operand row;
        Operand col;
        /// <summary>
        /// Return registers from low to high; any of them may be null, and codegen places them in
        /// output in the order L, M, H.
        /// </summary>
        Operand retL;
        Operand retM;
        Operand retH;

        public StepSystemFunctionTableAll()
        {

        }

        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        public Operand Row
        {
            get { return row; }
            set { row = value; }
        }

        public Operand Col
        {
            get { return col; }
            set { col = value; }
        }

        public Operand ReturnL
        {
            get { return retL; }
            set { retL = value; }
        }

        public Operand ReturnM
        {
            get { return retM; }
            set { retM = value; }
        }

        public Operand ReturnH
        {
            get { return retH; }
            set { retH = value; }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var os = provider.GetService<IOperandService>();

            // Only non-null operands are passed to the operand service; the table name is not
            // resolved here.
            if (row != null)
                os.FindOperand(row);

            if (col != null)
                os.FindOperand(col);

            if (retL != null)
                os.FindOperand(retL);

            if (retM != null)
                os.FindOperand(retM);

            if (retH != null)
                os.FindOperand(retH);
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var os = provider.GetService<IOperandService>();
            var ts = provider.GetService<ITableService>();

            // check if table exists.
            if (!ts.IsTableExists(tableName))
                ec.Add(Location, QCodeErrorId.REF016, tableName);

            if (row != null)
                os.ValidateOperand(row);

            if (col != null)
                os.ValidateOperand(col);

            if (retL != null)
                os.ValidateOperand(retL);

            if (retM != null)
                os.ValidateOperand(retM);

            if (retH != null)
                os.ValidateOperand(retH);

            // Row and column must each be a number literal, a 16-bit register or a 24-bit
            // register; anything else reports OPD004 at that operand.
            if (row.Type != SymbolType.NumberLiteral && row.Type != SymbolType.Register16 && row.Type != SymbolType.Register24)
                ec.Add(row.Location, QCodeErrorId.OPD004);

            if (col.Type != SymbolType.NumberLiteral && col.Type != SymbolType.Register16 && col.Type != SymbolType.Register24)
                ec.Add(col.Location, QCodeErrorId.OPD004);

            // Mixing a literal with a register across row and column reports REF018 over the span
            // from the column to the row. For example, row 3 with a 16-bit register as the column
            // is rejected, because codegen has a command form only for all-literal or all-register
            // indexes.
            var rowcoal = new Operand[] { col, row };
            if (rowcoal.Any(o => o.Type == SymbolType.NumberLiteral))
            {
                if (rowcoal.Any(o => o.Type == SymbolType.Register16 || o.Type == SymbolType.Register24))
                    ec.Add(TextLocationUtil.Merge(rowcoal.First().Location, rowcoal.Last().Location), QCodeErrorId.REF018);
            }

            if (retL != null)
            {
                // Return operands may only be 16- or 24-bit registers, never literals.
                if (retL.Type != SymbolType.Register16 && retL.Type != SymbolType.Register24)
                    ec.Add(retL.Location, QCodeErrorId.OPD004);
            }

            if (retM != null)
            {
                if (retM.Type != SymbolType.Register16 && retM.Type != SymbolType.Register24)
                    ec.Add(retM.Location, QCodeErrorId.OPD004);
            }

            if (retH != null)
            {
                if (retH.Type != SymbolType.Register16 && retH.Type != SymbolType.Register24)
                    ec.Add(retH.Location, QCodeErrorId.OPD004);
            }

            // The non-null return registers, reversed so that First() is the highest one given and
            // Last() is the lowest; the error spans below therefore cover them from high to low.
            var regs = new Operand[] { retL, retM, retH }.Where(o => o != null).Reverse();
            // The combined BitWidth of the given return registers is compared with 12. Below 12
            // reports OPD005 with 10, and above 12 reports OPD006 with 12, but only when retM is
            // set. Exactly 12 passes. If retM is null, no upper-bound error is raised.
            int total = regs.Sum(o => o.BitWidth);
            // If all three return registers are null, regs is empty and the step location is used.
            if (!regs.Any())
                ec.Add(Location, QCodeErrorId.OPD005, 10);
            else if (total < 12)
                ec.Add(TextLocationUtil.Merge(regs.First().Location, regs.Last().Location), QCodeErrorId.OPD005, 10);
            else if (total > 12 && retM != null)
                ec.Add(TextLocationUtil.Merge(regs.First().Location, regs.Last().Location), QCodeErrorId.OPD006, 12);

            // The rest of the checks need the table's dimensions, so they stop here when the table
            // is missing; REF016 has already been reported above.
            if (!ts.IsTableExists(this.tableName))
                return;

            var table = ts.Get(this.tableName);

            // Literal indexes are zero-based. For a table with Row 4, a row literal of 4 or more
            // reports REF017 with the maximum 3.
            if (row.Type == SymbolType.NumberLiteral && row.NumberValue >= table.Row)
                ec.Add(row.Location, QCodeErrorId.REF017, "row", table.Row - 1);

            if (col.Type == SymbolType.NumberLiteral && col.NumberValue >= table.Col)
                ec.Add(col.Location, QCodeErrorId.REF017, "colume", table.Col - 1);

        }

        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);

            var ts = provider.GetService<ITableService>();

            // The reference count is only raised for a table that exists, so a missing table never
            // throws here.
            if (ts.IsTableExists(this.tableName))
                ts.Get(this.tableName).AddRefCount();
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            
            var registers = provider.GetService<IRegisterService>();

            var table = provider.GetService<ITableService>().Get(tableName);

            var name = string.Empty;

            var args = new List<INyasmExpression>();

            var rowcol = new[] { row, col };


            // Turns an index register into two arguments. A 16-bit register yields its page and
            // its name. A 24-bit register yields the page of its low half plus 6, followed by the
            // bare register name without the "l" suffix.
            Func<Operand, IEnumerable<INyasmExpression>> reg = o =>
                {
                    if (o.Type == SymbolType.Register16)
                    {
                        var reg0 = registers.GetRegisterByName(o.RegisterValue);
                        return new INyasmExpression[] { reg0.Page.AsExpression(), o.RegisterValue.AsExpression() };
                    }
                    else if (o.Type == SymbolType.Register24)
                    {
                        var regl = registers.GetRegisterByName(o.RegisterValue + "l");
                        return new INyasmExpression[] { (regl.Page + 6).AsExpression(), o.RegisterValue.AsExpression() };
                    }
                    else
                        throw new Exception("should not came here");
                };

            // The first argument is 0 only when both row and column are 16-bit registers.
            // Otherwise it is 1, which includes the all-literal case and any 24-bit index.
            args.Add(rowcol.All(o => o.Type == SymbolType.Register16) ? 0.AsExpression() : 1.AsExpression());
            args.Add((RenderFormat.TABLE_PREFIX + tableName).AsExpression());

            // Both command forms pass the column before the row.
            if (rowcol.All(o => o.Type == SymbolType.NumberLiteral))
            {
                name = "M_QCI_RdTabByDat";
                args.Add(col.NumberValue.AsExpression());
                args.Add(row.NumberValue.AsExpression());
            }
            else if (rowcol.All(o => o.Type == SymbolType.Register16 || o.Type == SymbolType.Register24))
            {
                name = "M_QCI_RdTabByVar";
                args.AddRange(reg(col));
                args.AddRange(reg(row));
            }

            var result = new Operand[] { retL, retM, retH };

            var output = new List<INyasmExpression>();

            // Each 16-bit return register adds a page/name pair. Each 24-bit one adds two pairs,
            // one for its "l" half and one for its "h" half.
            foreach (var o in result)
            {
                if (o != null)
                {
                    if (o.Type == SymbolType.Register16)
                    {
                        var r = registers.GetRegisterByName(o.RegisterValue);
                        output.Add(r.Page.AsExpression());
                        output.Add(o.RegisterValue.AsExpression());
                    }
                    else if (o.Type == SymbolType.Register24)
                    {
                        var l = registers.GetRegisterByName(o.RegisterValue + "l");
                        var h = registers.GetRegisterByName(o.RegisterValue + "h");
                        output.Add(l.Page.AsExpression());
                        output.Add((o.RegisterValue + "l").AsExpression());
                        output.Add((h.Page).AsExpression());
                        output.Add((o.RegisterValue + "h").AsExpression());
                    }
                }
            }


            // Pads with pairs of 12 and RamNoUsed up to six entries, and Take(6) below drops any
            // surplus. For example, a lone 16-bit retL gives 2 entries plus two padding pairs, and
            // three 24-bit registers give 12 entries of which only the first 6 (retL and retM) are
            // sent.
            while (output.Count < 6)
            {
                output.Add(12.AsExpression());
                output.Add(FirmwareApi.RamNoUsed);
            }

            // result.Last() is retH, so it is skipped when no high register is given.
            if (result.Last() != null && result.Last().Type == SymbolType.Register24)
            {
                // Entries 4 and 5 are the third page/name pair. When retH is 24-bit and that pair
                // names a register starting with "x" and ending with "l", its page is raised by 6,
                // the same offset the index lambda applies to 24-bit pages.
                var e0 = output[4] as NyasmNumberExpression;
                var e1 = output[5] as NyasmIdentifierExpression;
                if (e1.Identifier.StartsWith("x", StringComparison.OrdinalIgnoreCase) && e1.Identifier.EndsWith("l", StringComparison.OrdinalIgnoreCase))
                {
                    output[4] = (e0.Number + 6).AsExpression();
                }
            }
            args.AddRange(output.Take(6));

            return new NyasmCommand(name, args);
        }

        /// <summary>
        /// The step is rejected in eight path types: timer, counter, both interrupt kinds, sleep,
        /// wakeup, and UART in and out.
        /// </summary>
        protected override IEnumerable<Quaneno.QCode.Compiler.PathType> ForbiddenInPaths
        {
            get
            {
                return new[]
                {
                    QCode.Compiler.PathType.TimerIn,
                    QCode.Compiler.PathType.CounterIn,
                    QCode.Compiler.PathType.BasicInterrupt,
                    QCode.Compiler.PathType.ExtendedInterrupt,
                    QCode.Compiler.PathType.SleepIn,
                    QCode.Compiler.PathType.WakeupIn,
                    QCode.Compiler.PathType.UartIn,
                    QCode.Compiler.PathType.UartOut,
                };
            }
        }
    }
}
