/*
 * Models a table-read system function. It checks that a named table exists and that its row, col
 * and ret operands are usable, then emits one Nyasm command that reads a table cell into
 * registers. The properties are set after the parameterless constructor. collectInformation
 * resolves the three operands, validate reports errors, and calcRefCount counts a reference on the
 * table. codegen picks M_QCI_RdTabByDat when both indexes are numbers and M_QCI_RdTabByVar when
 * both are variables. The return destination is written as six trailing arguments, three page and
 * register pairs, and ReturnType decides which pair is filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepSystemFunctionTable : StepSystemFunction
    {
        /// <summary>
        /// Selects which of the three return argument pairs codegen fills; validate also uses it to
        /// reject a MediumVariable return combined with MEDIUM.
        /// </summary>
        StepSystemFunctionTableReturnType retType;
        /// <summary>
        /// validate checks this against the table service in lower case, while the GetTable lookups
        /// in validate, calcRefCount and codegen use it unchanged.
        /// </summary>
        string tableName;
        /// <summary>
        /// Row and column indexes. Each must be a Number, Variable or MediumVariable, and codegen
        /// only picks a command when both are numbers or both are variables.
        /// </summary>
        Operand row;
        Operand col;
        /// <summary>
        /// Destination of the read value; when it is a MediumVariable, its register names take the
        /// l or h suffix.
        /// </summary>
        Operand ret;

        public StepSystemFunctionTable()
        {
        }

        public StepSystemFunctionTableReturnType ReturnType
        {
            get { return retType; }
            set { retType = value; }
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

        public Operand Return
        {
            get { return ret; }
            set { ret = value; }
        }

        /// <summary>
        /// All three properties must be set before this runs, since each is passed on as it stands.
        /// </summary>
        public override void collectInformation(System.IServiceProvider provider)
        {
            IOperandService opService = provider.GetService<IOperandService>();

            opService.findOperand(row);
            opService.findOperand(col);
            opService.findOperand(ret);
        }
        /// <summary>
        /// No operand is checked unless the lower-cased table name is known to the table service;
        /// an unknown name yields only TableNameInvalid.
        /// </summary>
        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            IOperandService opService = provider.GetService<IOperandService>();
            ITableService tableService = provider.GetService<ITableService>();

            if (!tableService.Contains(tableName.ToLower()))
            {
                ec.Add(Location, QCodeErrorId.TableNameInvalid, tableName);
            }
            else
            {
                // Operand-level checks come before the step-specific rules below, which run
                // whatever these report.
                opService.validateOperand(ec, row);
                opService.validateOperand(ec, col);
                opService.validateOperand(ec, ret);

                // Bounds are checked only for literal indexes. Example: a table with Row 4 rejects
                // a row of 4 or more and reports 3 as the highest index, so indexes count from
                // zero.
                if (tableService.Contains(tableName))
                {
                    QCodeTable t = tableService.GetTable(tableName);
                    // Each error carries the axis text and the highest allowed index.
                    if (row.Type == SymbolType.Number && row.NumberValue >= t.Row) ec.Add(Location, QCodeErrorId.TableCellsAccessOutofbound, "row", (t.Row - 1).ToString());
                    if (col.Type == SymbolType.Number && col.NumberValue >= t.Col) ec.Add(Location, QCodeErrorId.TableCellsAccessOutofbound, "colume", (t.Col - 1).ToString());
                }

                // Each of row, col and ret that is not a number or one of the two variable kinds
                // adds ReadTableInvalidRow.
                if (!(row.Type == SymbolType.Number || row.Type == SymbolType.Variable || row.Type == SymbolType.MediumVariable)) ec.Add(Location, QCodeErrorId.ReadTableInvalidRow);
                if (!(col.Type == SymbolType.Number || col.Type == SymbolType.Variable || col.Type == SymbolType.MediumVariable)) ec.Add(Location, QCodeErrorId.ReadTableInvalidRow);
                if (!(ret.Type == SymbolType.Number || ret.Type == SymbolType.Variable || ret.Type == SymbolType.MediumVariable)) ec.Add(Location, QCodeErrorId.ReadTableInvalidRow);

                // Mixed index kinds are rejected. A variable row needs a variable col
                // (ReadTableColHighVarFalse), and a literal row with a variable col adds
                // ReadTableInvalidRow. This leaves only the two pairings that codegen handles.
                if (row.Type == SymbolType.MediumVariable)
                {
                    if (!(col.Type == SymbolType.Variable || col.Type == SymbolType.MediumVariable)) ec.Add(Location, QCodeErrorId.ReadTableColHighVarFalse);
                }
                else if (row.Type == SymbolType.Variable)
                {
                    if (!(col.Type == SymbolType.Variable || col.Type == SymbolType.MediumVariable)) ec.Add(Location, QCodeErrorId.ReadTableColHighVarFalse);
                }
                else if (row.Type == SymbolType.Number)
                {
                    if (col.Type == SymbolType.Variable || col.Type == SymbolType.MediumVariable) ec.Add(Location, QCodeErrorId.ReadTableInvalidRow);
                }

                // A MediumVariable return cannot target the MEDIUM return slot.
                if (ret.Type == SymbolType.MediumVariable && retType == StepSystemFunctionTableReturnType.MEDIUM) ec.Add(Location, QCodeErrorId.ReadTableReturnMediumVarFalse);
            }
        }
 
        /// <summary>
        /// Runs the base counting first, then counts one reference on the table if GetTable finds
        /// it; the null check skips an unknown name.
        /// </summary>
        public override void calcRefCount(System.IServiceProvider provider)
        {
            base.calcRefCount(provider);
            ITableService tableService = provider.GetService<ITableService>();
            // Looked up with the name as given, not lower-cased.
            QCodeTable table = tableService.GetTable(tableName);
            if (table != null)
            {
                table.AddRefCount();
            }
        }

        /// <summary>
        /// Builds the argument list in two parts: index arguments chosen by the row and col kinds,
        /// then return arguments chosen by ReturnType. A row and col pairing that validate rejects
        /// matches neither branch and leaves commandName empty.
        /// </summary>
        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen(System.IServiceProvider provider)
        {
            IOptionService optService = provider.GetService<IOptionService>();
            IRegisterService regService = provider.GetService<IRegisterService>();
            ITableService tableService = provider.GetService<ITableService>();
            QCodeTable table = tableService.GetTable(tableName);

            string commandName = string.Empty;
            List<Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmExpression> parms = new List<Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmExpression>();
            // Example: row 2 and col 3, with a Variable ret r read as LOW, give M_QCI_RdTabByDat
            // 0, the prefixed table name, 3, 2, then r's page, r and four unused entries. Note
            // that col is passed before row.
            if (row.Type == SymbolType.Number && col.Type == SymbolType.Number)
            {
                //ReadTbl Ret, @Table, Col, Row
                commandName = "M_QCI_RdTabByDat";
                // The leading flag is 0 for a Variable return and 1 for any other kind.
                parms.AddRange(new Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmExpression[] {
                   (ret.Type == SymbolType.Variable)?CodegenHelper.AsExpression(0):CodegenHelper.AsExpression(1),
                    new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmIdentifierExpression(RenderFormat.TABLE_PREFIX +tableName),
                    CodegenHelper.AsExpression(col.NumberValue),
                    CodegenHelper.AsExpression(row.NumberValue)
                });
            }
            else if (row.Type == SymbolType.MediumVariable || row.Type == SymbolType.Variable)
            {
                // Reached only for a variable row; a literal col here adds no index arguments.
                if (col.Type == SymbolType.MediumVariable || col.Type == SymbolType.Variable)
                {
                    //ReadTbl Ret, @Table, ColP, ColH, RowP, RowH
                    commandName = "M_QCI_RdTabByVar";
                    // The first argument is 1 for a MediumVariable return and 0 otherwise, built
                    // as a NyasmNumberExpression with the extra arguments 16 and 4.
                    parms.AddRange(new Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmExpression[] {
                        new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmNumberExpression((ret.Type == SymbolType.MediumVariable) ? 1 : 0 , 16,4),
                        new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmIdentifierExpression(RenderFormat.TABLE_PREFIX +tableName)
                    });

                    // Col, then row, each add three arguments: a kind flag (0 for Variable, 1 for
                    // MediumVariable), the register page and the register name. For a
                    // MediumVariable, both the page and the name come from the register with the l
                    // suffix.
                    switch (col.Type)
                    {
                        case SymbolType.Variable:
                            {
                                Register reg = regService.GetRegisterByName(col.RegisterValue);
                                parms.Add(CodegenHelper.AsExpression(0));
                                parms.Add(CodegenHelper.AsExpression(reg.Page));
                                parms.Add(new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmIdentifierExpression(col.RegisterValue));
                            }
                            break;
                        case SymbolType.MediumVariable:
                            {
                                Register reg = regService.GetRegisterByName(col.RegisterValue + "l");
                                parms.Add(CodegenHelper.AsExpression(1));
                                parms.Add(CodegenHelper.AsExpression(reg.Page));
                                parms.Add(new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmIdentifierExpression(col.RegisterValue + "l"));
                            }
                            break;
                    }
                    // Same three-argument layout as col, appended after it.
                    switch (row.Type)
                    {
                        case SymbolType.Variable:
                            {
                                Register reg = regService.GetRegisterByName(row.RegisterValue);
                                parms.Add(CodegenHelper.AsExpression(0));
                                parms.Add(CodegenHelper.AsExpression(reg.Page));
                                parms.Add(new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmIdentifierExpression(row.RegisterValue));
                            }
                            break;
                        case SymbolType.MediumVariable:
                            {
                                Register reg = regService.GetRegisterByName(row.RegisterValue + "l");
                                parms.Add(CodegenHelper.AsExpression(1));
                                parms.Add(CodegenHelper.AsExpression(reg.Page));
                                parms.Add(new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmIdentifierExpression(row.RegisterValue + "l"));
                            }
                            break;
                    }
                }
            }

            //变量准备
            switch (retType)
            {
                // Six return arguments follow as three page and register pairs, and unused pairs
                // hold RamPageNoUsed and RamNoUsed. LOW fills the first pair; a MediumVariable
                // also fills the second pair with its h register. A Number return adds nothing
                // here.
                case StepSystemFunctionTableReturnType.LOW:
                    if (ret.Type == SymbolType.Variable)
                    {
                        Register reg = regService.GetRegisterByName(ret.RegisterValue);
                        parms.AddRange(new Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmExpression[] {
                            CodegenHelper.AsExpression(reg.Page),
                            new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmIdentifierExpression(ret.RegisterValue),
                            FirmwareApi.RamPageNoUsed,
                            FirmwareApi.RamNoUsed,
                            FirmwareApi.RamPageNoUsed,
                            FirmwareApi.RamNoUsed
                        });
                    }
                    else if (ret.Type == SymbolType.MediumVariable)
                    {
                        // A MediumVariable return is split into its l and h registers, and each
                        // contributes its own page.
                        Register regL = regService.GetRegisterByName(ret.RegisterValue + "l");
                        Register regH = regService.GetRegisterByName(ret.RegisterValue + "h");
                        parms.AddRange(new Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmExpression[] {
                            CodegenHelper.AsExpression(regL.Page),
                            new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmIdentifierExpression(ret.RegisterValue + "l"),
                            CodegenHelper.AsExpression(regH.Page),
                            new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmIdentifierExpression(ret.RegisterValue + "h"),
                            FirmwareApi.RamPageNoUsed,
                            FirmwareApi.RamNoUsed
                        });
                    }
                    break;
                // MEDIUM fills only the second pair, with the unsuffixed register name; validate
                // already rules out a MediumVariable here.
                case StepSystemFunctionTableReturnType.MEDIUM:
                    {
                        Register reg = regService.GetRegisterByName(ret.RegisterValue);
                        parms.AddRange(new Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmExpression[] {
                            FirmwareApi.RamPageNoUsed,
                            FirmwareApi.RamNoUsed,
                            CodegenHelper.AsExpression(reg.Page),
                            new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmIdentifierExpression(ret.RegisterValue),
                            FirmwareApi.RamPageNoUsed,
                            FirmwareApi.RamNoUsed
                        });
                    }
                    break;
                // HIGH fills only the third pair, using the l register when ret is a
                // MediumVariable.
                case StepSystemFunctionTableReturnType.HIGH:
                    if (ret.Type == SymbolType.Variable)
                    {
                        Register reg = regService.GetRegisterByName(ret.RegisterValue);
                        parms.AddRange(new Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmExpression[] {
                            FirmwareApi.RamPageNoUsed,
                            FirmwareApi.RamNoUsed,
                            FirmwareApi.RamPageNoUsed,
                            FirmwareApi.RamNoUsed,
                            CodegenHelper.AsExpression(reg.Page),
                            new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmIdentifierExpression(ret.RegisterValue)
                        });
                    }
                    else if (ret.Type == SymbolType.MediumVariable)
                    {
                        Register regL = regService.GetRegisterByName(ret.RegisterValue + "l");
                        Register regH = regService.GetRegisterByName(ret.RegisterValue + "h");
                        parms.AddRange(new Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmExpression[] {
                            FirmwareApi.RamPageNoUsed,
                            FirmwareApi.RamNoUsed,
                            FirmwareApi.RamPageNoUsed,
                            FirmwareApi.RamNoUsed,
                            CodegenHelper.AsExpression(regL.Page),
                            new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmIdentifierExpression(ret.RegisterValue + "l")
                        });
                    }
                    break;
            }

            // A ReturnType value not handled above adds no return arguments.
            return new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCommand(commandName,parms);
        }

        /// <summary>
        /// Returns a new array of six path kinds on each read: both for-branch paths, both
        /// if-branch paths, function and interrupt.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] { PathType.FOR_FALSE, PathType.FOR_TRUE, PathType.IF_FALSE, PathType.IF_TRUE, PathType.FUNCTION, PathType.INTERRUPT };
            }
        }
    }
}
